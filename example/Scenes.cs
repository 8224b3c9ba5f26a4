// The host's part of the game: builds each scene in code, as its scene file would, with blank art.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each builder is called by Engine.Load after the old scene's objects are destroyed. Every
/// GameObject constructed here joins the engine's list at once. Once the builder returns, Load
/// sends Awake to those still in the scene, so prefabs made here are not awoken.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// These names are the keys that Application.LoadLevel and scene buttons use. Load indexes
		// the table directly, so a Target such as "Match-3" or "Feedback" with no entry here
		// throws KeyNotFoundException.
		Engine.RegisterScene("Title", Title);
		Engine.RegisterScene("Tutorial", Tutorial);
		// Three names share the Match builder, and each lambda captures its own GameMode, so
		// "Match-3" builds the Word mode.
		Engine.RegisterScene("Match-3", () => Match(SceneMatch.GameMode.Word));
		Engine.RegisterScene("Normal", () => Match(SceneMatch.GameMode.Normal));
		Engine.RegisterScene("Crush", () => Match(SceneMatch.GameMode.Crush));
		Engine.RegisterScene("Scores", Scores);
		Engine.RegisterScene("Credits", Credits);
		Engine.RegisterScene("Feedback", Feedback);
	}

	static void Title()
	{
		SceneTitle title = Make("Title", 0, 0).AddComponent<SceneTitle>();
		// Heading starts 20 units above its place, outside the view height of 8, so Show lists it
		// only once EnterAndLeave has slid it down to y 5.
		GameObject heading = Enters(Text("Heading", 0, 5, "Match the kana"), 0, 20);
		title.Version = Text("Version", 0, -7.5f, "Version ");
		title.Subtitle = Prefab(Enters(Text("Subtitle", 0, 4, "Learn hiragana and katakana"), 20, 0));
		GameObject music = Make("Music", 0, 0);
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicSingleton>();

		title.PlayButton = Button("Play", 0, 2, ButtonControl.TargetType.Scene, "Match-3");
		// The Play button loads Match-3 unless its UseSecondary flag is set, in which case
		// MyTarget gives Tutorial instead.
		title.PlayButton.GetComponent<ButtonControl>().SecondaryTarget = "Tutorial";
		// Buttons sit 1.25 apart from y 2 down to -4.25, and their boxes are 1 unit tall, so the
		// hit areas leave a 0.25 gap and one press reaches at most one button.
		title.Buttons = new[] {
			title.PlayButton,
			Button("Normal", 0, 0.75f, ButtonControl.TargetType.Scene, "Normal"),
			Button("Crush", 0, -0.5f, ButtonControl.TargetType.Scene, "Crush"),
			Button("Credits", 0, -1.75f, ButtonControl.TargetType.Scene, "Credits"),
			Button("Feedback", 0, -3, ButtonControl.TargetType.Function, "GiveFeedback"),
			Button("Exit", 0, -4.25f, ButtonControl.TargetType.Function, "Exit")};
		// Append builds a new sequence, so Buttons keeps only the six buttons while Leavers adds
		// the heading; the subtitle is in neither.
		title.Leavers = title.Buttons.Append(heading).ToArray();
	}

	static void Tutorial()
	{
		SceneTutorial tutorial = Make("Tutorial", 0, 0).AddComponent<SceneTutorial>();
		tutorial.text11 = Enters(Text("text11", 0, 3, "Swap two tiles next to each other"), 20, 0);
		tutorial.text12 = Enters(Text("text12", 0, 2, "to line up three or more"), 20, 0);
		tutorial.text13 = Enters(Text("text13", 0, 1, "of the same kana."), 20, 0);
		tutorial.button1 = Button("Next", 0, -2, ButtonControl.TargetType.Function, "Step2");

		tutorial.GridBack = Prefab(Enters(Make("GridBack", 0, 0), 0, -20));
		tutorial.GridBack.AddComponent<SpriteRenderer>().sprite = Blank();
		tutorial.GridTimer = Prefab(Timer());
		// The lesson's SceneMatch sits on a prefab of its own, and the tutorial grid names it as
		// its scene rather than the Tutorial root.
		SceneMatch lesson = Prefab(Make("Lesson", 0, 0)).AddComponent<SceneMatch>();
		lesson.MyGameMode = SceneMatch.GameMode.Normal;
		tutorial.grid = Prefab(Grid(lesson.gameObject));

		tutorial.text21 = Prefab(OverText("text21", -5.5f, "Tap a tile, then its neighbour,"));
		tutorial.text22 = Prefab(OverText("text22", -6.2f, "or drag one tile onto the next."));
		tutorial.button2 = Prefab(Button("Next", 0, -7.2f, ButtonControl.TargetType.Function, "Step3"));
		tutorial.wordDisplayer = WordDisplayer();
		tutorial.text31 = Prefab(OverText("text31", -5.2f, "Match the kana of the word"));
		tutorial.text32 = Prefab(OverText("text32", -5.9f, "in order, from left to right,"));
		tutorial.text33 = Prefab(OverText("text33", -6.6f, "to finish it and win time."));
		tutorial.button3 = Prefab(Button("Next", 0, -7.5f, ButtonControl.TargetType.Function, "Step4"));
		tutorial.text41 = Prefab(OverText("text41", -5.5f, "Watch the clock!"));
		tutorial.drip = Drip();
	}

	static void Match(SceneMatch.GameMode mode)
	{
		GameObject scene = Make("Match", 0, 0);
		scene.AddComponent<AudioSource>();
		SceneMatch match = scene.AddComponent<SceneMatch>();
		match.MyGameMode = mode;
		match.Seconds = 60;
		match.ScoreMultSeconds = 10;
		match.TimePerKana = 2;
		match.SecondsBeforeHint = 3;

		// Score and multiplier start 20 units left of x -7, so they enter from the left while the
		// timer enters from the right.
		match.ScoreTextMesh = Enters(Text("Score", -7, 3, "0"), -20, 0);
		match.MultiplierText = Enters(Text("Multiplier", -7, 2, "1 x"), -20, 0);
		match.MultiplierText.AddComponent<Animation>();
		match.Timer = Timer();
		match.EnterLeavers = new[] { match.ScoreTextMesh, match.MultiplierText, match.Timer };
		match.wordDisplayer = WordDisplayer();
		match.GameGrid = Grid(scene);

		match.ScoreIncreaseText = Prefab(Rising(Text("Score Increase", -7, 3.6f, "")));
		match.AddedTimeText = Prefab(Rising(Text("Added Time", 7, 4.5f, "")));
		match.kanaSound = KanaSound();
		match.drip = Drip();
		match.splash2 = Splash("splash2");
		match.splash3 = Splash("splash3");
		match.splash4 = Splash("splash4");
		match.splash5 = Splash("splash5");
	}

	static void Scores()
	{
		GameObject scene = Make("Scores", 0, 0);
		scene.AddComponent<AudioSource>();
		SceneScore score = scene.AddComponent<SceneScore>();

		score.KanaButtons = new GameObject[5];
		// Five buttons sit at x -4, -2, 0, 2 and 4, with 1.5-wide boxes 2 apart, so a click hits
		// at most one. The kana and romaji texts are made at y 1.7 and 1.1 and parented with world
		// positions kept. They lie inside the button's box, which spans y 0.75 to 2.25.
		for(int i = 0; i < 5; i++)
		{
			GameObject button = Make("Kana Button", -4 + i * 2, 1.5f);
			button.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
			button.AddComponent<Animation>();
			button.AddComponent<KanaButton>();
			Text("KanaText", -4 + i * 2, 1.7f, "").transform.SetParent(button.transform);
			Text("RomajiText", -4 + i * 2, 1.1f, "").transform.SetParent(button.transform);
			score.KanaButtons[i] = button;
		}

		score.Word1 = Word("Word1", -3);
		score.Word2 = Word("Word2", 3);
		score.kanaSound = KanaSound();

		Text("Score Label", -4, 6, "Score");
		Text("Time Label", 0, 6, "Time");
		Text("Rounds Label", 4, 6, "Rounds");
		// Values sit at y 5.3 under labels at y 6. Stat returns the component, so the time stat
		// can get its format on the same line.
		Stat("Last Score", -4, "LastScore", SetTextThroughPlayerPref.DataType.Int, 3);
		Stat("Last Time", 0, "LastTime", SetTextThroughPlayerPref.DataType.Float, 0).formatType = SetTextThroughPlayerPref.FormatType.Time;
		Stat("Rounds", 4, "Rounds", SetTextThroughPlayerPref.DataType.Int, 0);

		score.PlayButton = Button("Again", -4, -5, ButtonControl.TargetType.Scene, "Match-3");
		// Here Feedback loads the Feedback scene, whereas on the title screen a button of the same
		// name invokes GiveFeedback.
		score.Buttons = new[] {
			score.PlayButton,
			Button("Title", 0, -5, ButtonControl.TargetType.Scene, "Title"),
			Button("Feedback", 4, -5, ButtonControl.TargetType.Scene, "Feedback")};
		score.Leavers = score.Buttons;
	}

	static void Credits()
	{
		SceneCredits credits = Make("Credits", 0, 0).AddComponent<SceneCredits>();
		GameObject heading = Enters(Text("Heading", 0, 6, "Credits"), 0, 20);
		// Both credit bases are prefabs entering from 10 units below. Their starts at y -9 and -10
		// lie past the view height of 8, and each carries a 2-second Transform_KillAfterTime.
		credits.CreditGroupBase = Prefab(Credit(Text("Credit Group", 0, 1, "")));
		credits.CreditPersonBase = Prefab(Credit(Text("Credit Person", 0, 0, "")));
		credits.Buttons = new[] { Button("Back", 0, -6, ButtonControl.TargetType.Scene, "Title") };
		credits.Leavers = new[] { heading, credits.Buttons[0] };
	}

	static void Feedback()
	{
		SceneFeedback feedback = Make("Feedback", 0, 0).AddComponent<SceneFeedback>();
		GameObject question = Enters(Text("Question", 0, 3, "Would you tell us what you think of the game?"), 0, 20);
		feedback.Buttons = new[] {
			Button("Yes", -2, -1, ButtonControl.TargetType.Function, "GiveFeedback"),
			Button("No", 2, -1, ButtonControl.TargetType.Function, "RefuseFeedback")};
		feedback.Leavers = feedback.Buttons.Append(question).ToArray();
	}

	static GameObject Grid(GameObject scene)
	{
		GameObject go = Make("Grid", 0, 0);
		Make("Red Burst", 0, 0).transform.SetParent(go.transform);
		Grid grid = go.AddComponent<Grid>();
		// TileTypes 5 matches the five tile sprites, the five burst materials and the five entries
		// GlobalJapanese keeps in CurrentKanaList.
		grid.Rows = 8;
		grid.Columns = 8;
		grid.TileTypes = 5;
		grid.MinDropHeight = 8;
		grid.MyScene = scene;

		grid.baseTile = Prefab(Make("Tile", 0, 0));
		grid.baseTile.AddComponent<SpriteRenderer>();
		grid.baseTile.AddComponent<Rigidbody2D>();
		grid.baseTile.AddComponent<Animation>();
		TileScript tile = grid.baseTile.AddComponent<TileScript>();
		tile.Sprites = Blanks(5);
		tile.SlideSpeed = 8;
		tile.DropSpeed = 40;
		GameObject art = Make("Tile Back Art", 0, 0);
		art.transform.SetParent(grid.baseTile.transform);
		art.AddComponent<SpriteRenderer>();
		art.AddComponent<SetSprite>().Sprites = Blanks(4);
		art.AddComponent<SetColors>().Colors = new List<float> { 230, 90, 90, 90, 170, 230, 110, 200, 110, 240, 200, 80, 180, 120, 220 };
		// AddComponent returns the Animation, and its transform is the text object's, so this
		// parents the kana text under the tile.
		Text("Tile Kana", 0, 0, "").AddComponent<Animation>().transform.SetParent(grid.baseTile.transform);

		grid.hint = Prefab(Make("Hint", 0, 0));
		GameObject arrow = Text("HintArrow", 0, 0, "hint");
		arrow.transform.SetParent(grid.hint.transform);
		arrow.AddComponent<Animation>();
		arrow.AddComponent<HintCode>();

		grid.matchedParticleEffect = Prefab(Make("Match Burst", 0, 0));
		grid.matchedParticleEffect.AddComponent<Renderer>();
		grid.matchedParticleEffect.AddComponent<ParticleSystem>();
		grid.matchedParticleEffect.AddComponent<particleKiller>().Layer = "Particles";
		// The five materials, burst0 to burst4, give one per tile background, so ChangeMaterial
		// takes indexes 0 to 4.
		grid.matchedParticleEffect.AddComponent<ChangeParticleMaterial>().Materials = Enumerable.Range(0, 5).Select(i => new Material { name = "burst" + i }).ToArray();
		return go;
	}

	static GameObject WordDisplayer()
	{
		GameObject go = Text("Word", 0, 6.6f, "");
		// Alpha 0 keeps the word and its romaji off Show's list, even with text set, until their
		// colour's alpha is raised.
		go.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0);
		go.AddComponent<TextFading>();
		GameObject romaji = Text("Romaji", 0, 5.8f, "");
		romaji.GetComponent<TextMesh>().color = new Color(1, 1, 1, 0);
		romaji.AddComponent<TextFading>();
		romaji.transform.SetParent(go.transform);
		Make("Yellow Burst", 0, 0).transform.SetParent(go.transform);
		foreach(TextFading fading in new[] { go.GetComponent<TextFading>(), romaji.GetComponent<TextFading>() })
		{
			fading.FadeInTime = 0.5f;
			fading.FadeOutTime = 0.5f;
		}

		WordDisplayer displayer = go.AddComponent<WordDisplayer>();
		displayer.BaseX = -2;
		displayer.BaseY = 4.8f;
		displayer.Distance = 1;
		displayer.BaseTile = Prefab(Make("Chunk", 0, 0));
		displayer.BaseTile.AddComponent<SpriteRenderer>();
		displayer.BaseTile.AddComponent<SetSprite>().Sprites = Blanks(3);
		displayer.BaseTile.AddComponent<Animation>();
		displayer.BaseTile.AddComponent<WordDisplayerChunk>();
		Text("Tile Kana", 0, 0, "").transform.SetParent(displayer.BaseTile.transform);
		return go;
	}

	static GameObject Timer()
	{
		// The timer is made at x 8 and pushed by Awake to x 28, so it stays outside the view width
		// of 10 until it has entered.
		GameObject timer = Enters(Make("Timer", 8, 0), 20, 0);
		timer.AddComponent<SpriteRenderer>().sprite = Blank();
		timer.AddComponent<ProgressBar>().StartPaused = true;
		return timer;
	}

	static GameObject KanaSound()
	{
		GameObject sounds = Prefab(Make("Kana Sounds", 0, 0));
		// Distinct leaves one clip per romaji. KanaKeyList repeats every romaji for hiragana and
		// katakana, and "ji" and "zu" already repeat within the hiragana.
		sounds.AddComponent<KanaSounds>().Sounds = GlobalJapanese.KanaKeyList.Distinct().Select(n => new AudioClip { name = n }).ToArray();
		return sounds;
	}

	static GameObject Drip()
	{
		GameObject drip = Prefab(Make("Drip", 0, 0));
		drip.AddComponent<Transform_KillAfterTime>().seconds = 1;
		Transform_RandomlyOffsetPosition offset = drip.AddComponent<Transform_RandomlyOffsetPosition>();
		offset.MinX = -3;
		offset.MaxX = 3;
		return drip;
	}

	static GameObject Splash(string name)
	{
		GameObject splash = Prefab(Make(name, 0, 0));
		splash.AddComponent<Transform_KillAfterTime>().seconds = 1;
		RandomizePosition position = splash.AddComponent<RandomizePosition>();
		position.MaxXOffset = 3;
		position.MaxYOffset = 3;
		return splash;
	}

	static GameObject Word(string name, float x)
	{
		// The texts are made at world y -1, -1.7 and -2.4 and parented with positions kept, so
		// they sit 0.5 above, 0.2 below and 0.9 below the word.
		GameObject word = Make(name, x, -1.5f);
		Text("English", x, -1, "").transform.SetParent(word.transform);
		Text("Kana", x, -1.7f, "").transform.SetParent(word.transform);
		Text("Romaji", x, -2.4f, "").transform.SetParent(word.transform);
		return word;
	}

	static SetTextThroughPlayerPref Stat(string name, float x, string pref, SetTextThroughPlayerPref.DataType type, float lerp)
	{
		SetTextThroughPlayerPref stat = Text(name, x, 5.3f, "").AddComponent<SetTextThroughPlayerPref>();
		stat.PrefName = pref;
		stat.dataType = type;
		stat.LerpMod = lerp;
		stat.Delay = 0.5f;
		return stat;
	}

	static GameObject Credit(GameObject text)
	{
		Enters(text, 0, -10);
		text.AddComponent<Transform_KillAfterTime>().seconds = 2;
		return text;
	}

	static GameObject Rising(GameObject text)
	{
		RiseFadeDie rise = text.AddComponent<RiseFadeDie>();
		rise.RiseSpeed = 1;
		rise.VisibleTime = 0.5f;
		rise.FadeTime = 0.3f;
		return text;
	}

	static GameObject OverText(string name, float y, string text)
	{
		return Enters(Text(name, 0, y, text), 20, 0);
	}

	static GameObject Button(string name, float x, float y, ButtonControl.TargetType type, string target)
	{
		// The label is the button's name, and the 3 by 1 box sets the hit area Engine.Over tests.
		// For example, Play at (0, 2) takes presses with x from -1.5 to 1.5 and y from 1.5 to 2.5.
		GameObject button = Enters(Text(name, x, y, name), -20, 0);
		button.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
		button.AddComponent<Animation>();
		ButtonControl control = button.AddComponent<ButtonControl>();
		control.MyTargetType = type;
		control.Target = target;
		return button;
	}

	static GameObject Enters(GameObject go, float x, float y)
	{
		// Offset must be set before Awake, where EnterAndLeave reads it to push the object out.
		// Load runs Awake only after the whole builder returns, so setting it here is in time.
		go.AddComponent<EnterAndLeave>().Offset = new Vector2(x, y);
		return go;
	}

	static GameObject Text(string name, float x, float y, string text)
	{
		GameObject go = Make(name, x, y);
		go.AddComponent<TextMesh>().text = text;
		go.AddComponent<Renderer>();
		return go;
	}

	static GameObject Make(string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		// New objects join Engine's list in their constructor, so they are part of the scene
		// unless marked as prefabs.
		go.transform.position = new Vector2(x, y);
		return go;
	}

	static GameObject Prefab(GameObject go)
	{
		// MakePrefab flags only this object, but InScene checks the root, so its children are kept
		// out too. Prefab objects get no Awake, Update or pointer messages, and no place in Show.
		return Engine.MakePrefab(go);
	}

	static Sprite Blank()
	{
		return Sprite.Create(new Texture2D(100, 200), new Rect(0, 0, 100, 200), new Vector2(0.5f, 0.5f));
	}

	static Sprite[] Blanks(int count)
	{
		return Enumerable.Range(0, count).Select(i => Blank()).ToArray();
	}
}
