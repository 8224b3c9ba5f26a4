/*
 * Plain record of one found run: background, tile count, special tile types, start and end cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class Match
{
    public int BackgroundID;
    public int Count;
    public List<TileScript.TileType> TileTypes = new List<TileScript.TileType>();
    public IntPair Start = new IntPair();
    public IntPair End = new IntPair();
}
