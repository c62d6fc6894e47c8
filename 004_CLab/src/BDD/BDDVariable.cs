/*
 * Pairs a layout type index with the list of BDD variable numbers that encode one problem
 * variable, and prints both for debugging.
 */
using System;
using System.Collections.Generic;
using buddy_sharp;

namespace CLab.BDD
{
public class BDDVariable
{
    private int typeIndex;
	private List<int> bddVar = new List<int>();
	
	public BDDVariable(List<int> bddVar, int typeIndex)
    {
		// Keeps the caller's list reference, replacing the empty list from the field initializer.
		this.bddVar = bddVar;
		this.typeIndex = typeIndex;
	}
	
	public List<int> BddVar
	{
		get { return bddVar; }
	}
	
	public int TypeIndex
	{
		get { return typeIndex; }
	}
	
	public override String ToString()
	{
		String ret = "";
		for (int i = 0; i < this.bddVar.Count; i++)
		{
			// Each number gets a trailing comma and space, so the list [3, 4] prints as "3, 4, ".
			ret = ret + (this.bddVar[i] + ", ");
		}
		return "<LayoutVariable> type index: " + typeIndex + " \nBDD variables: " + ret;
	}
}
}
