namespace CLab.Parsers
{
    /// <summary>
    /// Parser of the text form of a model. The work is done by
    /// com.calitha.goldparser.TokenParser, which writes the model as the XML that Clab reads.
    /// </summary>
    public class CLabTextParser
    {
    }
}
