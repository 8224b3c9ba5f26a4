/*
 * Plays whole scenes through Play: it loads a scene, sends click, drag, key and wait commands in
 * world units, and searches the captured console and screen text. The tests share PlayerPrefs and
 * the engine's scene state, so several of them begin with DeleteAll, and each one loads its scene
 * afresh before acting. The assertions check which scene comes next, which links open, which
 * sounds play and which stats are saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the host's scenes and commands.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Cells are (column, row) with row 0 at the top, so these are the three leftmost cells of the
	/// bottom row. Swap turns them into a run of three by dragging (2, 6) down onto (2, 7).
	/// RuleTests uses the same run.
	/// </summary>
	public static readonly (int, int)[] BottomRun = { (0, 7), (1, 7), (2, 7) };

	[Fact]
	public void TitleLeadsToTheTutorialFirstThenToPlay()
	{
		PlayerPrefs.DeleteAll();
		Play.Load("Title");
		// With DoneTutorial unset, the button at (0, 2) leads to the Tutorial scene instead of
		// Match-3.
		Assert.Contains("scene Tutorial", Play.Run("wait 1", "click 0 2", "wait 1"));

		PlayerPrefs.SetInt("DoneTutorial", 1);
		Play.Load("Title");
		Assert.Contains("Version 1.0", Play.Run("wait 1", "show"));
		Assert.Contains("scene Match-3", Play.Run("click 0 2", "wait 1"));

		Play.Load("Title");
		// The button at (0, -3) prints a feedback link whose query carries the version, and it
		// saves FeedbackGiven as 1.
		Assert.Matches("open http.*feedback.*&v=1.0", Play.Run("wait 1", "click 0 -3", "wait 0.1"));
		Assert.Equal(1, PlayerPrefs.GetInt("FeedbackGiven"));
		// Key R clears the saved settings, which the HasKey check then confirms.
		Play.Run("key R");
		Assert.False(PlayerPrefs.HasKey("DoneTutorial"));
		Play.Run("click 0 -4.25", "wait 0.1");
		// In the stub Quit only sets HasQuit, so the test reads that flag from Engine.
		Assert.True(Engine.HasQuit);
	}

	[Fact]
	public void TutorialBringsInGridWordAndTimerThenPlays()
	{
		PlayerPrefs.DeleteAll();
		Play.Load("Tutorial");
		Play.Run("wait 1", "click 0 -2", "wait 3");
		// An 8 by 8 grid gives 64 tiles, each with one Tile Kana line on screen.
		Assert.Equal(64, Play.Show().Split('\n').Count(l => l.StartsWith("Tile Kana")));
		Assert.Contains("text21", Play.Show());

		// Each click moves the tutorial on a step. After the last one the timer bar must be
		// running, no longer paused.
		Play.Run("click 0 -7.2", "wait 2");
		Assert.Contains("Romaji (0, 5.8): ", Play.Show());
		Play.Run("click 0 -7.5", "wait 1");
		Assert.False(Play.Find<ProgressBar>().IsPaused);

		// Nine more seconds bring the tutorial on to Match-3 and save DoneTutorial as 1.
		Assert.Contains("scene Match-3", Play.Run("wait 9"));
		Assert.Equal(1, PlayerPrefs.GetInt("DoneTutorial"));
	}

	[Fact]
	public void WordRoundFollowsTheWordAndEndsInScores()
	{
		PlayerPrefs.DeleteAll();
		Play.Load("Match-3");
		Play.Settle();
		SceneMatch match = Play.Find<SceneMatch>();
		WordDisplayer word = Play.Find<WordDisplayer>();
		// Each Swap below makes a run of three in the background of the word's current target
		// kana, so KanaCount swaps should finish the word.
		int count = word.KanaCount;

		Play.Swap(match.GetBackgroundFromTargetKana(), (2, 6), (2, 7), BottomRun);
		WordDisplayerChunk first = Play.All<WordDisplayerChunk>().OrderBy(c => c.transform.position.x).First();
		// Once the first kana is matched, the leftmost chunk shows its Done sprite.
		Assert.Same(first.GetComponent<SetSprite>().Sprites[(int)WordDisplayer.ChunkState.Done], first.GetComponent<SpriteRenderer>().sprite);

		string output = "";
		for(int i = 1; i < count; i++)
		{
			Play.Settle();
			output = Play.Swap(match.GetBackgroundFromTargetKana(), (2, 6), (2, 7), BottomRun) + Play.Show();
		}
		// Finishing a word adds 2 seconds per kana, so a four-kana word shows +8 Sec.
		Assert.Contains("+" + 2 * count + " Sec", output);

		Assert.Contains("scene Scores", Play.Run("wait 75"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rounds"));
		// Each kana took one run of three worth 100, so the score is at least 100 per kana.
		Assert.True(PlayerPrefs.GetInt("LastScore") >= 100 * count);
		// The saved time is the round's 60 seconds plus the word bonus, for example 68 for a
		// four-kana word.
		Assert.Equal(60 + 2 * count, PlayerPrefs.GetFloat("LastTime"));

		// Ending a word with two runs of five owes four special tiles; they wait out the next
		// word's loading, then outnumber the three slots a run of three leaves.
		Play.Load("Match-3");
		Play.Settle();
		match = Play.Find<SceneMatch>();
		for(int i = 1; i < Play.Find<WordDisplayer>().KanaCount; i++)
		{
			Play.Swap(match.GetBackgroundFromTargetKana(), (2, 6), (2, 7), BottomRun);
			Play.Settle();
		}
		// x is the background after b, wrapping so that 4 is followed by 0.
		int b = match.GetBackgroundFromTargetKana(), x = (b + 1) % 5;
		(int, int)[] columns = Enumerable.Range(3, 5).SelectMany(r => new[] { (2, r), (3, r) }).ToArray();
		Play.Arrange((2, 5), (3, 5), columns, 0, (2, 3, x), (2, 4, x), (3, 5, x), (2, 6, x), (2, 7, x), (3, 3, b), (3, 4, b), (2, 5, b), (3, 6, b), (3, 7, b));
		output = Play.Drag((2, 5), (3, 5)) + Play.Settle() + Play.Swap(match.GetBackgroundFromTargetKana(), (2, 6), (2, 7), BottomRun) + Play.Settle();
		// The owed special tiles must be placed after the next word loads without any exception
		// printed.
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void NormalRoundScoresARunAndSlidesBackAMiss()
	{
		Play.Load("Normal");
		Play.Settle();
		// A run of three in background 2 scores 100 and plays the sound of the round's kana at
		// index 2.
		string output = Play.Swap(2, (2, 6), (2, 7), BottomRun) + Play.Show();
		Assert.Equal(new[] { "100" }, Play.PopUps(output));
		Assert.Contains(Play.Sound(2), output);

		Play.Settle();
		Play.Run("wait 1.5");
		TileScript[,] before = Play.Board();
		output = Play.Swap(0, (5, 0), (6, 0)) + Play.Run("wait 1") + Play.Show();
		// Arrange was asked for an empty run, so this swap makes no run. Both tiles slide back to
		// their own cells and no pop-up appears.
		Assert.Same(before[5, 0], Play.Board()[5, 0]);
		Assert.Same(before[6, 0], Play.Board()[6, 0]);
		Assert.Empty(Play.PopUps(output));
	}

	[Fact]
	public void CrushTapTakesATileAwayAndDropsANewOne()
	{
		Play.Load("Crush");
		Play.Settle();
		TileScript[,] board = Play.Board();
		// Cells are scanned column first within each row: index i is column i % 8 and row i / 8,
		// so 10 is (2, 1).
		int at = Enumerable.Range(0, 64).First(i => board[i % 8, i / 8].MyBackground == 0);
		TileScript tapped = board[at % 8, at / 8];

		string output = Play.Run("click " + Play.At((at % 8, at / 8)), "wait 1.5");
		Assert.Contains(Play.Sound(0), output);
		// The Object == operator counts a destroyed tile as null, so this checks that the tapped
		// tile was destroyed.
		Assert.True(tapped == null);
		Assert.NotNull(Play.Board()[at % 8, at / 8]);
		Assert.Equal(64, Play.Show().Split('\n').Count(l => l.StartsWith("Tile Kana")));
	}

	[Fact]
	public void ScoresShowTheRoundAndLeave()
	{
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		PlayerPrefs.SetInt("LastScore", 1234);
		PlayerPrefs.SetFloat("LastTime", 75.25f);
		PlayerPrefs.SetInt("Rounds", 3);
		Play.Load("Scores");
		string screen = Play.Run("wait 4") + Play.Show();

		Assert.Contains("Last Score (-4, 5.3): 1234", screen);
		// 75.25 seconds is shown as minutes and seconds with two decimals: 1:15.25.
		Assert.Contains("Last Time (0, 5.3): 1:15.25", screen);
		Assert.Contains("Rounds (4, 5.3): 3", screen);
		for(int i = 0; i < 5; i++)
		{
			int kana = GlobalJapanese.CurrentKanaList[i];
			// The round's five kana are laid out 2 units apart starting at x = -4, each with its
			// kana above its romaji.
			Assert.Contains("KanaText (" + (-4 + i * 2) + ", 1.7): " + GlobalJapanese.KanaList[kana], screen);
			Assert.Contains("RomajiText (" + (-4 + i * 2) + ", 1.1): " + GlobalJapanese.RomajiList[kana], screen);
		}
		Assert.Contains("English (-3, -1): " + GlobalJapanese.GetEnglish(0), screen);
		Assert.Contains("Kana (3, -1.7): " + GlobalJapanese.GetKana(1), screen);

		// Clicking the first kana, at (-4, 1.5), plays that kana's sound.
		Assert.Contains("sound " + GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[0]], Play.Run("click -4 1.5", "wait 0.1"));
		Assert.Contains("scene Match-3", Play.Run("click -4 -5", "wait 1"));
		Play.Load("Scores");
		Assert.Contains("scene Title", Play.Run("wait 1", "click 0 -5", "wait 1"));
	}

	[Fact]
	public void CreditsRollAndGoBack()
	{
		Play.Load("Credits");
		Assert.Contains("Credit Group (0, 1): Developer", Play.Run("wait 1.1") + Play.Show());
		Assert.Contains("Credit Person (0, 0): Alex Rivers", Play.Run("wait 2") + Play.Show());
		Assert.Contains("scene Title", Play.Run("click 0 -6", "wait 1"));
	}

	[Fact]
	public void FeedbackYesOpensThePageAndNoRefuses()
	{
		Play.Load("Feedback");
		// Yes at (-2, -1) prints the link, saves 1 and goes on to Match-3. No at (2, -1) saves -1
		// and goes to Match-3 as well.
		string output = Play.Run("wait 1", "click -2 -1", "wait 1");
		Assert.Matches("open http.*feedback.*&v=1.0", output);
		Assert.Contains("scene Match-3", output);
		Assert.Equal(1, PlayerPrefs.GetInt("FeedbackGiven"));

		Play.Load("Feedback");
		Assert.Contains("scene Match-3", Play.Run("wait 1", "click 2 -1", "wait 1"));
		Assert.Equal(-1, PlayerPrefs.GetInt("FeedbackGiven"));
	}
}
