using buddy_sharp;

namespace CLab.BDD
{
    /// <summary>
    /// Hands the layout to the native extraction: after CreateValidAssignmentData(b),
    /// Bdd.ValExist(i, j) tells whether some assignment satisfying b gives variable i the value
    /// index j. ClabEnd frees the native table.
    /// </summary>
    public class ValidAssignmentData
    {
        private int[] domainSizes;
        private int[] domainStarts;
        private int[] bddVarToCspVar;

        public ValidAssignmentData(BDDLayout layout)
        {
            int n = layout.LayoutVariables.Count;
            domainSizes = new int[n];
            domainStarts = new int[n];
            bddVarToCspVar = new int[layout.BddVarNum];
            for (int i = 0; i < n; i++)
            {
                BDDVariable variable = layout.LayoutVariables[i];
                domainSizes[i] = layout.LayoutTypes[variable.TypeIndex].DomainSize;
                // BooleanVector lists the most significant bit first, so the block starts at its
                // last entry.
                domainStarts[i] = variable.BddVar[variable.BddVar.Count - 1];
                foreach (int bddVar in variable.BddVar)
                    bddVarToCspVar[bddVar] = i;
            }
        }

        public void CreateValidAssignmentData(Bdd b)
        {
            Bdd.ClabBegin(domainSizes, domainSizes.Length);
            Bdd.ExtractValues(b, domainSizes, domainStarts, domainSizes.Length, bddVarToCspVar);
        }

        public void ClabEnd()
        {
            Bdd.ClabEnd(domainSizes.Length);
        }
    }
}
