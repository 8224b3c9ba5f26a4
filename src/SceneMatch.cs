using UnityEngine;
using System.Collections.Generic;

public class SceneMatch : MonoBehaviour 
{
	public GameObject ScoreTextMesh;
	public GameObject ScoreIncreaseText;
	public GameObject MultiplierText;
	public GameMode MyGameMode;

	public float ScoreMultSeconds;		// how long before incrementing the multiplier
	public float TimePerKana;
	public GameObject AddedTimeText;
	public GameObject Timer;			// for changing the time when a match is made
	public GameObject wordDisplayer;
	public GameObject GameGrid;
	public GameObject kanaSound;
	public GameObject drip;
	public GameObject splash2;
	public GameObject splash3;
	public GameObject splash4;
	public GameObject splash5;
	public float SecondsBeforeHint;
	public float Seconds;
	public GameObject[] EnterLeavers;


	private decimal baseMultiplier = 1;		// what multiplier the match should start with, usually 1. use this for testing
	private int myScore;					// my score
	private float currScore;				// the current score, for counting up to the actual score
	private float totalTime;				// used only to send to the next scene and store as a stat
	private float scoreMultTimer;			// used to see how long it's been since the multiplier incremented
	private bool scoreMultInitialTimeFinished;	// the first time to change the multiplier can be different than the rest
	private float dripTimer;
	private float dripTargetTime = 0.30f;

	private KanaSounds myKanaSounds;
	private bool sceneEnding;
	private ProgressBar timerCode;
	private Grid gameGridCode;
	private bool everythingMovedIn = false;		// becomes true after everything finished moving in
	private bool timeHasStarted = false;

	// Use this for initialization
	void Start () 
	{
		timerCode = Timer.GetComponent<ProgressBar>();		// grab this once

		// prep the score multiplier
		scoreMultTimer = 0.0f;
		scoreMultInitialTimeFinished = false;

		totalTime = Seconds;

		// reset the score
		currScore = 0;
		ScoreTextMesh.GetComponent<TextMesh>().text = "0";
		
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		
		baseMultiplier = 1;		// just in case it isn't 1
		timerCode.SetTargetTime(Seconds);
		myScore = 0;

		gameGridCode = GameGrid.GetComponent<Grid>();

		// if this is letter mode, set the game grid's background tiles
		if(MyGameMode == GameMode.Crush)
		{
			gameGridCode.SetGridMode(Grid.GridMode.Crushing);
			GlobalJapanese.BuildListOfKana();	// figure out which kanas we are using this session
		}

		// instantiate the sound thing
		myKanaSounds = Instantiate(kanaSound).GetComponent<KanaSounds>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Nothing else in Update runs, not even the score display, until every EnterAndLeave
		// object has finished entering.
		if(!everythingMovedIn)
		{
			// this bool will only become true after everything has moved in, so do nothing until that happens
			bool everythingIsIn = true;

			// search through the enterers list to see if they are all finished
			for(int i = 0; i < EnterLeavers.Length; i++)
			{
				if(!EnterLeavers[i].GetComponent<EnterAndLeave>().DoneEntering)
				{
					everythingIsIn = false;
					break;
				}
			}

			if(everythingIsIn)
			{
				if(MyGameMode == GameMode.Word)
					wordDisplayer.GetComponent<WordDisplayer>().Activate();

				gameGridCode.Activate();
				everythingMovedIn = true;
			}
			else
				return;
		}

		// time's out
		if(sceneEnding)
		{
			return;
		}

		// Waits for the grid to settle so the last falling matches still score before the scene
		// ends.
		if(timerCode.OutOfTime && gameGridCode.AllIsStill)
		{
			MakeEverythingLeave();
		}

		// count up or down slowly by diff
		float diff = myScore-currScore;
		float lerpTo = 3f;
		// Eases the displayed score toward the real one. Once within one point it snaps, since the
		// lerp alone never quite reaches it.
		if(diff != 0)
		{
			currScore = Mathf.Lerp(currScore, myScore, Time.deltaTime*lerpTo);

			// speed up towards the end
			if(Mathf.Abs(myScore-currScore) <= 1)
			{
				currScore = myScore;
			}
			
			ScoreTextMesh.GetComponent<TextMesh>().text = ((int)currScore).ToString();
		}
		
		if(timeHasStarted)
		{
			scoreMultTimer += Time.deltaTime;		// increment timer
			
			if(timerCode.OutOfTime)
			{
				gameGridCode.PlayerCanControl = false;
			}
			else
			{
				gameGridCode.PlayerCanControl = true;
			}
			
		}
		else if(gameGridCode.FirstTilesHaveLanded)	// once time has started, never come in here again
		{
			timeHasStarted = true;
			timerCode.Reset();
			timerCode.Unpause();
		}
		
		// The multiplier keeps growing until time is out and the grid is still.
		if(!timerCode.OutOfTime || !gameGridCode.AllIsStill)
		{
			if(!scoreMultInitialTimeFinished)
			{
				// The first step waits a full round length (Seconds), later ones ScoreMultSeconds;
				// with Seconds at 60 the first rise comes after 60 seconds.
				if(scoreMultTimer >= Seconds)
				{
					scoreMultTimer -= Seconds;
					scoreMultInitialTimeFinished = true;
					
					IncreaseScoreMultiplier();
				}	
			}
			else
			{
				if(scoreMultTimer >= ScoreMultSeconds)
				{
					scoreMultTimer -= ScoreMultSeconds;		// subtract because we want to preserve extra time
					IncreaseScoreMultiplier();
				}
			}
		}
		
		// if the grid says all tiles are removed, add time and score
		if(gameGridCode.NoMatchesLeft)
		{
			AddTime(TimeBoostReason.RemovedAllTiles, 0);
			AddToScore(ScoreBoostReason.RemovedAllTiles);
			// Cleared so the bonus is granted once per clear.
			gameGridCode.NoMatchesLeft = false;
		}
		else if(gameGridCode.Matches.Count > 0)
		{
			switch(MyGameMode)
			{
				case GameMode.Normal:
					ScoreAndSound_Normal();
				break;
				case GameMode.Word:
					ScoreAndSound_Word();
				break;
				case GameMode.Crush:
					ScoreAndSound_Crush();
				break;
			}
		}
		
		if(timeHasStarted)
		{
			// count down till water drips
			if(!timerCode.OutOfTime && timerCode.TimeLeft > 1)
			{
				dripTimer += Time.deltaTime;
				if(dripTimer >= dripTargetTime)
				{
					Instantiate(drip);
					dripTimer -= dripTargetTime;
				}
			}
		}
	}

