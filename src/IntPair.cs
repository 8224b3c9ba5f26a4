/*
 * A mutable pair of integer coordinates; Clone gives an independent copy and ToString prints it as
 * (x,y).
 */
using UnityEngine;

public class IntPair
{
	public int x;
	public int y;

	public IntPair()
	{
		x = 0;
		y = 0;
	}

	public IntPair(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override string ToString()
	{
		return "(" + x.ToString() + "," + y.ToString() + ")";
	}

	public IntPair Clone()
	{
		return new IntPair(x, y);
	}
}
