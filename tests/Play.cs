using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the host as a player would, and reads the board the scenes put on screen.
/// </summary>
static class Play
{
	public static string Load(string scene, int seed = 1)
	{
		Scenes.Register();
		UnityEngine.Random.InitState(seed);
		Application.LoadLevel(scene);
		return Capture(Engine.Step);
	}

	public static string Run(params string[] commands)
	{
		return Capture(() => Array.ForEach(commands, Program.Run));
	}

	public static string Show()
	{
		return string.Join("\n", Program.Show());
	}

	public static IEnumerable<T> All<T>() where T : Component
	{
		return Engine.SceneObjects.Select(go => go.GetComponent<T>()).Where(c => c != null);
	}

	public static T Find<T>() where T : Component
	{
		return All<T>().FirstOrDefault();
	}

	/// <summary>
	/// Runs frames until the grid has been still for two frames in a row.
	/// </summary>
	public static string Settle()
	{
		Grid grid = Find<Grid>();
		return Capture(() =>
		{
			for(int still = 0, i = 0; still < 2 && i < 600; i++)
			{
				Engine.Step();
				still = grid.AllIsStill ? still + 1 : 0;
			}
		});
	}

	/// <summary>
	/// The resting tiles by column and row; row 0 is the top.
	/// </summary>
	public static TileScript[,] Board()
	{
		TileScript[,] board = new TileScript[8, 8];
		foreach(GameObject go in Engine.SceneObjects)
		{
			TileScript tile = go.GetComponent<TileScript>();
			int c = (int)Math.Round(go.transform.position.x + 3.5);
			int r = (int)Math.Round(3.5 - go.transform.position.y);
			if(tile != null && !tile.IsDying && c >= 0 && c < 8 && r >= 0 && r < 8)
			{
				board[c, r] = tile;
			}
		}
		return board;
	}

	public static int[,] Backgrounds()
	{
		TileScript[,] board = Board();
		int[,] bg = new int[8, 8];
		for(int c = 0; c < 8; c++)
		{
			for(int r = 0; r < 8; r++)
			{
				bg[c, r] = board[c, r].MyBackground;
			}
		}
		return bg;
	}

	public static HashSet<(int c, int r)> Runs(int[,] bg)
	{
		HashSet<(int, int)> runs = new HashSet<(int, int)>();
		for(int c = 0; c < 8; c++)
		{
			for(int r = 0; r < 8; r++)
			{
				if(c < 6 && bg[c, r] == bg[c + 1, r] && bg[c, r] == bg[c + 2, r])
				{
					runs.UnionWith(new[] { (c, r), (c + 1, r), (c + 2, r) });
				}
				if(r < 6 && bg[c, r] == bg[c, r + 1] && bg[c, r] == bg[c, r + 2])
				{
					runs.UnionWith(new[] { (c, r), (c, r + 1), (c, r + 2) });
				}
			}
		}
		return runs;
	}

	/// <summary>
	/// How many swaps of neighbours make a run.
	/// </summary>
	public static int Moves(int[,] bg)
	{
		int moves = 0;
		for(int c = 0; c < 8; c++)
		{
			for(int r = 0; r < 8; r++)
			{
				foreach((int c2, int r2) in new[] { (c + 1, r), (c, r + 1) })
				{
					if(c2 < 8 && r2 < 8)
					{
						int[,] after = (int[,])bg.Clone();
						(after[c, r], after[c2, r2]) = (bg[c2, r2], bg[c, r]);
						moves += Runs(after).Count > 0 ? 1 : 0;
					}
				}
			}
		}
		return moves;
	}

	/// <summary>
	/// Paints the board in the pattern rest + (c + 2r + shift) % 5, which has no run, with the given
	/// colours on top, choosing the shift so that swapping from with to makes exactly the run's
	/// cells. With rest 0 a move is kept at the top right, so no refill leaves the board without one.
	/// </summary>
	public static void Arrange((int c, int r) from, (int c, int r) to, (int c, int r)[] run, int rest, params (int c, int r, int b)[] colours)
	{
		for(int shift = 0; shift < 5; shift++)
		{
			int[,] bg = new int[8, 8];
			for(int c = 0; c < 8; c++)
			{
				for(int r = 0; r < 8; r++)
				{
					bg[c, r] = rest + (c + 2 * r + shift) % 5;
				}
			}
			if(rest == 0)
			{
				bg[7, 0] = bg[7, 1] = bg[6, 2] = 4;
			}
			foreach((int c, int r, int b) in colours)
			{
				bg[c, r] = b;
			}

			int[,] after = (int[,])bg.Clone();
			(after[from.c, from.r], after[to.c, to.r]) = (bg[to.c, to.r], bg[from.c, from.r]);
			if(Runs(bg).Count == 0 && Runs(after).SetEquals(run))
			{
				TileScript[,] board = Board();
				for(int c = 0; c < 8; c++)
				{
					for(int r = 0; r < 8; r++)
					{
						board[c, r].MyBackground = bg[c, r];
					}
				}
				return;
			}
		}
		throw new InvalidOperationException("no pattern makes that run");
	}

	/// <summary>
	/// Gives from and the run's other cells background b, then drags from onto to.
	/// </summary>
	public static string Swap(int b, (int c, int r) from, (int c, int r) to, params (int c, int r)[] run)
	{
		Arrange(from, to, run, 0, run.Where(cell => cell != to).Append(from).Select(cell => (cell.c, cell.r, b)).ToArray());
		return Drag(from, to);
	}

	public static string Drag((int c, int r) from, (int c, int r) to)
	{
		return Run("drag " + At(from) + " " + At(to), "wait 0.3");
	}

	public static string At((int c, int r) cell)
	{
		return (cell.c - 3.5f) + " " + (3.5f - cell.r);
	}

	/// <summary>
	/// The values of the score pop-ups on screen.
	/// </summary>
	public static string[] PopUps(string screen)
	{
		return screen.Split('\n').Where(l => l.StartsWith("Score Increase")).Select(l => l.Substring(l.IndexOf("): ") + 3)).ToArray();
	}

	public static string Sound(int background)
	{
		return "sound " + GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[background]];
	}

	static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}
}
