/*
 * Exercises the Clab facade end to end: models are loaded from XML text or a file, a problem
 * solver is initialized in BDD or CSP mode, and valid domains are read before and after extra
 * choices or expressions. Most checks compare the Show rendering of ValidDomains against expected
 * strings. Many tests run once per mode, so both solvers must give the same answers. The calls
 * follow a fixed order: load, InitializeProblemSolver, then GetValidDomains or one of its
 * extra-rule variants. Mistakes in loading or in a choice are expected to come back as
 * ClabException.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using buddy_sharp;
using CLab;
using CLab.BDD;
using CLab.Common;
using CLab.Data;
using CLab.Exceptions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in the named xUnit collection do not run in parallel with each other.
    /// </summary>
    [Collection("Bdd")]
    public class ClabTests : BddTest
    {
        /// <summary>
        /// c == red needs s &gt; 0; s + t == 1 and s * t &lt; 0 leave s, t in {-2, -1, 2, 3}; b
        /// rules out green.
        /// </summary>
        private const string Model = @"<clab>
  <type>
    <typeDecl name='Colour'><typeVar>red</typeVar><typeVar>green</typeVar><typeVar>dark blue</typeVar></typeDecl>
    <typeDecl name='Size'><range start='-2' end='3'/></typeDecl>
  </type>
  <variable>
    <varDecl varType='Colour'><varName>c</varName></varDecl>
    <varDecl varType='Size'><varName>s</varName><varName>t</varName></varDecl>
    <varDecl varType='bool'><varName>b</varName></varDecl>
  </variable>
  <rule>
    <ruleDecl><left><left><id>c</id></left><operator>==</operator><right><id>red</id></right></left>
      <operator>&gt;&gt;</operator><right><left><id>s</id></left><operator>&gt;</operator><right><integer>0</integer></right></right></ruleDecl>
    <ruleDecl><left><left><id>s</id></left><operator>+</operator><right><id>t</id></right></left>
      <operator>==</operator><right><integer>1</integer></right></ruleDecl>
    <ruleDecl><left><id>b</id></left><operator>&gt;&gt;</operator>
      <right><left><id>c</id></left><operator>!=</operator><right><id>green</id></right></right></ruleDecl>
    <ruleDecl><left><left><id>s</id></left><operator>*</operator><right><id>t</id></right></left>
      <operator>&lt;</operator><right><integer>0</integer></right></ruleDecl>
  </rule>
</clab>";

        /// <summary>
        /// Expected valid domains of Model with no extra choices. Every colour and both b values
        /// stay, while s and t lose 0 and 1, since s = 0 or 1 would make s * t zero.
        /// </summary>
        private const string Valid = "c: red green \"dark blue\"; s: -2 -1 2 3; t: -2 -1 2 3; b: 0 1";

        private static Clab Load(string xml)
        {
            // Encodes the XML text as UTF-8 and hands Clab a stream, so tests can build models
            // from strings.
            return new Clab(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        /// <summary>The test model with its valid domains computed once.</summary>
        private static Clab Solved(CLabModus modus)
        {
            Clab clab = Load(Model);
            clab.InitializeProblemSolver(modus);
            // Computing valid domains once here means the extra-rule calls in the tests start from
            // a solved model.
            clab.GetValidDomains();
            return clab;
        }

        private static string Show(ValidDomains domains)
        {
            // Renders each variable as "name: values", joined by semicolons. An empty domain
            // leaves just "name: " with nothing after it. Values keep their own quotes, as with
            // "dark blue".
            return string.Join("; ", domains.ValidDoms.ConvertAll(d => d.VarName + ": " + string.Join(" ", d.Domains)));
        }

        [Fact]
        public void LoadsTheSameModelFromAFileAndFromAStream()
        {
            Clab fromFile = new Clab("printerExample.xml");
            Clab fromStream = new Clab(File.OpenRead("printerExample.xml"));

            // Both loading paths must yield the same counts and the same first rule.
            foreach (Clab clab in new[] { fromFile, fromStream })
            {
                Assert.Equal(4, clab.Cp.Types.Count);
                Assert.Equal(6, clab.VariableCount());
                Assert.Equal("((Papersize == A3) >> (Trays >= 2))", clab.Cp.Rules[0].ToString());
            }
            // All rules, in order, must print alike from either source.
            Assert.Equal(fromFile.Cp.Rules.ConvertAll(r => r.ToString()), fromStream.Cp.Rules.ConvertAll(r => r.ToString()));
        }

        [Theory]
        [InlineData(CLabModus.bdd_modus)]
        [InlineData(CLabModus.csp_modus)]
        public void InitialDomainsAreTheDeclaredOnes(CLabModus modus)
        {
            // Before solving, the range -2..3 expands to all six values, including 0 and 1, which
            // the rules later remove.
            Assert.Equal("c: red green \"dark blue\"; s: -2 -1 0 1 2 3; t: -2 -1 0 1 2 3; b: 0 1",
                Show(Load(Model).InitializeProblemSolver(modus)));
        }

        [Theory]
        [InlineData(CLabModus.bdd_modus)]
        [InlineData(CLabModus.csp_modus)]
        public void ValidDomainsFollowTheRules(CLabModus modus)
        {
            Clab clab = Load(Model);
            clab.InitializeProblemSolver(modus);

            Assert.Equal(Valid, Show(clab.GetValidDomains()));
        }

        [Theory]
        [InlineData(CLabModus.bdd_modus)]
        [InlineData(CLabModus.csp_modus)]
        public void UserChoicesNarrowAndStay(CLabModus modus)
        {
            Clab clab = Solved(modus);

            // Choosing red forces s > 0, so s is 2 or 3, and from s + t == 1, t is -1 or -2.
            Assert.Equal("c: red; s: 2 3; t: -2 -1; b: 0 1", Show(clab.GetValidDomainsExtraRule("c", "red")));
            // The red choice persists. Fixing s = 3 leaves only t = -2, and b stays free.
            Assert.Equal("c: red; s: 3; t: -2; b: 0 1", Show(clab.GetValidDomainsExtraRule("s", "3")));
        }

        [Theory]
        [InlineData(CLabModus.bdd_modus)]
        [InlineData(CLabModus.csp_modus)]
        public void ExtraExpressionNarrows(CLabModus modus)
        {
            Clab clab = Solved(modus);

            // Requiring b == 1 activates the rule b >> c != green, so only green leaves the domain
            // of c.
            ValidDomains result = clab.GetValidDomainsExtraRule(
                new ExpressionBinary(new ExpressionId("b"), ExprType.et_eq, new ExpressionInt(1)));

            Assert.Equal("c: red \"dark blue\"; s: -2 -1 2 3; t: -2 -1 2 3; b: 1", Show(result));
        }

        [Fact]
        public void DynamicOrderingAndCompileMethodGiveTheSameDomains()
        {
            Clab csp = Load(Model);
            // Each mode gets a non-default strategy set before InitializeProblemSolver, and the
            // result must still equal Valid.
            csp.SetCSPVariableOrdering(CspVariableOrdering.vo_dynamic);
            csp.InitializeProblemSolver(CLabModus.csp_modus);
            Assert.Equal(Valid, Show(csp.GetValidDomains()));

            Clab bdd = Load(Model);
            bdd.SetBddCompileMethod(BddCompileMethod.cm_dynamic);
            bdd.InitializeProblemSolver(CLabModus.bdd_modus);
            Assert.Equal(Valid, Show(bdd.GetValidDomains()));
        }

        /// <summary>
        /// The BDD solver reports two updates a rule, the CSP solver one a variable.
        /// </summary>
        [Theory]
        [InlineData(CLabModus.bdd_modus, 8)]
        [InlineData(CLabModus.csp_modus, 4)]
        public void StatusEventsCountTheSolversSteps(CLabModus modus, int expected)
        {
            Clab clab = Load(Model);
            clab.InitializeProblemSolver(modus);
            List<int> updates = new List<int>();
            // The handler is attached after initialization, so only events raised by
            // GetValidDomains are counted. StatusUpdateCount already predicts that number before
            // solving starts.
            clab.StatusEvent += updates.Add;
            Assert.Equal(expected, clab.StatusUpdateCount());

            clab.GetValidDomains();

            Assert.Equal(expected, updates.Count);
        }

        [Fact]
        public void UnsatisfiableRuleIsTheFirstThatEmptiesTheResult()
        {
            Clab clab = Load(Model);
            // Size ends at 3, so both added rules are unsatisfiable. The one added first is the
            // one reported.
            clab.Cp.AddRule(new ExpressionBinary(new ExpressionId("s"), ExprType.et_gt, new ExpressionInt(3)));
            clab.Cp.AddRule(new ExpressionBinary(new ExpressionId("t"), ExprType.et_gt, new ExpressionInt(3)));
            clab.InitializeProblemSolver(CLabModus.bdd_modus);

            // With no solution, every domain comes back empty.
            Assert.Equal("c: ; s: ; t: ; b: ", Show(clab.GetValidDomains()));
            Assert.Equal("(s > 3)", clab.GetUnsatisfiableRule());
        }

        private static List<string> Steps(CLabModus modus)
        {
            Clab clab = new Clab("printerExample.xml");
            clab.InitializeProblemSolver(modus);
            // Runs the printer model through a plain solve, a user choice of Color = 1 and an
            // extra Duplex == 1 expression. It returns each rendering so the two modes can be
            // compared step by step.
            return new List<string>
            {
                Show(clab.GetValidDomains()),
                Show(clab.GetValidDomainsExtraRule("Color", "1")),
                Show(clab.GetValidDomainsExtraRule(new ExpressionBinary(new ExpressionId("Duplex"), ExprType.et_eq, new ExpressionInt(1)))),
            };
        }

        [Fact]
        public void BothModesAgreeOnThePrinterModel()
        {
            List<string> bdd = Steps(CLabModus.bdd_modus);
            Assert.Equal(Steps(CLabModus.csp_modus), bdd);
            // Spot checks that the renderings carry real content. All users stay valid at first,
            // and after both narrowing steps only these pages-per-minute and tray values remain.
            Assert.Contains("User: Administrator Employee Visitor;", bdd[0]);
            Assert.Contains("PagesPerMinute: 4 6; Trays: 2 3;", bdd[2]);
        }

        [Fact]
        public void XmlParserMatchesEndTagsAfterAnEmptyElement()
        {
            // Adds an empty description element followed by a filled author element. It also
            // rewrites the range's self-closing tag as an open/close pair. The parser must read
            // both forms and still yield the declared domains.
            Clab clab = Load(Model.Replace("<clab>", "<clab><description/><author>me</author>")
                .Replace("<range start='-2' end='3'/>", "<range start='-2' end='3'></range>"));

            Assert.Equal("", clab.Cp.Description);
            Assert.Equal("me", clab.Cp.Author);
            Assert.Equal("c: red green \"dark blue\"; s: -2 -1 0 1 2 3; t: -2 -1 0 1 2 3; b: 0 1",
                Show(clab.InitializeProblemSolver(CLabModus.bdd_modus)));
        }

        [Fact]
        public void BddComparerOrdersByNodeCountAndTiesAreEqual()
        {
            // BDD mode is set up through a loaded model before any Bdd values are created.
            Load(Model).InitializeProblemSolver(CLabModus.bdd_modus);
            IComparer<Bdd> comparer = new BDDComparer();
            // IthVar gives single-variable BDDs of equal size, and their conjunction has more
            // nodes.
            Bdd one = Bdd.IthVar(0), other = Bdd.IthVar(1), two = Bdd.And(one, other);

            Assert.Equal(0, comparer.Compare(one, one));
            // Different BDDs with the same node count compare as equal.
            Assert.Equal(0, comparer.Compare(one, other));
            Assert.Equal(-1, comparer.Compare(one, two));
            Assert.Equal(1, comparer.Compare(two, one));
        }

        [Fact]
        public void LoadingMistakesAreClabExceptions()
        {
            Assert.Throws<ClabException>(() => new Clab("no-such-model.xml"));
            // A missing file, an unknown element under variable, and a rule naming an undeclared
            // variable must all surface as ClabException.
            Assert.Throws<ClabException>(() => Load("<clab><variable><bogus/></variable></clab>"));
            // Replace changes t in both rules that use it.
            Assert.Throws<ClabException>(() => Load(Model.Replace("<id>t</id>", "<id>unknown</id>")));
        }

        [Theory]
        [InlineData(CLabModus.bdd_modus)]
        [InlineData(CLabModus.csp_modus)]
        public void ChoiceOutsideTheDomainIsAClabException(CLabModus modus)
        {
            Clab clab = Solved(modus);

            // purple is not a Colour value, so fixing c to it must throw a ClabException in either
            // mode.
            Assert.Throws<ClabException>(() => clab.GetValidDomainsExtraRule("c", "purple"));
        }
    }
}
