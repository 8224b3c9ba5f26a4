/*
 * Runs the title screen. A chosen button either leaves the scene or calls a method on this script
 * by name. The subtitle appears one second after Start. Until the tutorial has been completed, the
 * play button is switched to its secondary mode.
 */
using UnityEngine;

public class SceneTitle : MonoBehaviour {
	public GameObject[] Leavers;
	public GameObject[] Buttons;
	public GameObject Subtitle;
	public GameObject PlayButton;

	public GameObject Version;
	
	string targetScene = "";
	
	GameObject mySubtitle;
	
	private bool dying;
	
	// Use this for initialization
	void Start () {
		// Caps rendering at 120 frames per second.
		Application.targetFrameRate = 120;

		Invoke("MakeSubtitle", 1.0f);
		
		// SceneTutorial writes DoneTutorial when it finishes.
		if(!PlayerPrefs.HasKey("DoneTutorial")){
			PlayButton.GetComponent<ButtonControl>().UseSecondary = true;
		}

		Version.GetComponent<TextMesh>().text += GlobalJapanese.Version;
	}
	
	// Update is called once per frame
	void Update () {
		if(dying){
			return;
		}

		for(int i = 0; i < Buttons.Length; i++){
			ButtonControl b = Buttons[i].GetComponent<ButtonControl>();
			
			if(b.Chosen){
				targetScene = b.MyTarget;
				
				if(b.MyTargetType == ButtonControl.TargetType.Scene){
					
					for(int j = 0; j < Leavers.Length; j++){
						Leavers[j].GetComponent<EnterAndLeave>().Leave();
					}
					
					// The subtitle only exists one second after Start, so a button chosen earlier
					// finds it null.
					if(mySubtitle != null){
						mySubtitle.GetComponent<EnterAndLeave>().Leave();
					}
					
					dying = true;
					
					Invoke("ChangeScene", .4f);
					
					return;
				}
				else if(b.MyTargetType == ButtonControl.TargetType.Function){
					// Function buttons name a method of this class, such as GiveFeedback or Exit.
					// Unchoose makes the method fire only once.
					Invoke(b.MyTarget, 0f);
					
					//Turn off our button's choose.
					b.Unchoose();
				}
			}
		}
		
		// R deletes every saved preference, including DoneTutorial, so the play button returns to
		// its secondary mode on the next load.
		if(Input.GetKeyDown(KeyCode.R)){
			PlayerPrefs.DeleteAll();
			Debug.Log("DELETED");
		}
	}
	
	void ChangeScene(){
		Application.LoadLevel(targetScene);
	}
	
	void MakeSubtitle(){
		mySubtitle = Instantiate(Subtitle);
	}
	
	void GiveFeedback(){
		// Records that feedback was given, then opens a feedback page in the browser with the game
		// version appended.
		PlayerPrefs.SetInt("FeedbackGiven", 1);
		Application.OpenURL("http://garvetorgames.com/feedback/index.php?game=KanaMatch&v=" + GlobalJapanese.Version);
	}
	
	void Exit(){
		Application.Quit();
	}
}