	void ScoreAndSound_Crush()
	{
		int currBackID = CheckKanaMatching(); 	// see if the right kana have been matched
		if(currBackID != -1)
		{
			GetComponent<AudioSource>().PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[currBackID]]));
		}
		// Clearing here means each match is handled in only one frame.
		gameGridCode.Matches.Clear();
	}

	void ScoreAndSound_Word()
	{
		int currBackID = CheckWordMatching(); 	// see if the right kana have been matched
		if(currBackID != -1)
		{
			GetComponent<AudioSource>().PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[currBackID]]));
		}
		gameGridCode.Matches.Clear();
	}

	void ScoreAndSound_Normal()
	{
		// Sound follows the largest match of the frame; ties keep the earlier one.
		int maxMatchNum = -1;
		int maxMatchNumCount = 0;

		for(int i = 0; i < gameGridCode.Matches.Count; i++)
		{
			Match m = gameGridCode.Matches[i];
			decimal thisMultiplier = baseMultiplier;

			// multiply multiplier by crush boosts
			for(int j = 0; j < m.TileTypes.Count; j++)
			{
				if(m.TileTypes[j] == TileScript.TileType.MatchedFour)
				{
					// Each four-match tile doubles and each five-match tile triples, so one of
					// each gives 6 times the base.
					thisMultiplier *= 2;
				}
				else if(m.TileTypes[j] == TileScript.TileType.MatchedFive)
				{
					thisMultiplier *= 3;
				}
			}
			
			// add score
			AddToScore(ScoreBoostReason.Matched, m.Count, thisMultiplier);

			// see if the current individual match is the bigger than the biggest
			if(m.Count > maxMatchNumCount)
			{
				maxMatchNum = m.BackgroundID;
				maxMatchNumCount = m.Count;
			}
		}

		if(maxMatchNum != -1)
			GetComponent<AudioSource>().PlayOneShot(myKanaSounds.GetSound(GlobalJapanese.KanaKeyList[GlobalJapanese.CurrentKanaList[maxMatchNum]]));

		gameGridCode.Matches.Clear();
	}

	// returns -1 for no match
	private int CheckKanaMatching()
	{
		int matchedBackID = -1;
		
		decimal thisMultiplier=0;

		// for all matches, score for tiles
		for(int i = 0; i < gameGridCode.Matches.Count; i++)
		{
			Match m = gameGridCode.Matches[i];
			int currBackID = m.BackgroundID;
			thisMultiplier = baseMultiplier;

			// multiply multiplier by crush boosts
			for(int j = 0; j < m.TileTypes.Count; j++)
			{
				if(m.TileTypes[j] == TileScript.TileType.MatchedFour)
				{
					thisMultiplier *= 2;
				}
				else if(m.TileTypes[j] == TileScript.TileType.MatchedFive)
				{
					thisMultiplier *= 3;
				}
			}

			// Only matches on background 0 score; the rest subtract the same amount. Returns 0 if
			// any match was on it, else -1.
			if(currBackID == 0)
			{
				matchedBackID = currBackID;
			}
			else
			{
				thisMultiplier *=  -1;
			}
			AddToScore(ScoreBoostReason.Matched, m.Count, thisMultiplier);
		}

		return matchedBackID;
	}

	private int CheckWordMatching()
	{
		int matchedBackID = -1;
		
		bool foundANewWord = false;

		WordDisplayer wd = wordDisplayer.GetComponent<WordDisplayer>();

		decimal thisMultiplier=0;
		
		// see how many matches will complete the current target word
		List<int> yesMatches = new List<int>();
		// find out how many tiles match the current and next kana ID
		do
		{
			foundANewWord = false;
			for(int i = 0; i < gameGridCode.Matches.Count; i++)
			{
				int currBackID = gameGridCode.Matches[i].BackgroundID;
				
				if(!yesMatches.Contains(i))
				{
					if(GlobalJapanese.CurrentKanaList[currBackID] == wd.TargetKanaID)
					{
						yesMatches.Add(i);
						foundANewWord = true;
						matchedBackID = currBackID;			// last matched background ID

						// go to the next kana, combine the long vowels etc
						wd.GoToNextKana();

						// Restart the scan because the target kana just changed.
						break;
					}
				}
			}
		}while(foundANewWord && !wd.AllMatched);

		// for all matches, score for tiles
		for(int i = 0; i < yesMatches.Count; i++)
		{
			int currMatch = yesMatches[i];
			Match m = gameGridCode.Matches[currMatch];
			thisMultiplier = baseMultiplier;

			// multiply multiplier by crush boosts
			for(int j = 0; j < m.TileTypes.Count; j++)
			{
				if(m.TileTypes[j] == TileScript.TileType.MatchedFour)
				{
					thisMultiplier *= 2;
				}
				else if(m.TileTypes[j] == TileScript.TileType.MatchedFive)
				{
					thisMultiplier *= 3;
				}
			}
			
			// add score
			AddToScore(ScoreBoostReason.Matched, m.Count, thisMultiplier);
		}

		// if matched whole thing
		if(wd.AllMatched)
		{
			// add time
			AddTime(TimeBoostReason.CreatedWord,wd.KanaCount);
			
			// kill the word displayer and all the kana
			wd.Die();
			
			// Only words of 2 to 5 kana get a splash.
			switch(wd.KanaCount)
			{
			case 2:
				Instantiate(splash2);
				break;
					
			case 3:
				Instantiate(splash3);
				break;
					
			case 4:
				Instantiate(splash4);
				break;
					
			case 5:
				Instantiate(splash5);
				break;
			}
		}

		return matchedBackID;
	}

	void ChangeSceneToScore()
	{
		// Starts at 1 when no count is stored.
		int rounds = 1;
		if(PlayerPrefs.HasKey("Rounds"))
		{
			rounds = PlayerPrefs.GetInt("Rounds") + 1;
		}

		PlayerPrefs.SetInt("Rounds", rounds);
		PlayerPrefs.SetInt("LastScore", myScore);
		PlayerPrefs.SetFloat("LastTime", totalTime);
		PlayerPrefs.SetInt("Played",1);
		// Flushes the stats to disk before the scene is replaced.
		PlayerPrefs.Save();
		
		Application.LoadLevel("Scores");
		
	}

	void MakeEverythingLeave()
	{
		// Set first so Update returns early from this frame on.
		sceneEnding = true;

		// make everythin leave
		for(int i = 0; i < EnterLeavers.Length; i++)
		{
			EnterLeavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		wordDisplayer.GetComponent<WordDisplayer>().Kill();
		gameGridCode.Kill();
		// One second lets the leave animations play.
		Invoke("ChangeSceneToScore",1.0f);
	}

	void IncreaseScoreMultiplier()
	{
		// decimal with scale 1 is 0.1, so the multiplier goes 1.0, 1.1, 1.2 exactly.
		baseMultiplier += new decimal(1,0,0,false,1);
		MultiplierText.GetComponent<TextMesh>().text = baseMultiplier + " x";
		MultiplierText.GetComponent<Animation>().Play("bulge");
	}

	void AddTime(TimeBoostReason reason, int amount)
	{
		float bonusTime = 0;
		
		switch(reason)
		{
			// hard coded boosts:
			case TimeBoostReason.RemovedAllTiles:
				bonusTime = 5f;
			break;

			case TimeBoostReason.CreatedWord:
				bonusTime = amount*this.TimePerKana;
			break;
		}
		
		// totalTime is the starting seconds plus every bonus.
		totalTime += bonusTime;
		timerCode.AddTime(bonusTime);
		
		Instantiate(AddedTimeText).GetComponent<RiseFadeDie>().SetText("+" + bonusTime + " Sec");
	}

	/// <summary>
	/// Crush mode also returns false.
	/// </summary>
	public bool HasTargetKana()
	{
		switch(MyGameMode)
		{
			case GameMode.Normal:
				return false;
			
			case GameMode.Word:
				return true;
		}
		
		return false;
	}

	public enum GameMode
	{
		Normal,
		Word,
		Crush
	}

	private enum ScoreBoostReason
	{
		Matched,
		RemovedAllTiles
	}

	private enum TimeBoostReason
	{
		RemovedAllTiles,
		CreatedWord,
	}

	/// <summary>
	/// Returns the grid background showing the word's current target kana, or -1 outside Word mode
	/// or when that kana is not in use.
	/// </summary>
	public int GetBackgroundFromTargetKana()
	{
		int searchID;
		
		switch(MyGameMode)
		{
			case GameMode.Normal:
				return -1;

			case GameMode.Word:
				searchID = wordDisplayer.GetComponent<WordDisplayer>().TargetKanaID;

				for(int i = 0; i < GlobalJapanese.CurrentKanaList.Count; i++)
				{
					if(GlobalJapanese.CurrentKanaList[i] == searchID)
					{
						return i;
					}
				}
				break;
		}

		return -1;
	}

	void AddToScore(ScoreBoostReason reason)
	{
		// Non-match bonuses use the current multiplier and ignore the tile count.
		AddToScore(reason, 0, baseMultiplier);
	}

	void AddToScore(ScoreBoostReason reason, int tiles, decimal multiplier)
	{
		decimal amountToAdd = 0;
		
		switch(reason)
		{
			// hard coded boosts:
			// if score was actually added from matches, amount added is based on amount of matched tiles
			case ScoreBoostReason.Matched:
				// Only runs of 3 to 6 tiles score; any other count adds 0.
				switch(tiles)
				{
					case 3:
						amountToAdd = 100;
					break;

					case 4:
						amountToAdd = 250;
					break;

					case 5:
						amountToAdd = 500;			// lap of power can be 5
					break;

					case 6:
						amountToAdd += 1000;		// lap of power with 3 rows
					break;
				}
				break;
			
			case ScoreBoostReason.RemovedAllTiles:
				amountToAdd = 500;
				break;
		}
		
		
		// E.g. 250 at a 1.1 multiplier adds 275; a negative multiplier from Crush mode lowers the
		// score.
		myScore += (int)(amountToAdd*multiplier);
		
		// add the score increased in a little thing
		Instantiate(ScoreIncreaseText).GetComponent<TextMesh>().text = ((int)(amountToAdd*multiplier)).ToString();
	}
}
