using System;
using System.IO;
using System.Text;
using System.Xml;
using CLab;
using CLab.Exceptions;
using com.calitha.goldparser;
using Xunit;

namespace Tests
{
    public class TokenParserTests
    {
        /// <summary>
        /// The XML TokenParser writes for the text, inside a clab root element, with the grammar
        /// table the CLab project ships.
        /// </summary>
        private static MemoryStream ToXml(string text)
        {
            MemoryStream xml = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                writer.WriteStartElement("clab");
                new TokenParser(Path.Combine(AppContext.BaseDirectory, "grammar", "clab.grammar"), writer).Parse(text);
                writer.WriteEndElement();
            }
            xml.Position = 0;
            return xml;
        }

        /// <summary>
        /// x * y == -2 with an even x leaves (x, y) in {(-2, 1), (2, -1)}; b needs -x &gt; y, which
        /// only (-2, 1) meets; green is ruled out.
        /// </summary>
        [Fact]
        public void TextModelBecomesXmlThatClabSolves()
        {
            const string model = @"// a small model
type
  T[-2..3];
  Color {red, ""dark blue"", green};
variable
  bool a, b;
  Color c;
  T x, y;
rule
  a >> (c == ""dark blue"" || b);   /* implication, or */
  x * y == -2 && x % 2 == 0;
  !b || -x > y;
  x / 2 + y - 1 <= 0;
  c != green;
";
            Clab clab = new Clab(ToXml(model));
            clab.InitializeProblemSolver(CLabModus.csp_modus);

            ValidDomains valid = clab.GetValidDomains();

            Assert.Equal("a: 0 1; b: 0 1; c: red \"dark blue\"; x: -2 2; y: -1 1",
                string.Join("; ", valid.ValidDoms.ConvertAll(d => d.VarName + ": " + string.Join(" ", d.Domains))));
        }

        /// <summary>
        /// A rule that is a bare name, and a minus over a minus, are each written once.
        /// </summary>
        [Fact]
        public void BareNameRuleAndDoubleMinus()
        {
            Clab clab = new Clab(ToXml("type T[-2..3]; variable bool b; T x; rule b; --x > 1;"));
            clab.InitializeProblemSolver(CLabModus.csp_modus);

            ValidDomains valid = clab.GetValidDomains();

            Assert.Equal(new[] { "1" }, valid.ValidDoms[0].Domains);
            Assert.Equal(new[] { "2", "3" }, valid.ValidDoms[1].Domains);
        }

        [Fact]
        public void SyntaxErrorAndStrayCharacterNameTheToken()
        {
            const string head = "type T[0..1]; variable T x; rule ";

            TokenParserException syntax = Assert.Throws<TokenParserException>(() => ToXml(head + "x == ;"));
            Assert.Contains("Parse error caused by token: ;", syntax.Message);

            TokenParserException stray = Assert.Throws<TokenParserException>(() => ToXml(head + "x # 1;"));
            Assert.Contains("Token error caused by token: #", stray.Message);
        }
    }
}
