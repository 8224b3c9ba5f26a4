/*
 * Shows the current word as a row of kana tiles, with English and romaji text and an indicator
 * that marks the kana to type next. Activate loads the first word. GoToNextKana advances through
 * it. Die plays the tiles' death animation, and Update loads the next word once every tile reports
 * Dead. Kill does the same but stops that reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class WordDisplayer : MonoBehaviour {

    public GameObject BaseTile;
    public float BaseX;
    public float BaseY;
    public float Distance;
    Transform Indicator;
    /// <summary>
    /// This placeholder has no KanaChunks until GetNextWord replaces it with a word from
    /// GlobalJapanese.
    /// </summary>
    WordData currentWord = new WordData();
    List<GameObject> wordDisplayerChunks;
    TextFading textFade;
    TextFading textFadeRomaji;
    TextMesh romaji;
    TextMesh english;

    public enum ChunkState { Future, Curr, Done};

    bool dying;

    bool killed;

    public int TargetKanaID
    {
        get
        {
            // While dying, -1 is returned so that no kana input matches the word that is fading
            // out.
            if(dying)
            {
                return -1;
            }
            return currentWord.TargetKanaID;
        }
    }

    public int KanaCount
    {
        get { return currentWord.KanaChunks.Count; }
    }

    public bool AllMatched
    {
        get { if(dying)
            {
                return false;
            }
            return currentWord.AllMatched;
        }
    }
    public string Kana
    {
        get { return currentWord.Kana; }
    }

    void Awake()
    {
        Indicator = transform.Find("Yellow Burst");
        // Moving the indicator to (1000, 1000) parks it away from the tiles, which is how it is
        // hidden here and in Die and GoToNextKana.
        Indicator.position = new Vector2(1000, 1000);
    }

	// Use this for initialization
	void Start () {
        wordDisplayerChunks = new List< GameObject >();
        Transform romajiTransform = transform.Find("Romaji");
		romaji = romajiTransform.GetComponent<TextMesh> ();
        english = GetComponent<TextMesh>();
        textFade = GetComponent<TextFading>();
        textFadeRomaji = romajiTransform.GetComponent<TextFading>();
	}

    /// <summary>
    /// Activate relies on Start having created the tile list and found the text and fade
    /// components, so it must run after Start.
    /// </summary>
    public void Activate()
    {
        GetNextWord();
        textFade.FadeIn();
        textFadeRomaji.FadeIn();
    }
	
	// Update is called once per frame
	void Update () {
        // The killed flag keeps the word on screen after its tiles die, with no new word fetched.
        if(dying && !killed)
        {
            bool done = true;
            for(int i = 0; i<wordDisplayerChunks.Count; i++)
            {
                // If there are no tiles, done stays true and the next word loads at once.
                done &= wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().Dead;
            }
            if(done)
            {
                GetNextWord();
                dying = false;
            }
        }
	}

    public void Kill()
    {
        killed = true;
        Die();
    }

    public void Die()
    {
        dying = true;
        for (int i = 0; i < wordDisplayerChunks.Count; i++)
        {
            wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().Die();
        }
        textFade.FadeOut();
        textFadeRomaji.FadeOut();
        Indicator.position = new Vector2(1000, 1000);
    }

    /// <summary>
    /// Destroys the old tiles, then builds one tile per kana. Tile i is placed at x = BaseX + i *
    /// Distance. For example, BaseX 0 and Distance 1.5 put the third tile at 3.0.
    /// </summary>
    public void GetNextWord()
    {
        for (int i = 0; i<wordDisplayerChunks.Count; i++)
        {
            Destroy(wordDisplayerChunks[i]);
        }
        wordDisplayerChunks.Clear();
        currentWord = GlobalJapanese.GetNextWord();
        textFade.FadeIn();
        textFadeRomaji.FadeIn();
        english.text = currentWord.English;
        romaji.text = currentWord.Romaji;
        for (int i = 0; i < KanaCount; i++)
        {
            wordDisplayerChunks.Add(Instantiate(BaseTile));
            WordDisplayerChunk tile = wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>();
            tile.SetPosition(BaseX + i * Distance, BaseY);
            if(i == 0)
            {
                tile.SetBackground(ChunkState.Curr);
            }
            else
            {
                tile.SetBackground(ChunkState.Future);
            }
            // IsSmall reads the character at the same index in Kana, so this assumes Kana holds
            // one character per entry in KanaChunks.
            tile.SetKana(currentWord.KanaChunks[i], IsSmall(currentWord.Kana, i));
            
        }

        Indicator.position = new Vector2(BaseX + currentWord.offset * Distance, BaseY);
    }

    bool IsSmall(string kana, int offset)
    {

        string small = kana.Substring(offset, 1);
        switch (small)
        {
            case "ゃ":
            case "ゅ":
            case "ょ":
            case "ャ":
            case "ュ":
            case "ョ":
            case "っ":
            case "ッ":
            case "ァ":
            case "ィ":
            case "ゥ":
            case "ェ":
            case "ォ":
                return true;
            default:
                return false;
        }
    }

    public void GoToNextKana()
    {
        currentWord.GoToNext();

        // Tiles before the new offset become Done and the tile at the offset becomes Curr. Later
        // tiles stay Future.
        for(int i = 0; i<KanaCount; i++)
        {
            if(i < currentWord.offset)
            {
                wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().SetBackground(ChunkState.Done);
            }
            else if(i == currentWord.offset)
            {
                wordDisplayerChunks[i].GetComponent<WordDisplayerChunk>().SetBackground(ChunkState.Curr);
            }
        }

        Indicator.position = new Vector2(BaseX + currentWord.offset * Distance, BaseY);
        // When offset equals KanaCount, every kana is matched, so the indicator, which is now past
        // the last tile, is hidden.
        if (KanaCount == currentWord.offset)
        {
            Indicator.position = new Vector2(1000, 1000);
        }
    }
}
