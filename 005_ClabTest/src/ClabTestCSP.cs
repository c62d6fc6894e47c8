using System;
using CLab;
using Casper.Data;
using CLab.Data;
using CLab.Exceptions;
using CLab.Parsers;
using Casper.Exceptions;
using CLab.Common;
namespace ClabTest {
	class ClabTestCSP {
		
		/// <summary>
		/// This is an example on how to use ClabSharp
		/// </summary> 
		static void Main(string[] args) {
			
			ClabTestCSP tc = new ClabTestCSP();
			
			// Relative path from the build output folder, three levels up, so it breaks if the
			// program runs from another working directory.
			string file = "../../../configuration_files/printerExample.xml";
			
			System.Console.WriteLine("Starting Clab#...");
			
			try {
				
				Clab myClab = new Clab(file);
				
				// this adds a rule from outside of the XML file, in this case "User not visitor"
				// It comes before InitializeProblemSolver, which builds the CSP rules.
				ExpressionBinary bin  = new ExpressionBinary(new ExpressionId("User"),ExprType.et_ne,new ExpressionId("Visitor"));
				
				myClab.Cp.AddRule(bin);
				
				// Sets CSP mode before choosing the compile method and variable ordering, which
				// configure this solver.
				myClab.InitializeProblemSolver(CLab.CLabModus.csp_modus);
				
				myClab.SetBddCompileMethod(BddCompileMethod.cm_dynamic);
				
				myClab.SetCSPVariableOrdering(CspVariableOrdering.vo_dynamic);
				
				// Subscribed before GetValidDomains so status messages are printed while the
				// domains are computed.
				myClab.StatusEvent += new Clab.StatusEventHandler(tc.PrintStatus);

				
				
				
				// Computed after the external rule is added, so the valid domains already exclude
				// Visitor as a User value.
				ValidDomains resultat = myClab.GetValidDomains();
				
				
				// print out the information about the product
				if(!myClab.Cp.Description.Equals("") | !myClab.Cp.Author.Equals("") | !myClab.Cp.Date.Equals("")) {
					
					System.Console.WriteLine("*****");
					
					if(!myClab.Cp.Description.Equals(""))
						System.Console.WriteLine("* Description:\t{0}",myClab.Cp.Description);
					
					if(!myClab.Cp.Author.Equals(""))
						System.Console.WriteLine("* Author:\t{0}",myClab.Cp.Author);
					
					if(!myClab.Cp.Date.Equals(""))
						System.Console.WriteLine("* Date:\t\t{0}",myClab.Cp.Date);
					
					System.Console.WriteLine("*****");	
					
				}
				
				System.Console.WriteLine("\n*** TYPES ***\n");
				for(int i=0; i<myClab.Cp.Types.Count; i++) {
					System.Console.WriteLine(myClab.Cp.Types[i]);
				}
				
				
				System.Console.WriteLine("\n*** VARIABLES ***\n");
				for(int i=0; i<myClab.Cp.Variables.Count; i++) {
					System.Console.WriteLine(myClab.Cp.Variables[i]);
				}
				
				
				System.Console.WriteLine("\n*** RULES ***\n");
				for(int i=0; i<myClab.Cp.Rules.Count; i++) {
					System.Console.WriteLine(myClab.Cp.Rules[i]);
				}
				
				
				System.Console.WriteLine("\n\nValid domains after computation:");
				for(int i=0; i<resultat.ValidDoms.Count; i++) {
					ValidDomain vd = resultat.ValidDoms[i];
					System.Console.Write("\n"+vd.VarName+":");
					for(int j=0; j<vd.Domains.Count; j++) {
						System.Console.Write(" "+vd.Domains[j]);
					}
				}
				
				
				System.Console.WriteLine("\n\n");
				System.Console.WriteLine("\n\nValid domains after adding user rule \"Papersize\" == \"A4\":\n");
				// Works from the same model, including the "User not visitor" rule, with Papersize
				// fixed to A4 for this call only; the domains printed earlier are not changed.
				resultat = myClab.GetValidDomainsExtraRule("Papersize", "A4");
				for(int i=0; i<resultat.ValidDoms.Count; i++) {
					ValidDomain vd = resultat.ValidDoms[i];
					System.Console.Write("\n"+vd.VarName+":");
					for(int j=0; j<vd.Domains.Count; j++) {
						System.Console.Write(" "+vd.Domains[j]);
					}
				}
				
				System.Console.WriteLine("");
				
				
			} catch(ClabException ex) {
				
				//Print message
				System.Console.WriteLine(ex.Message);
				
				//Because clab often embed exceptions within exceptions, this code finds the innermost subexception
				
				System.Console.WriteLine("\n\nDetailed printout of exception:\n");
				
				// Walks down to the innermost exception, but the result is not printed; the line
				// below prints the outer exception, whose ToString already includes the inner
				// chain.
				Exception subException = ex.InnerException;
				while(subException != null && subException.InnerException != null) {
					subException = subException.InnerException;
				}
				
				//print the stacktrace
				System.Console.WriteLine(ex);
				
				
			} catch(CasperException l) {
				
				//Print message
				System.Console.WriteLine(l.Message);
				
				// The detailed printout is shown only when there is a wrapped exception; otherwise
				// only the message appears.
				if(l.InnerException != null) {
					System.Console.WriteLine("\n\nDetailed printout of exception:\n");
					
					
					//Because casper often embed exceptions within exceptions, this code finds the innermost subexception
					Exception subException = l.InnerException;
					// Safe to dereference here because the enclosing check guarantees
					// l.InnerException is not null.
					while(subException.InnerException != null) {
						subException = subException.InnerException;
					}
					
					//print the stacktrace
					System.Console.WriteLine(l);
					
				}
			}
			
		}
		
		/// <summary>
		/// This is an example of an event handler, the event returns information each time it switches from checking one variables to another.
		/// </summary>
		/// <param name="var">variable number currently checked</param> 
		public void PrintStatus(int var) {
			// Called once for each variable the solver switches to.
			System.Console.WriteLine("Currently checked variable: "+var);
		}
	}
}
