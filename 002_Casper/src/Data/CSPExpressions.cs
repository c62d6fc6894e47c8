using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Casper.Data;

namespace Casper.Data
{
    /// <summary>
    /// Holds the list of wrapped rule expressions.
    /// </summary>
    public class CSPExpressions
    {
        /// <summary>
        /// Holds the list of wrapped rule expressions.
        /// </summary>
        private List<CSPExprWrapper> wrappedExprList;

        /// <summary>
        /// Constructor to make the CSPExpressions object.
        /// </summary>
        public CSPExpressions()
        {
            wrappedExprList = new List<CSPExprWrapper>();
        }

        public List<CSPExprWrapper> WrappedExprList
        {
            get { return wrappedExprList; }
            set { wrappedExprList = value; }
        }

        /// <summary>
        /// Stores the rules in the same sequence as they were entered,
        /// because of the consistency check to go bottom up instead of top-down.
        /// </summary>
        /// <param name="wrappedExpr"></param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public int AddWrappedExpr(CSPExprWrapper wrappedExpr)
        {
            wrappedExprList.Add(wrappedExpr);
            // Index of the rule just added.
            return wrappedExprList.Count - 1;
        }
        
    }
}
