/*
 * Runs a scripted tutorial. Each step's button calls the next method by name, and each method
 * sends out the current Leavers, builds new ones, and hands over the next button. Grid, timer and
 * the closing text go into FinalLeavers, so they stay on screen across steps and all leave
 * together when the timer ends. After that the tutorial is marked done and the match-3 scene
 * loads.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tutorial driven by step (1–4, then 5 once the timer is done). Each button names the next StepN
/// method, which clears the previous set of Leavers before showing the next one.
/// </summary>
public class SceneTutorial : MonoBehaviour {
	/// <summary>
	/// Objects for the current step only; emptied at the start of each step.
	/// </summary>
	List<GameObject> Leavers = new List<GameObject>();
	/// <summary>
	/// Objects that stay until the tutorial ends: grid back, timer, and the last text.
	/// </summary>
	List<GameObject> FinalLeavers = new List<GameObject>();

	public GameObject text11, text12, text13, button1;
	
	public GameObject GridBack, GridTimer;
	public GameObject grid;
	
	public GameObject text21, text22, button2;
	
	public GameObject textShadow;
	
	public GameObject wordDisplayer;
	
	public GameObject text31, text32, text33, button3;

	public GameObject text41;
	
	public GameObject drip;
	/// <summary>
	/// Time between drip sounds while the step-4 timer runs.
	/// </summary>
	private float dripTargetTime = 0.3f;
	
	//Section Specific stuff.
	ButtonControl currButton;
	/// <summary>
	/// The ProgressBar on the GridTimer instance created in Step2. Update reads it only once step
	/// is 4, by which time it is set.
	/// </summary>
	ProgressBar myTimer;
	Grid myGrid;
	/// <summary>
	/// True from Step2 until the grid and timer have finished entering.
	/// </summary>
	bool waiting;
	float dripTimer;
	
	int step = 1;
	
	// Use this for initialization
	void Start () {
		GlobalJapanese.BuildListOfWords();
		GlobalJapanese.ResetCurrWords();
		
		currButton = button1.GetComponent<ButtonControl>();
		Leavers.Add(button1);
		Leavers.Add(text11);
		Leavers.Add(text12);
		Leavers.Add(text13);
	}
	
	// Update is called once per frame
	void Update () {
		//We are entering in the Timer and Grid.
		if(step == 2 && waiting){
			// The grid is activated only after every FinalLeaver reports DoneEntering, so it
			// cannot start mid-animation.
			bool done = true;
			
			for(int i = 0; i < FinalLeavers.Count; i++){
				if(!FinalLeavers[i].GetComponent<EnterAndLeave>().DoneEntering){
					done = false;
					break;
				}
			}
			
			if(done){
				waiting = false;
				myGrid.Activate();
			}
		}
		
		//DripSound
		if(step == 4 && !myTimer.IsPaused && !myTimer.OutOfTime && myTimer.TimeLeft > 1f){
			// Subtracting the target instead of zeroing keeps leftover time. With a 0.35 second
			// accumulation, 0.05 carries into the next interval, so the drips don't drift. No
			// drips play in the last second.
			dripTimer += Time.deltaTime;
			if(dripTimer >= dripTargetTime){
				Instantiate(drip);
				dripTimer -= dripTargetTime;
			}
		}
		
		//Timer is done. Step 5 makes this run once.
		if(step == 4 && myTimer.OutOfTime){
			// Moving to step 5 makes this block run only once even though OutOfTime stays true.
			step = 5;
			for(int i = 0; i < FinalLeavers.Count; i++){
				FinalLeavers[i].GetComponent<EnterAndLeave>().Leave();
			}
			
			wordDisplayer.GetComponent<WordDisplayer>().Kill();
			
			myGrid.Kill();
			
			Invoke("ChangeSceneToPlay", 1.0f);
		}
		
		// The button's method is invoked every frame while it is chosen. Each Step method sets
		// currButton to null right away, so the step runs only once.
		if(currButton != null){
			if(currButton.Chosen){
				if(currButton.MyTargetType == ButtonControl.TargetType.Function){
					Invoke(currButton.MyTarget, 0f);
				}
			}
		}
	}
	
	void Step2(){
		step = 2;
		waiting = true;
		currButton = null;
		
		//Get rid of last set.
		for(int i = Leavers.Count-1; i >= 0; i--){
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		//Activate grid and timer.
		FinalLeavers.Add(Instantiate(GridBack));
		FinalLeavers.Add(Instantiate(GridTimer));
		// The timer is the last item added, so the last index gives the GridTimer instance.
		myTimer = FinalLeavers[FinalLeavers.Count-1].GetComponent<ProgressBar>();
		myGrid = Instantiate(grid).GetComponent<Grid>();
		myGrid.PlayerCanControl = false;
		// Sets an 8 second timer; Step4 resets and unpauses it.
		myTimer.SetTargetTime(8f);
		
		// Text and the next button appear one second later, after the previous set has left.
		Invoke("Step2Text", 1f);
	}
	
	void Step2Text(){

		Leavers.Add(Instantiate(text21));
		Leavers.Add(Instantiate(text22));
		Leavers.Add(Instantiate(button2));
		
		// Entries 0 and 1 are the two texts and the last entry is the button. The texts go on the
		// Over Text layer so they draw above the grid.
		Leavers[0].GetComponent<Renderer>().sortingLayerName = "Over Text";
		Leavers[0].GetComponent<Renderer>().sortingOrder = 2;
		
		Leavers[1].GetComponent<Renderer>().sortingLayerName = "Over Text";
		Leavers[1].GetComponent<Renderer>().sortingOrder = 2;
		
		currButton = Leavers[Leavers.Count-1].GetComponent<ButtonControl>();
		myGrid.PlayerCanControl = false;
	}
	
	void Step3(){
		step = 3;
		currButton = null;

		//Get rid of last set.
		for(int i = Leavers.Count-1; i >= 0; i--){
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		//Activate word.
		wordDisplayer.GetComponent<WordDisplayer>().Activate();
		
		Invoke("Step3Text", 1f);
	}
	
	void Step3Text(){

		Leavers.Add(Instantiate(text31));
		Leavers.Add(Instantiate(text32));
		Leavers.Add(Instantiate(text33));
		Leavers.Add(Instantiate(button3));
		
		Leavers[0].GetComponent<Renderer>().sortingLayerName = "Over Text";
		Leavers[0].GetComponent<Renderer>().sortingOrder = 2;
		
		Leavers[1].GetComponent<Renderer>().sortingLayerName = "Over Text";
		Leavers[1].GetComponent<Renderer>().sortingOrder = 2;
		
		Leavers[2].GetComponent<Renderer>().sortingLayerName = "Over Text";
		Leavers[2].GetComponent<Renderer>().sortingOrder = 2;

		currButton = Leavers[Leavers.Count-1].GetComponent<ButtonControl>();
	}
	
	void Step4(){
		step = 4;
		
		currButton = null;
		
		//Get rid of last set.
		for(int i = Leavers.Count-1; i >= 0; i--){
			Leavers[i].GetComponent<EnterAndLeave>().Leave();
		}
		Leavers.Clear();
		
		//Make your final text.
		FinalLeavers.Add(Instantiate(text41));
		FinalLeavers[FinalLeavers.Count-1].GetComponent<Renderer>().sortingLayerName = "Over Text";
		FinalLeavers[FinalLeavers.Count-1].GetComponent<Renderer>().sortingOrder = 2;

		// Restarts the timer created in Step2, so Step4 must follow Step2.
		myTimer.Reset();
		myTimer.Unpause();
	}
	
	void ChangeSceneToPlay(){
		// SceneTitle checks this key to decide the play button's mode.
		PlayerPrefs.SetInt("DoneTutorial", 1);
		Application.LoadLevel("Match-3");
	}
}
