using System;
using System.Collections.Generic;

using CLab.Data;
using CLab.BDD;
using CLab.CSP;
using CLab.Exceptions;
using CLab.Common;

namespace CLab
{
/// <summary>
/// Facade over the two solvers. A constructor parses and type-checks the problem,
/// InitializeProblemSolver picks the solver, and every other query needs that call first. Otherwise
/// the solver field is null and calls fail.
/// </summary>
public class Clab
{
	public delegate void StatusEventHandler(int value);
	public event StatusEventHandler StatusEvent
	{
		// Delegate.Combine returns a new delegate, so the lock keeps two concurrent subscribers
		// from overwriting each other's result.
		add { lock (this) { this.statusEventHandler = (StatusEventHandler)Delegate.Combine(this.statusEventHandler, value); } }
		remove { lock (this) { this.statusEventHandler = (StatusEventHandler)Delegate.Remove(this.statusEventHandler, value); } }
	}

	private CLabModus modus;

	private String inputFileName;

	private Casper.CspVariableOrdering cspVariableOrdering = Casper.CspVariableOrdering.vo_static;
	private BddCompileMethod bddCompileMethod = BddCompileMethod.cm_static;

	private CP cp;
	private Symbols symbols;

	ClabCSP clabCSP;
	ClabBDD clabBDD;

	/// <summary>
	/// Backing field for StatusEvent. UpdateStatus invokes it only when at least one handler is
	/// attached.
	/// </summary>
	private StatusEventHandler statusEventHandler;
	
	// Status count.
	private int statusUpdateCount = 0;
	 
	// Default valuse for BDD creation.
	private int initbddnodes = 1000000;
	private int initdbcache = 100000;
	private int maxincrease = 50000;
	
	/// <summary>
	/// Constructor for Clab initialization from a file. Creates an internal
	/// representation, e.g. abstract syntax tree.
	/// </summary>
	/// <param name="fileName"></param>
	public Clab(String fileName)
	{
		// Any failure while parsing or type-checking, including symbol errors, reaches the caller
		// as a ClabException.
		try
		{
			inputFileName = fileName;
			
			cp = new CP(this.inputFileName);
			symbols = new Symbols(cp);
			// Every rule is type-checked up front, so the solvers can assume the expressions are
			// well typed.
			for (int i = 0; i < cp.Rules.Count; i++)
			{
				symbols.CheckExpressionType(cp.Rules[i]);
			}
		}
		catch (ClabSymbolException e)
		{
		    throw new ClabException(e.Message, e);
		}
		catch (Exception e)
		{
			throw new ClabException(e.Message, e);
		}
	}
	
	/// <summary>
	/// Constructor for Clab initialization from stream. Creates an internal representation, 
	/// e.g. abstract syntax tree.
	/// </summary>
	/// <param name="xmlStream"></param>
	public Clab(System.IO.Stream xmlStream)
	{
		try
		{
			cp = new CP(xmlStream);
			symbols = new Symbols(cp);
			for (int i = 0; i < cp.Rules.Count; i++)
			{
				symbols.CheckExpressionType(cp.Rules[i]);
			}
		}
		catch (ClabXMLParserException ex)
		{
			throw new ClabException(ex.Message, ex);
		}
		catch (ClabSymbolException ex)
		{
			throw new ClabException(ex.Message, ex);
		}
		catch (Exception e)
		{
			throw new ClabException(e.Message, e);
		}
	}
	
	/// <summary>
	/// Initializes either the BDD-constraint solver or the CSP-constraint solver. 
	/// Returns the set of valid domains for the problem. See documentation for classes 
	/// "ValidDomains" and "ValidDomain" for more information about return type.
	/// </summary>
	/// <param name="modus"></param>
	/// <returns></returns>
	public ValidDomains InitializeProblemSolver(CLabModus modus)
	{
		try {
			this.modus = modus;
			if (this.modus.Equals(CLabModus.bdd_modus))
			{
				// The BDD settings are read only here. Changing Initbddnodes, Initdbcache or
				// Maxincrease after this call has no effect.
				clabBDD = new ClabBDD(this, cp, symbols, initdbcache, initbddnodes, maxincrease);
			}
			else if (this.modus.Equals(CLabModus.csp_modus))
			{
				clabCSP = new ClabCSP(this, cp, symbols);
				// The stored ordering is passed on here, so an ordering set before initialization
				// still applies.
				clabCSP.SetVariableOrdering(cspVariableOrdering);
			}
			else
				throw new ClabException("Invalid modus, Clab.cs");
		} 
		catch(ClabException) {
			throw;
		}
		
		ValidDomains validDomains = new ValidDomains();
		try {
			// These are the initial domains. In BDD mode the rules are not compiled yet, so every
			// variable gets its full declared domain.
			if (modus == CLabModus.bdd_modus)
			{
				validDomains = clabBDD.GetValidDomains();
			}
			else if (modus == CLabModus.csp_modus)
			{
				validDomains = clabCSP.GetValidDomains();
			}
			else
				throw new ClabException("Invalid modus");
		}
		catch(ClabException ex) {
			throw new ClabException("Error getting original problem domains", ex);
		}
		
		return validDomains;
	}
	
	/// <summary>
	/// Gets the CP of the problem.
	/// </summary>
	/// <returns></returns>
	public CP Cp
	{
		get
		{ return cp; }
	}
	
