/*
 * Translates the problem's rule expressions into Casper solver expressions. Each Expression node
 * calls RunCSPBuildExpr(this), which dispatches back to the matching BuildCSPExpr overload, so a
 * tree is converted recursively. While one rule is converted, variableSet collects the ID of every
 * variable it mentions. That set updates the constraint graph's adjacency lists and is stored with
 * the expression in a CSPExprWrapper. BuildCSPExpressions does this for every rule and then gives
 * every problem variable an adjacency list; BuildCSPExpression converts one extra rule the same
 * way.
 */
using System;
using System.Collections.Generic;

using Casper.Data;

using CLab.Common;
using CLab.Data;
using StaticData = Casper.StaticData;
using Iesi.Collections;

using CLab.Exceptions;
using InputData = CLab.Data;

namespace CLab.CSP
{
public class CSPExpressionBuilder
{
	private CP cp;
	private CSPLayout layout;
	private CSPExpressions cspExpressions;
	private Symbols symbols;
	/// <summary>
	/// Per-rule set of variable IDs; it is only assigned by BuildCSPExpressions or
	/// BuildCSPExpression, so the BuildCSPExpr overloads depend on one of those having run first.
	/// </summary>
	private Iesi.Collections.Set variableSet;
	private ConstraintGraph constraintGraph;
	
	public CSPExpressionBuilder(CSPLayout layout, CP cp, Symbols symbols)
	{
		this.layout = layout;
		this.cp = cp;
		this.symbols = symbols;
		
		this.cspExpressions = new CSPExpressions();
		this.constraintGraph = new ConstraintGraph();
	}
	
	internal ConstraintGraph ConstraintGraph
	{
		get { return constraintGraph; }
	}
	
	public CSPExpressions CSPExpressions
	{
		get { return cspExpressions; }
	}
	
	#region buildCSPExpr_methods
	/// <summary>
	/// Only range and bool identifiers are accepted here; enumeration variables are handled only
	/// inside an == or != comparison in the binary overload.
	/// </summary>
	public Casper.Data.CSPExpr BuildCSPExpr(ExpressionId idexpr)
	{
		int varID = (int)layout.CpVarToVarID[idexpr.Id];
		
		if (symbols.RangeVariables.Contains(idexpr.Id.ToLower()))
		{
			variableSet.Add(varID);
			return new CSPExprVarInt(varID);
		}
		else if (symbols.BoolVariables.Contains(idexpr.Id.ToLower()))
		{
			variableSet.Add(varID);
			return new CSPExprVarBool(varID);
		}
		else
			throw new ClabInternalErrorException("Unknown variable type");
	}
	
	public Casper.Data.CSPExpr BuildCSPExpr(ExpressionInt iExpr)
	{
		return new CSPExprValueInt(iExpr.IntegerValue);
	}
	
	public Casper.Data.CSPExpr BuildCSPExpr(ExpressionNotNeg nnExpr)
	{
		// The operand is converted first; only negation and logical not are accepted.
		CSPExpr e = nnExpr.Left.RunCSPBuildExpr(this);
		if (nnExpr.Type.Equals(ExprType.et_neg))
			return new CSPExprNeg(e);
		else if (nnExpr.Type.Equals(ExprType.et_not))
			return new CSPExprNot(e);
		else
			throw new ClabInternalErrorException("Unknown notneg type");
	}
	
	public Casper.Data.CSPExpr BuildCSPExpr(ExpressionBinary bExpr)
	{
		Casper.Data.CSPExpr left, right;
		// Only an == or != between two identifiers can involve an enumeration, since its values
		// appear as identifiers.
		if ((bExpr.Type.Equals(ExprType.et_eq) || bExpr.Type.Equals(ExprType.et_ne)) &&
		    bExpr.Left.Type.Equals(ExprType.et_id) && bExpr.Right.Type.Equals(ExprType.et_id)) 
		{ //enumeration requires special treatment
			ExpressionId l = (ExpressionId)bExpr.Left;
			ExpressionId r = (ExpressionId)bExpr.Right;
			
			String enumId = "";
			String eValue = "";
			bool cond = false;

			// Whichever side is an enumeration variable becomes the variable and the other side is
			// read as its value, so "red == color" and "color == red" build the same expression.
			if (symbols.EnumerationVariables.Contains(l.Id.ToLower()))
			{
				enumId = l.Id;
				eValue = r.Id;
				cond = true;
			}
			else if (symbols.EnumerationVariables.Contains(r.Id.ToLower()))
			{
				enumId = r.Id;
				eValue = l.Id;
				cond = true;
			}
			
			if (cond)
			{
				int varID = (int)layout.CpVarToVarID[enumId];
				int typeIdx = (int)layout.TypeNameToIndex[layout.VarIDToTypeName[varID]];
				CSPTypeEnum type = (CSPTypeEnum)layout.Types[typeIdx];
				// The value name becomes the integer representation defined by the variable's enum
				// type.
				int valueIdx = type.GetIntRepOfDomainString(eValue);

				left = new CSPExprVarEnum(varID);
				right = new CSPExprValueConst(valueIdx);
				variableSet.Add(varID);
			}
			else {
				// Neither identifier is an enumeration variable, so both sides are converted as
				// ordinary operands.
				left = bExpr.Left.RunCSPBuildExpr(this);
				right = bExpr.Right.RunCSPBuildExpr(this);
			}
		}
		else {
			left = bExpr.Left.RunCSPBuildExpr(this);
			right = bExpr.Right.RunCSPBuildExpr(this);
		}
		StaticData.Operators op = ConvertOperator(bExpr.Type);
		return new CSPExprBin(left, right, op);
	}	
	#endregion
	
