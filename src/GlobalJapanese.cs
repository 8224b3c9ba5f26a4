using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kana, the word list, and the words and kana of the current round.
/// </summary>
public static class GlobalJapanese
{
	public static string Version = "1.0";

	// Each katakana sits 0x60 above its hiragana, so one string and one romaji list give both.
	const string hiragana = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをん" +
		"がぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽぁぃぅぇぉゃゅょっ";
	static readonly string[] romaji = {
		"a", "i", "u", "e", "o", "ka", "ki", "ku", "ke", "ko", "sa", "shi", "su", "se", "so",
		"ta", "chi", "tsu", "te", "to", "na", "ni", "nu", "ne", "no", "ha", "hi", "fu", "he", "ho",
		"ma", "mi", "mu", "me", "mo", "ya", "yu", "yo", "ra", "ri", "ru", "re", "ro", "wa", "wo", "n",
		"ga", "gi", "gu", "ge", "go", "za", "ji", "zu", "ze", "zo", "da", "ji", "zu", "de", "do",
		"ba", "bi", "bu", "be", "bo", "pa", "pi", "pu", "pe", "po",
		"xa", "xi", "xu", "xe", "xo", "xya", "xyu", "xyo", "xtsu"};

	public static string[] KanaList;
	public static string[] RomajiList;
	public static string[] KanaKeyList;		// sound clip names
	public static Dictionary<string, int> kanaDict = new Dictionary<string, int>();

	public static List<int> CurrentKanaList = new List<int>();		// the kana of the five tile backgrounds

	private static List<WordData> allWords = new List<WordData>();
	private static List<WordData> currWords = new List<WordData>();
	private static int nextWord;

	static GlobalJapanese()
	{
		KanaList = new string[hiragana.Length * 2];
		RomajiList = new string[KanaList.Length];
		for(int i = 0; i < hiragana.Length; i++)
		{
			KanaList[i] = hiragana.Substring(i, 1);
			KanaList[i + hiragana.Length] = ((char)(hiragana[i] + 0x60)).ToString();
			RomajiList[i] = romaji[i];
			RomajiList[i + hiragana.Length] = romaji[i];
		}

		// Clips are named by romaji, so a hiragana and its katakana share one.
		KanaKeyList = RomajiList;

		for(int i = 0; i < KanaList.Length; i++)
		{
			kanaDict.Add(KanaList[i], i);
		}
	}

	public static int AllWordListLength
	{
		get{return allWords.Count;}
	}

	/// <summary>
	/// Reads Resources/Words: one word a line, in the tab-separated columns WordData reads.
	/// </summary>
	public static void BuildListOfWords()
	{
		allWords.Clear();
		string[] lines = Resources.Load<TextAsset>("Words").text.Split('\n');
		for(int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if(line.Length > 0)
			{
				allWords.Add(new WordData(line.Split('\t')));
			}
		}
	}

	/// <summary>
	/// Walks all words in random order, keeping each whose kana, with those already kept, number at
	/// most five; the kana list is then topped up to five.
	/// </summary>
	public static void ResetCurrWords()
	{
		currWords.Clear();
		CurrentKanaList = new List<int>();
		nextWord = 0;

		List<WordData> order = new List<WordData>(allWords);
		while(order.Count > 0)
		{
			WordData word = order[Random.Range(0, order.Count)];
			order.Remove(word);

			List<int> together = new List<int>(CurrentKanaList);
			for(int i = 0; i < word.KanaChunks.Count; i++)
			{
				if(!together.Contains(word.KanaChunks[i]))
				{
					together.Add(word.KanaChunks[i]);
				}
			}

			if(together.Count <= 5)
			{
				CurrentKanaList = together;
				currWords.Add(word);
			}
		}

		FillKanaList();
	}

	/// <summary>
	/// Crush mode: five different kana at random.
	/// </summary>
	public static void BuildListOfKana()
	{
		CurrentKanaList = new List<int>();
		FillKanaList();
	}

	private static void FillKanaList()
	{
		while(CurrentKanaList.Count < 5)
		{
			int kanaID = Random.Range(0, KanaList.Length);
			if(!CurrentKanaList.Contains(kanaID))
			{
				CurrentKanaList.Add(kanaID);
			}
		}
	}

	/// <summary>
	/// The next kept word from its start, wrapping round.
	/// </summary>
	public static WordData GetNextWord()
	{
		WordData word = currWords[nextWord];
		nextWord = (nextWord + 1) % currWords.Count;
		word.Reset();
		return word;
	}

	public static string GetEnglish(int i)
	{
		return currWords[i].English;
	}

	public static string GetRomaji(int i)
	{
		return currWords[i].Romaji;
	}

	public static string GetKana(int i)
	{
		return currWords[i].Kana;
	}

	public static string GetGlobalEnglish(int i)
	{
		return allWords[i].English;
	}

	public static string GetGlobalRomaji(int i)
	{
		return allWords[i].Romaji;
	}

	public static string GetGlobalKana(int i)
	{
		return allWords[i].Kana;
	}
}
