/*
 * Runs the BDD-based solver for one parsed problem. The constructor starts the global Buddy#
 * library sized from the layout, builds the BDD space, and fills each variable's valid domain with
 * its type's full domain. CompileAllExpressions conjoins all rules once into resultBdd and caches
 * it. Each user choice or extra expression is then compiled and ANDed into resultBdd, narrowing it
 * further. GetValidDomains recomputes every domain from resultBdd only after compilation; before
 * that it returns the full domains, and progress goes back to the owning Clab as status values.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using buddy_sharp;

using CLab.Data;
using CLab.Exceptions;
using CLab.Common;

namespace CLab.BDD
{
public class ClabBDD
{
	private Clab clab;
	private BDDLayout layout;
	private BDDSpace space;
	
	/// <summary>
	/// Holds the conjunction of all compiled rules plus later additions; it is only read once
	/// resultBddMade is true.
	/// </summary>
	private buddy_sharp.Bdd resultBdd;
	
	private BddCompileMethod compileMethod;
	private bool resultBddMade = false;
	
	// Clab helper and data structures
	private ValidAssignmentData validAsnData;
	private ValidDomains vDomains;
	
	private CP cp;
	private Symbols symbols;

	// Clab helper structures
	private Hashtable cpVarNameToVDomainID;
	
	public ClabBDD(Clab clab, CP cp, Symbols symbols, int initdbcache, int initbddnodes,
	               int maxincrease)
	{
		compileMethod = BddCompileMethod.cm_static;//no optimization
		
		this.clab = clab;
		// Tells the owner to expect two status updates per rule, so 10 rules give 20.
		clab.SetStatusUpdateCount(cp.Rules.Count * 2);
		
		this.cp = cp;
		this.symbols = symbols;
		
		cpVarNameToVDomainID = new Hashtable();
			
		try {
			layout = new BDDLayout(cp);
			
			System.Console.WriteLine("Initializing 'Buddy#'...");
			// Buddy# takes the node count first and the cache size second, which is the reverse of
			// this constructor's parameter order.
			Bdd.Init(initbddnodes, initdbcache);
			Bdd.SetMaxIncrease(maxincrease);
			// Declares as many BDD variables as the layout computed, before the space or any
			// valid-assignment data is built.
			Bdd.SetVarNum(layout.BddVarNum);

			System.Console.WriteLine("Making space...");
			space = new BDDSpace(cp, layout, symbols, this);
			
			validAsnData = new ValidAssignmentData(layout);
			
			CreateValidDomainsData();
		}
		catch (ClabInternalErrorException ex)
		{
			// Internal errors reach callers as ClabException, keeping the original message and
			// cause.
			throw new ClabException(ex.Message, ex);
		}
	}
	
	public BDDLayout Layout
	{
		get { return this.layout; }
	}
	
	public BDDSpace Space
	{
		get { return this.space; }
	}
	
	public String UnsatisfiableRule
	{
		get { return Space.UnsatisfiableRule; }
	}
	
	public void printout(List<Bdd> set)
	{
		Console.WriteLine("\n");
		for (int i = 0; i < set.Count; i++)
		{
			Bdd.PrintSet(set[i]);	
		}
	} 
	
	/// <summary>
	/// Registers one ValidDomain per problem variable, records its ID under the variable name for
	/// GetValidDomains, and fills it with every value of the variable's type.
	/// </summary>
	private void CreateValidDomainsData()
	{
		//loop stored variables
		vDomains = new ValidDomains();
		
		List<Variable> variables = cp.Variables;
		ValidDomain v;
		foreach(Variable variable in variables) 
		{
			String type = variable.TypeName;
			int idx = (int)layout.TypeNameToIndex[type];
			BDDType varType = layout.LayoutTypes[idx];
			
			CPTypes format = varType.TypeFormat();
			v = new ValidDomain(variable.VariableName, type, format);
			int validDomainID = vDomains.addValidDomain(v);
			cpVarNameToVDomainID[variable.VariableName] = validDomainID;
			
			for (int i = 0; i < varType.DomainSize; i++)
			{
				v.AddValidDomain(varType.GetDomainValue(i));
			}
		}
	}
	
	public void SetCompileMethod(BddCompileMethod compileMethod)
	{
		this.compileMethod = compileMethod;
	}
	
	public Bdd CompileAllExpressions(BddCompileMethod compileMethod)
	{
		// Compilation runs once; later calls return the cached BDD even if they pass a different
		// method.
		if (resultBddMade)
			return resultBdd;

		try {
			resultBdd = space.CompileRules(compileMethod);
			resultBddMade = true;
		}
		catch(ClabInternalErrorException ex) {
			throw new ClabException("Error during compiling all expressions.", ex);
		}
		// After compiling, the count drops to two, matching the 0 and 1 sent by each later update.
		clab.SetStatusUpdateCount(2);

		return resultBdd;
	}

	public ValidDomains GetValidDomains()
	{
		try {
			// Before compilation the domains are left as CreateValidDomainsData filled them.
			if (resultBddMade)
			{
				for (int i = 0; i < this.cp.Variables.Count; i++) 
				{
					Variable variable = this.cp.Variables[i];
					int vDomainID = (int)this.cpVarNameToVDomainID[variable.VariableName];
					ValidDomain vDomain = vDomains.ValidDoms[vDomainID];
					// Clears this variable's domain so that only the values confirmed below
					// remain.
					vDomain.EmptyValidDomain();
					
					// The assignment data is rebuilt from resultBdd for each variable and closed
					// with ClabEnd, so every ValExist query runs inside one such pair.
					validAsnData.CreateValidAssignmentData(resultBdd);

					int idx = (int)(layout.TypeNameToIndex[variable.TypeName]);
					BDDType varType = layout.LayoutTypes[idx];
					for (int d = 0; d < varType.DomainSize; d++)
					{
						// Queries by the variable's position i in cp.Variables and domain index d;
						// a result of 1 keeps that value, so d = 2 keeps the type's third value.
						int res = Bdd.ValExist(i, d);

						if (res == 1)
							vDomain.AddValidDomain(varType.GetDomainValue(d));
					}
					validAsnData.ClabEnd();	
				}
			}
		}
		catch (Exception ex) {
			// Any failure, including a missing name or type lookup, is wrapped as ClabException.
			throw new ClabException(ex.Message, ex);
		}
		return vDomains;
	}
	
	public Bdd UpdateResultBDDUserChoice(String var, String domain)
	{
		if (resultBddMade != true)
			throw new ClabException("Problem expressions has to be compiled first!");

		Expression expr;
		// Symbol tables are matched on the lower-cased name, while the expression keeps the name
		// as given.
		if (symbols.EnumerationVariables.Contains(var.ToLower())) 
		{
			// An enumeration value is treated as an identifier, so ("color", "red") becomes color
			// == red.
			expr = new ExpressionBinary(new ExpressionId(var), ExprType.et_eq, new ExpressionId(domain));
		}
		else if (symbols.RangeVariables.Contains(var.ToLower()) || symbols.BoolVariables.Contains(var.ToLower())) 
		{
			int val;
			try {
				// Range and bool values must parse as integers, so "5" gives var == 5 and "abc"
				// raises ClabException.
				val = Int32.Parse(domain);
			}
			catch(Exception ex) {
				throw new ClabException("Range or Bool type, but not integer domain value!" , ex);
			}
			expr = new ExpressionBinary(new ExpressionId(var), ExprType.et_eq, new ExpressionInt(val));
		}
		else
			throw new ClabException(String.Format("Variable {0} is not a valid variable.", var));
		
		try {
			Bdd varBdd = space.Compile(expr);
			UpdateStatus(0);
			// Each choice is ANDed into resultBdd, so choices add up until the object is rebuilt.
			resultBdd = Bdd.And(resultBdd, varBdd);
			UpdateStatus(1);
		}
		catch (Exception ex) {
			throw new ClabException("Result BDD could not be updated" , ex);
		}
		return resultBdd;
	}
	
	public Bdd UpdateResultBddExpr(Expression extraExpr)
	{
		try {
			// This check sits inside the try, so it reaches the caller wrapped as "Result BDD
			// could not be updated".
			if (resultBddMade != true)
				throw new ClabException("Problem expressions has to be compiled first!");

			Bdd varBdd = space.Compile(extraExpr);
			UpdateStatus(0);
			resultBdd = Bdd.And(resultBdd, varBdd);
			UpdateStatus(1);
		}
		catch (Exception ex) {
			throw new ClabException("Result BDD could not be updated" , ex);
		}
		return resultBdd;
	}
	
	public void UpdateStatus(int value) {
		this.clab.UpdateStatus(value);
	}
}


}