	public CSPExpressions BuildCSPExpressions()
	{
		List<CLab.Data.Expression> rules = this.cp.Rules;
		for (int i = 0; i < rules.Count; i++)
		{
			// A fresh set per rule keeps one rule's variables out of the next rule's graph edges.
			variableSet = new Iesi.Collections.HybridSet();
			try
			{
				Casper.Data.CSPExpr cspExpr = rules[i].RunCSPBuildExpr(this);
				// The graph is updated from this rule's variables before the set is stored in the
				// wrapper.
				ConstraintGraph.UpdateAdjacencyList(variableSet);
				cspExpressions.AddWrappedExpr(new CSPExprWrapper(cspExpr, variableSet));
			}
			catch (ClabInternalErrorException)
			{
				throw;
			}
		}
		
		// A variable used by no rule has no adjacency list yet, so it gets an empty one here
		// instead of null.
		for (int i = 0; i < cp.Variables.Count; i++)
		{
			int varId = (int)(layout.CpVarToVarID[cp.Variables[i].VariableName]);
			
			if (this.ConstraintGraph.CGraph[varId] == null)
			{
				this.ConstraintGraph.CGraph[varId] = new Casper.Data.AdjacencyList();
			}
		}
		
		return cspExpressions;
	}
	
	public Casper.Data.CSPExprWrapper BuildCSPExpression(Expression expr)
	{
		// An extra rule adds its edges to the same graph as the original rules.
		variableSet = new Iesi.Collections.HybridSet();
		try
		{
			Casper.Data.CSPExpr cspExpr = expr.RunCSPBuildExpr(this);
			ConstraintGraph.UpdateAdjacencyList(variableSet);
			return new CSPExprWrapper(cspExpr, variableSet);
		}
		catch (ClabInternalErrorException)
		{
			throw;
		}
	}
	
	/// <summary>
	/// Converts an operator from the common.expression package to an operator used in the Casper package
	/// (for calculating the expressions with the underlying AC-3 constraint solver).
	/// 
	/// Used internally by the CSPExpressionBuilder.
	/// </summary>
	/// <param name="input"></param>
	/// <returns></returns>
	public StaticData.Operators ConvertOperator(ExprType input)
	{
		// Any type not matched by the tests below, including et_times, maps to times.
		if (ExprType.et_and.Equals(input))
			return StaticData.Operators.and;
		else if (ExprType.et_div.Equals(input))
			return StaticData.Operators.div;
		else if (ExprType.et_eq.Equals(input))
			return StaticData.Operators.eq;
		else if (ExprType.et_gt.Equals(input))
			return StaticData.Operators.gt;
		else if (ExprType.et_gte.Equals(input))
			return StaticData.Operators.gte;
		else if (ExprType.et_impl.Equals(input))
			return StaticData.Operators.impl;
		else if (ExprType.et_lt.Equals(input))
			return StaticData.Operators.lt;
		else if (ExprType.et_lte.Equals(input))
			return StaticData.Operators.lte;
		else if (ExprType.et_minus.Equals(input))
			return StaticData.Operators.minus;
		else if (ExprType.et_mod.Equals(input))
			return StaticData.Operators.mod;
		else if (ExprType.et_ne.Equals(input))
			return StaticData.Operators.ne;
		else if (ExprType.et_or.Equals(input))
			return StaticData.Operators.or;
		else if (ExprType.et_plus.Equals(input))
			return StaticData.Operators.plus;
		else
			return StaticData.Operators.times;
	}
}
}
