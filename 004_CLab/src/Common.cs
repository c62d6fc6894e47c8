namespace CLab.Common
{
    /// <summary>
    /// Kind of an Expression node: an identifier, an integer value, a unary or a binary operator.
    /// </summary>
    public enum ExprType
    {
        et_notdefined,
        et_id,
        et_val,
        et_not,
        et_neg,
        et_or,
        et_and,
        et_impl,
        et_lt,
        et_lte,
        et_gt,
        et_gte,
        et_ne,
        et_eq,
        et_minus,
        et_plus,
        et_mod,
        et_times,
        et_div
    }

    /// <summary>
    /// Variable ordering of the CSP solver; Clab maps it onto Casper's orderings.
    /// </summary>
    public enum CspVariableOrdering
    {
        vo_static,
        vo_dynamic
    }

    /// <summary>
    /// Order in which the BDD solver conjoins the rules: as declared, or smallest BDD first.
    /// </summary>
    public enum BddCompileMethod
    {
        cm_static,
        cm_dynamic
    }
}
