/*
 * Checks how GlobalJapanese reads its word list and picks a round's words. The list must give one
 * word per non-empty line of Resources/Words.txt. Each seeded round must keep two or more words
 * built only from five distinct kana. GetNextWord must cycle back to a word that was moved on,
 * with its offset at 0 again. Every test calls BuildListOfWords first, and each one that asks for
 * the round's words calls ResetCurrWords before doing so.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class GlobalJapaneseTests
{
	/// <summary>
	/// The round's words, from GetNextWord until it comes round again.
	/// </summary>
	static List<WordData> KeptWords()
	{
		List<WordData> kept = new List<WordData> { GlobalJapanese.GetNextWord() };
		// Collects words until the first one comes back, so the list holds exactly one cycle of
		// the round.
		for(WordData next = GlobalJapanese.GetNextWord(); next != kept[0]; next = GlobalJapanese.GetNextWord())
		{
			kept.Add(next);
		}
		return kept;
	}

	[Fact]
	public void EveryLineOfTheWordListMakesAWord()
	{
		GlobalJapanese.BuildListOfWords();
		// Blank lines are dropped before counting. The last line's fifth tab-separated field must
		// match the English that GetGlobalEnglish gives for the last index.
		string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Words.txt")).Where(l => l != "").ToArray();
		Assert.Equal(lines.Length, GlobalJapanese.AllWordListLength);
		Assert.Equal(lines[^1].Split('\t')[4], GlobalJapanese.GetGlobalEnglish(lines.Length - 1));
	}

	[Fact]
	public void EachRoundKeepsTwoOrMoreWordsWithinFiveKana()
	{
		GlobalJapanese.BuildListOfWords();
		for(int seed = 0; seed < 200; seed++)
		{
			// Seeding before ResetCurrWords makes each of the 200 draws repeatable from run to
			// run.
			UnityEngine.Random.InitState(seed);
			GlobalJapanese.ResetCurrWords();
			List<WordData> kept = KeptWords();

			Assert.True(kept.Count >= 2);
			Assert.Equal(5, GlobalJapanese.CurrentKanaList.Distinct().Count());
			Assert.Equal(5, GlobalJapanese.CurrentKanaList.Count);
			// Except leaves any chunk of the word that is not among the round's five kana, and
			// there must be none.
			Assert.All(kept, word => Assert.Empty(word.KanaChunks.Except(GlobalJapanese.CurrentKanaList)));
		}
	}

	[Fact]
	public void NextWordComesRoundFromItsStart()
	{
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		WordData first = GlobalJapanese.GetNextWord();
		first.GoToNext();
		WordData next = GlobalJapanese.GetNextWord();
		for(int i = 0; i < 100 && next != first; i++)
		{
			next = GlobalJapanese.GetNextWord();
		}
		Assert.Same(first, next);
		// Coming round again puts the word that was advanced back at offset 0.
		Assert.Equal(0, first.offset);
	}
}
