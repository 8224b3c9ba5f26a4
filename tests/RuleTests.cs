/*
 * Checks the rules the job tests depend on, through the scenes' own objects: how the grid accepts
 * swaps, what each run scores and which special tiles it leaves, the hint, the refill when no move
 * is left, tile mode changes, the progress bar's time limit, how saved stats are shown, the word
 * displayer and the kana sounds. The grid tests load Normal and let the grid settle. They then
 * paint a known board with Arrange or Swap, so the result doesn't depend on the random fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, through the scenes' own objects.
/// </summary>
public class RuleTests
{
	static readonly (int, int)[] BottomRun = JobTests.BottomRun;

	/// <summary>
	/// Counts the scene's tiles of one special type.
	/// </summary>
	static int Count(TileScript.TileType type)
	{
		return Play.All<TileScript>().Count(t => t.MyType == type);
	}

	[Fact]
	public void GridSwapsOnATapBesideTheMarkOrALongStraightDrag()
	{
		Play.Load("Normal");
		Play.Settle();
		// Red Burst is the selection mark, so its position shows which cell is currently selected.
		Transform mark = Play.Find<Grid>().transform.Find("Red Burst");
		Play.Arrange((2, 6), (2, 7), BottomRun, 0, (0, 7, 3), (1, 7, 3), (2, 6, 3));
		// Clicks on cells that aren't neighbours only move the mark: after (2, 6), (5, 3) and (2,
		// 7) it rests on (2, 7), at world (-1.5, -3.5), and nothing scores. The next tap, on (2,
		// 6) beside the mark, makes the swap.
		string output = Play.Run("click " + Play.At((2, 6)), "click " + Play.At((5, 3)), "click " + Play.At((2, 7)), "wait 0.3") + Play.Show();
		Assert.Empty(Play.PopUps(output));
		Assert.Equal(-1.5f, mark.position.x);
		Assert.Equal(-3.5f, mark.position.y);
		Assert.Single(Play.PopUps(Play.Run("click " + Play.At((2, 6)), "wait 0.3") + Play.Show()));

		Play.Settle();
		Play.Run("wait 1.5");
		TileScript[,] before = Play.Board();
		Play.Arrange((2, 6), (2, 7), BottomRun, 0, (0, 7, 3), (1, 7, 3), (2, 6, 3));
		// A half-cell drag, a diagonal drag and a drag off the bottom edge must each fail to swap.
		// The board must keep the same tiles and stay still.
		output = Play.Run("drag -1.5 -2.5 -1.5 -3", "drag -1.5 -2.5 -0.5 -3.5", "drag -3.5 -3.5 -3.5 -4.5", "wait 0.3") + Play.Show();
		Assert.Empty(Play.PopUps(output));
		Assert.DoesNotContain("Exception", output);
		// Cast flattens both boards in the same order, so the tiles are compared cell by cell.
		Assert.Equal(before.Cast<TileScript>(), Play.Board().Cast<TileScript>());
		Assert.True(Play.Find<Grid>().AllIsStill);

		Play.Arrange((5, 0), (6, 0), new (int, int)[0], 0);
		// The second drag ends on (6, 0) while that tile is still switching, so (7, 0) is refused
		// and stays Idle. The first swap has already moved (5, 0).
		Play.Run("drag " + Play.At((5, 0)) + " " + Play.At((6, 0)), "drag " + Play.At((7, 0)) + " " + Play.At((6, 0)));
		Assert.Equal(TileScript.TileMode.Idle, before[7, 0].MyMode);
		Assert.NotEqual(TileScript.TileMode.Idle, before[5, 0].MyMode);
	}

	[Fact]
	public void GridRunsLeaveSpecialTilesAndCrossingRunsScoreOnce()
	{
		Play.Load("Normal");
		Play.Settle();
		// A settled board starts with no run and at least one working move.
		Assert.Empty(Play.Runs(Play.Backgrounds()));
		Assert.True(Play.Moves(Play.Backgrounds()) > 0);

		// The row run and the column run share (2, 7). Two pop-ups of 100 show that each run
		// scores once, with no double count for the shared cell.
		string output = Play.Swap(1, (3, 7), (2, 7), (0, 7), (1, 7), (2, 7), (2, 6), (2, 5)) + Play.Show();
		Assert.Equal(new[] { "100", "100" }, Play.PopUps(output));

		Play.Settle();
		Play.Swap(1, (2, 6), (2, 7), (0, 7), (1, 7), (2, 7), (3, 7));
		Play.Run("wait 0.5");
		Assert.Equal(1, Count(TileScript.TileType.MatchedFour));

		Play.Settle();
		Play.Swap(1, (2, 6), (2, 7), (0, 7), (1, 7), (2, 7), (3, 7), (4, 7));
		Play.Run("wait 0.5");
		// A run of five leaves two MatchedFive tiles.
		Assert.Equal(2, Count(TileScript.TileType.MatchedFive));
	}

	[Fact]
	public void HintShowsAWorkingMoveAfterThreeStillSecondsUntilAMatch()
	{
		Play.Load("Normal");
		Play.Settle();
		Assert.DoesNotContain("HintArrow", Play.Run("wait 2.8") + Play.Show());
		// The hint arrow appears once the board has been still for more than 2.8 and at most 3.1
		// seconds.
		Assert.Single(Play.Run("wait 0.3", "show").Split("\n"), l => l.StartsWith("HintArrow"));

		Vector3 at = Engine.SceneObjects.First(go => go.name == "HintArrow").transform.position;
		// An arrow between two cells of a row sits at a half-cell x. For example x = -1 gives 2.5
		// after the shift, which marks columns 2 and 3. Otherwise the half lies in y and the two
		// cells are stacked.
		bool across = (at.x + 3.5f) % 1 != 0;
		(int, int) a = ((int)(at.x + 3.5f - (across ? 0.5f : 0)), (int)(3.5f - at.y - (across ? 0 : 0.5f)));
		(int, int) b = across ? (a.Item1 + 1, a.Item2) : (a.Item1, a.Item2 + 1);
		int[,] bg = Play.Backgrounds();
		(bg[a.Item1, a.Item2], bg[b.Item1, b.Item2]) = (bg[b.Item1, b.Item2], bg[a.Item1, a.Item2]);
		Assert.NotEmpty(Play.Runs(bg));

		// Making the hinted match removes the arrow.
		Assert.DoesNotContain("HintArrow", Play.Run("drag " + Play.At(a) + " " + Play.At(b), "wait 1", "show"));
	}

	[Fact]
	public void NoMovesLeftWipesAndRefillsTheBoardForTimeAndPoints()
	{
		Play.Load("Normal");
		Play.Settle();
		// Backgrounds 5 to 9, which no new tile takes, leave no move whatever the refill brings.
		Play.Arrange((2, 6), (2, 7), BottomRun, 5, (0, 7, 0), (1, 7, 0), (2, 6, 0));
		string output = Play.Drag((2, 6), (2, 7)) + Play.Run("wait 1.3", "show");
		// Only the bottom run of 0 can be made. Once it clears no move is left, so the board is
		// wiped, paying 500 points and adding 5 seconds.
		Assert.Contains("500", Play.PopUps(output));
		Assert.Contains("Added Time", output.Split('\n').Where(l => l.EndsWith(": +5 Sec")).Single());

		Play.Settle();
		int[,] bg = Play.Backgrounds();
		// The refill uses backgrounds 0 to 4 only and leaves at least one move.
		Assert.All(bg.Cast<int>(), b => Assert.InRange(b, 0, 4));
		Assert.True(Play.Moves(bg) > 0);
	}

	[Fact]
	public void RunsScoreBySizeSpecialTilesAndMultiplier()
	{
		Play.Load("Normal");
		Play.Settle();
		(int, int)[] row = Enumerable.Range(0, 5).Select(c => (c, 7)).ToArray();
		for(int n = 3; n <= 5; n++)
		{
			// Runs of 3, 4 and 5 along row 7 score 100, 250 and 500.
			Assert.Equal(new[] { n == 3 ? "100" : n == 4 ? "250" : "500" }, Play.PopUps(Play.Swap(2, (2, 6), (2, 7), row.Take(n).ToArray()) + Play.Show()));
			Play.Settle();
			Play.Run("wait 1.5");

			// A run of four leaves a tile that doubles, one of five tiles that triple.
			if(n > 3)
			{
				// The tile left by the run is found by its position and turned back into a cell.
				TileScript special = Play.All<TileScript>().First(t => t.MyType != TileScript.TileType.None);
				int c = (int)(special.transform.position.x + 3.5f);
				int r = (int)(3.5f - special.transform.position.y);
				// Builds a column run of three that takes in the special tile, with top capped at
				// 5 so the run stays on the board. A tile at (2, 7) gives top 5, filled by
				// swapping (3, 5) into (2, 5). A four-tile then doubles 100 to 200, and a
				// five-tile triples it to 300.
				int top = System.Math.Min(r, 5);
				(int, int) to = r == top ? (c, top + 2) : (c, top);
				Assert.Equal(new[] { n == 4 ? "200" : "300" }, Play.PopUps(Play.Swap(2, (c + 1, to.Item2), to, (c, top), (c, top + 1), (c, top + 2)) + Play.Show()));
				Play.Settle();
				Play.Run("wait 1.5");
			}
		}

		// Six in a row only come from a cascade: swapping (2, 5) with (3, 5) takes three tiles from
		// each of columns 2 and 3, and the b above them land together in the gaps of row 7.
		(int, int)[] columns = { (2, 5), (2, 6), (2, 7), (3, 5), (3, 6), (3, 7) };
		Play.Arrange((3, 5), (2, 5), columns, 0, (0, 7, 2), (1, 7, 2), (4, 7, 2), (5, 7, 2), (2, 4, 2), (3, 4, 2), (2, 6, 0), (2, 7, 0), (3, 5, 0), (3, 6, 1), (3, 7, 1), (2, 5, 1));
		// 1.4 seconds lets the cascade land, and the run of six in row 7 scores 1000.
		Assert.Contains("1000", Play.PopUps(Play.Drag((3, 5), (2, 5)) + Play.Run("wait 1.4", "show")));
		Play.Settle();

		Play.Load("Normal");
		Play.Settle();
		// The extra 100 seconds keep the round going while the multiplier is watched.
		Play.Find<ProgressBar>().AddTime(100);
		Assert.Contains("Multiplier (-7, 2): 1 x", Play.Run("wait 59.3") + Play.Show());
		// The multiplier rises from 1 to 1.1 between 59.3 and 60.3 seconds of play, so a run of
		// three then scores 110.
		Assert.Contains("Multiplier (-7, 2): 1.1 x", Play.Run("wait 1") + Play.Show());
		Assert.Equal(new[] { "110" }, Play.PopUps(Play.Swap(2, (2, 6), (2, 7), BottomRun) + Play.Show()));
		Assert.Contains("Multiplier (-7, 2): 1.1 x", Play.Run("wait 8.5") + Play.Show());
		// The multiplier holds at 1.1 for about ten seconds before it reaches 1.2.
		Assert.Contains("Multiplier (-7, 2): 1.2 x", Play.Run("wait 1") + Play.Show());
	}

	[Fact]
	public void TileModesChangeOnlyAsATileCanMove()
	{
		Play.Load("Normal");
		TileScript tile = Object.Instantiate(Play.Find<Grid>().baseTile).GetComponent<TileScript>();
		// A fresh tile refuses Idle. Once Dropping it can't be switched. Once Locked it can
		// neither be switched nor switched back, but it can start Dying. A Dying tile can't return
		// to Idle.
		Assert.False(tile.SetMode(TileScript.TileMode.Idle));
		Assert.True(tile.SetMode(TileScript.TileMode.Dropping));
		Assert.False(tile.SetMode(TileScript.TileMode.SwitchingTo));
		Assert.True(tile.SetMode(TileScript.TileMode.Idle));
		Assert.True(tile.SetMode(TileScript.TileMode.Locked));
		Assert.False(tile.SetMode(TileScript.TileMode.SwitchingTo));
		Assert.False(tile.SetMode(TileScript.TileMode.SwitchingBack));
		Assert.True(tile.SetMode(TileScript.TileMode.Dying));
		Assert.False(tile.SetMode(TileScript.TileMode.Idle));
		Assert.Equal(TileScript.TileMode.Dying, tile.MyMode);
	}

	[Fact]
	public void ProgressBarRunsOutOfTimeOnlyInTimeMode()
	{
		Play.Load("Normal");
		ProgressBar bar = Object.Instantiate(Play.Find<ProgressBar>());
		Play.Run("wait 0.05");
		bar.SetTargetTime(0.5f);
		bar.Reset();
		bar.Unpause();
		Sprite shown = bar.GetComponent<SpriteRenderer>().sprite;
		Play.Run("wait 0.4");
		// After 0.4 seconds the sprite shown at the start counts as null, because Object == treats
		// a destroyed object as null.
		Assert.True(shown == null);
		Assert.False(bar.OutOfTime);
		Play.Run("wait 0.2");
		// Past the 0.5 second target the bar is out of time, and adding a second lifts that at
		// once.
		Assert.True(bar.OutOfTime);
		bar.AddTime(1);
		Assert.False(bar.OutOfTime);
		Play.Run("wait 1");
		bar.MyProgressMode = ProgressBar.ProgressMode.Percent;
		// In Percent mode the bar never reports running out, even with its time used up.
		Assert.False(bar.OutOfTime);
	}

	[Fact]
	public void SavedStatsShowAsTimeOrGoWhenMissing()
	{
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetFloat("LastTime", 65.5f);
		PlayerPrefs.SetInt("Rounds", 2);
		string output = Play.Load("Scores") + Play.Run("wait 0.1") + Play.Show();
		// Seconds are padded to two digits, so 65.5 shows as 1:05.50.
		Assert.Contains("Last Time (0, 5.3): 1:05.50", output);
		Assert.Contains("'LastScore' is not a registered key", output);
		// A missing key is logged, and that label's SetTextThroughPlayerPref is removed. A label
		// whose key exists keeps its component.
		Assert.Null(Engine.SceneObjects.First(go => go.name == "Last Score").GetComponent<SetTextThroughPlayerPref>());
		Assert.NotNull(Engine.SceneObjects.First(go => go.name == "Rounds").GetComponent<SetTextThroughPlayerPref>());
	}

	[Fact]
	public void WordDisplayerShrinksSmallKanaAndMarksProgress()
	{
		const string small = "ゃゅょっャュョッァィゥェォ";
		Play.Load("Match-3");
		Play.Settle();
		WordDisplayer word = Play.Find<WordDisplayer>();
		do
		{
			GlobalJapanese.ResetCurrWords();
		} while(!GlobalJapanese.GetKana(0).Any(small.Contains));
		word.GetNextWord();
		Play.Run("wait 0.02");

		List<WordDisplayerChunk> chunks = Play.All<WordDisplayerChunk>().OrderBy(c => c.transform.position.x).ToList();
		for(int i = 0; i < chunks.Count; i++)
		{
			bool isSmall = small.Contains(GlobalJapanese.GetKana(0)[i]);
			Transform kana = chunks[i].transform.Find("Tile Kana");
			// Small kana shrink to 0.65 of full size and sit 0.1 to the left of their chunk's
			// centre.
			Assert.Equal(isSmall ? 0.65f : 1, kana.localScale.x);
			Assert.Equal(isSmall ? -0.1f : 0, kana.position.x - chunks[i].transform.position.x, 3);
		}

		Transform burst = word.transform.Find("Yellow Burst");
		for(int offset = 1; offset <= chunks.Count; offset++)
		{
			word.GoToNextKana();
			for(int i = 0; i < chunks.Count; i++)
			{
				WordDisplayer.ChunkState state = i < offset ? WordDisplayer.ChunkState.Done : i == offset ? WordDisplayer.ChunkState.Curr : WordDisplayer.ChunkState.Future;
				Assert.Same(chunks[i].GetComponent<SetSprite>().Sprites[(int)state], chunks[i].GetComponent<SpriteRenderer>().sprite);
			}
			// Each GoToNextKana marks the chunks before offset Done, the one at offset Curr and
			// the rest Future. The burst moves to BaseX + offset × Distance, and after the last
			// kana it moves to x = 1000, off screen.
			Assert.Equal(offset < chunks.Count ? word.BaseX + offset * word.Distance : 1000, burst.position.x);
		}
	}

	[Fact]
	public void KanaSoundsRefuseAnUnknownClip()
	{
		Play.Load("Normal");
		KanaSounds sounds = Object.Instantiate(Play.Find<SceneMatch>().kanaSound).GetComponent<KanaSounds>();
		Play.Run("wait 0.02");
		// Asking for a clip that isn't known throws KeyNotFoundException and doesn't give back
		// null.
		Assert.Throws<KeyNotFoundException>(() => sounds.GetSound("no such clip"));
	}
}
