/*
 * Holds one vocabulary entry, built from a row of split text fields, and tracks how many of its
 * kana the player has matched so far. The offset field indexes KanaChunks, GoToNext advances it by
 * one, and Reset sets it back to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WordData
{
	public enum WordGroup { Base, Rokurokubi, Ninja}
	public int offset;
	public string Romaji;
	public string English;
	public string Kana;
	public List<int> KanaChunks;
	public string Kanji;
	public WordGroup MyWordGroup;
	public bool Hiragana;

	public int TargetKanaID
	{
		// This is only valid while offset is below KanaChunks.Count, so check AllMatched before
		// reading it.
		get { return KanaChunks[offset]; }
	}

	public bool AllMatched
	{
		get { return offset == KanaChunks.Count; }
	}

	public WordData()
	{

	}

	/// <summary>
	/// Field order: 0 romaji, 1 kana, 2 kanji, 3 the kana looked up one character at a time as IDs,
	/// 4 English, 5 group name, 6 "1" for hiragana. An unmatched group name leaves Base, the enum's
	/// default.
	/// </summary>
	public WordData( string[] wordChunks)
	{
		Romaji = wordChunks[0];
		English = wordChunks[4];
		Kana = wordChunks[1];
		Kanji = wordChunks[2];
		KanaChunks = new List< int > ();
		for (int i = 0; i<wordChunks[3].Length; i++)
		{
			string substring = wordChunks[3].Substring(i, 1);
			int kanaId = GlobalJapanese.kanaDict[substring];
			KanaChunks.Add(kanaId);
		}
		if (wordChunks [6].Equals ("1")) {
			Hiragana = true;
		} else {
			Hiragana = false;
		}

		switch (wordChunks[5])
		{
			case "Base":
				MyWordGroup = WordGroup.Base;
				break;
			case "Ninja":
				MyWordGroup = WordGroup.Ninja;
				break;
			case "Rokurokubi":
				MyWordGroup = WordGroup.Rokurokubi;
				break;
		}
	}

	public void GoToNext()
	{
		offset++;
	}

	public void Reset()
	{
		offset = 0;
	}
}
