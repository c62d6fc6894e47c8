namespace CLab
{
    /// <summary>
    /// The solver Clab.InitializeProblemSolver sets up.
    /// </summary>
    public enum CLabModus
    {
        bdd_modus,
        csp_modus
    }

    /// <summary>
    /// The kind of a declared type: the built-in bool, an enumeration or an integer range.
    /// </summary>
    public enum CPTypes
    {
        bool_type,
        enum_type,
        range_type
    }
}
