/*
 * Handles the feedback prompt. A chosen scene button starts the leave animations and loads its
 * scene 0.4 seconds later. A function button instead invokes the method it names and is then
 * unchosen. GiveFeedback and RefuseFeedback are such methods; they store the answer in PlayerPrefs
 * and then leave.
 */
using UnityEngine;

public class SceneFeedback : MonoBehaviour 
{
	public GameObject[] Leavers;
	public GameObject[] Buttons;

	/// <summary>
	/// Function buttons never set this, so GiveFeedback and RefuseFeedback load this initial scene.
	/// </summary>
	private string targetScene = "Match-3";
	private bool dying = false;
	
	// Update is called once per frame
	void Update () 
	{
		if(dying)
			return;
	
		for(int i = 0; i < Buttons.Length; i++)
		{
			ButtonControl bc = Buttons[i].GetComponent<ButtonControl>();
			if(bc.Chosen)
			{
				if(bc.MyTargetType == ButtonControl.TargetType.Scene)
				{
					targetScene = bc.MyTarget;
					PrepSceneChange();
				}
				else if(bc.MyTargetType == ButtonControl.TargetType.Function)
				{
					Invoke(bc.MyTarget, 0.0f);
					bc.Unchoose();
				}
			}
		}
	}
	
	void PrepSceneChange()
	{
		// make the other objects leave
		for(int j = 0; j < Leavers.Length; j++)
		{
			Leavers[j].GetComponent<EnterAndLeave>().Leave();
		}
		
		dying = true;
		
		// wait a moment
		Invoke("ChangeScene",0.4f);
	}
	
	void ChangeScene()
	{
		Application.LoadLevel(targetScene);
	}
	
	void GiveFeedback()
	{
		// 1 marks feedback as given; the link sent to the browser carries the game version.
		PlayerPrefs.SetInt("FeedbackGiven",1);
		Application.OpenURL("http://studio.example/feedback/index.php?game=KanaMatch&v="+GlobalJapanese.Version);
		PrepSceneChange();
	}
	
	void RefuseFeedback()
	{
		// -1 means the person clicked no, so don't show it anymore
		PlayerPrefs.SetInt("FeedbackGiven",-1);
		PrepSceneChange();
	}
}