	/// <summary>
	/// Sets the variable ordering when running the CSP-based constraint solver.
	/// </summary>
	/// <param name="varOrdering"></param>
	public void SetCSPVariableOrdering(CspVariableOrdering varOrdering)
	{
		if (varOrdering == CspVariableOrdering.vo_static)
			this.cspVariableOrdering = Casper.CspVariableOrdering.vo_static;
		else
			this.cspVariableOrdering = Casper.CspVariableOrdering.vo_minwidth;
		
		// In CSP mode a later change also reaches the running solver. Before initialization it is
		// only remembered.
		if (clabCSP != null)
		{
			clabCSP.SetVariableOrdering(cspVariableOrdering);
		}
	}
	
	/// <summary>
	/// Sets the way BDDs are conjuncted when running the BDD-based constraint 
	/// solver. Not available towards the end user in this version of the tool.
	/// </summary>
	/// <param name="compileMethod"></param>
	public void SetBddCompileMethod(BddCompileMethod compileMethod)
	{
		this.bddCompileMethod = compileMethod;
	}
	
	/// <summary>
	/// Gets the set of valid domains from the original problem.
	/// </summary>
	/// <returns></returns>
	public ValidDomains GetValidDomains()
	{
		try {
			ValidDomains validDomains = new ValidDomains();
			// The first call compiles all rules. Later calls reuse the cached result BDD, which
			// keeps any choices or rules already added.
			if (modus == CLabModus.bdd_modus)
			{
				clabBDD.CompileAllExpressions(bddCompileMethod);
				validDomains = clabBDD.GetValidDomains();
			}
			else if (modus == CLabModus.csp_modus)
			{
				// CSP mode runs the search again on every call.
				clabCSP.RunCSPSearch();
				validDomains = clabCSP.GetValidDomains();
			}
			else 
				throw new ClabException("Invalid modus");
			
			return validDomains;
		}
		catch(ClabException ex) {
			throw new ClabException("Could not get valid domains", ex);
		}
	}
	
	/// <summary>
	/// Gets a set of valid domains from a problem with an extra constraint set to either a 32 bit integer 
	/// value or an enumeration value.
	/// </summary>
	/// <param name="variable"></param>
	/// <param name="selectedDomain"></param>
	/// <returns></returns>
	public ValidDomains GetValidDomainsExtraRule(String variable, String selectedDomain)
	{
		try {
			ValidDomains validDomains = new ValidDomains();
			if (modus == CLabModus.bdd_modus)
			{
				// The choice is combined into the result BDD for good. There is no undo, and every
				// later query sees it.
				clabBDD.UpdateResultBDDUserChoice(variable, selectedDomain);
				validDomains = clabBDD.GetValidDomains();
			}
			else if (modus == CLabModus.csp_modus)
			{
				clabCSP.RunCSPSearchUserChoice(variable, selectedDomain);
				validDomains = clabCSP.GetValidDomains();
			}
			else 
				throw new ClabException("Invalid modus");
			return validDomains;
		}
		catch(ClabException ex) {
			throw new ClabException("Could not get valid domains, user select", ex);
		}
	}
	
	/// <summary>
	/// Gets a set of valid domains from a problem with an extra arbitrary constraint.
	/// </summary>
	/// <param name="expr"></param>
	/// <returns></returns>
	public ValidDomains GetValidDomainsExtraRule(Expression expr)
	{
		try {
			ValidDomains validDomains = new ValidDomains();
			if (modus == CLabModus.bdd_modus)
			{
				clabBDD.UpdateResultBddExpr(expr);
				validDomains = clabBDD.GetValidDomains();
			}
			else if (modus == CLabModus.csp_modus)
			{
				// Only the CSP path type-checks the extra rule here, and a symbol error is
				// reported as a ClabException.
				symbols.CheckExpressionType(expr);
				clabCSP.AddExtraRule(expr);
				clabCSP.RunCSPSearch();
				validDomains = clabCSP.GetValidDomains();
			}
			else 
				throw new ClabException("Invalid modus");
			return validDomains;
		}
		catch(ClabException ex) {
			throw new ClabException("Could not get valid domains for extra rule", ex);
		}
		catch(ClabSymbolException ex) {
			throw new ClabException("Could not get valid domains for extra rule", ex);
		}
	}
	
	internal void UpdateStatus(int value) {
		this.statusEventHandler?.Invoke(value);
	}
	
	public int VariableCount() {
		return cp.Variables.Count;
	}
	
	/// <summary>
	/// Number of status updates a client should expect for the current step. The BDD solver sets
	/// it, for example 2 × rule count while compiling and 2 for each later update.
	/// </summary>
	public int StatusUpdateCount()
	{
		return statusUpdateCount;
	}
	
	internal void SetStatusUpdateCount(int suc) {
		this.statusUpdateCount = suc;
	}

	/// <summary>
	/// Only the BDD solver records an unsatisfiable rule. CSP mode always returns an empty string.
	/// </summary>
	public string GetUnsatisfiableRule()
	{
		if (modus == CLabModus.bdd_modus)
		{
			return clabBDD.UnsatisfiableRule;
		}
		else
			return "";
	}	
	
	public int Initbddnodes
	{
		get { return initbddnodes; }
		set { initbddnodes = value; }
	}
	
	public int Initdbcache
	{
		get { return initdbcache; }
		set { initdbcache = value; }
	}
	
	public int Maxincrease
	{
		get { return maxincrease; }
		set { maxincrease = value; }
	}
}
}
