/*
 * Exception types raised while building expressions and handling symbols.
 * ClabInvalidExpressionException stores a numeric case code together with either a text value or
 * an integer value, and builds its Message from that code each time it is read. Codes 1 to 4 have
 * fixed texts, and any other code gives a generic text.
 */
using System;
namespace CLab.Exceptions
{
    class ClabSymbolException : Exception
    {
        public ClabSymbolException(string message)
            : base(message) { }
    }

    class ClabInvalidExpressionException : Exception
    {
        private int expressionType;
        private string textValue;
        /// <summary>
        /// Nullable so that the text-value constructor leaves it null. Code 2 or 4 with a null
        /// value formats it as an empty string.
        /// </summary>
        private int? integerValue = null;

        public ClabInvalidExpressionException(int expressionType, string textValue)
        {
            this.expressionType = expressionType;
            this.textValue = textValue;
        }
        public ClabInvalidExpressionException(int expressionType, int integerValue)
        {
            this.expressionType = expressionType;
            this.integerValue = integerValue;
        }

        public override string Message
        {
            get
            {
                // In ClabXmlParser, code 1 carries the id text, code 3 an empty string, and code 4
                // the leftover nesting depth. For example, a rule that ends with one unclosed left
                // reports depth 0, because the depth starts at -1.
                switch (expressionType)
                {
                    case 1:
                        return String.Format("'Something went wrong during building of an internal ID expression object during XML parsing.\nelement: {0}\nIs it enclosed in either a left or right tag?", textValue);
                    case 2:
                        return String.Format("'Something went wrong during building of an internal Integer expression object during XML parsing.\nelement: {0}\nIs it enclosed in either a left or right tag?", integerValue);
                    case 3:
                        return String.Format("Something went wrong during building of an internal componed expression object during XML parsing.\nEncountered an unhandled right tag.");
                    case 4:
                        return String.Format("Something went wrong when finalizing building of an internal rule expression.\nBad depth ({0}) returned at end of rule decleration.",integerValue);
                    default:
                        return "nonspecified InvalidExpressionException";
                }
            }
        }
    }
}
