/*
 * Runs the credits screen. Starting half a second in, AddCredit spawns one text object every two
 * seconds from a fixed list, using the header prefab for entries that start with * and dropping
 * that character. Update watches the buttons; the first chosen one sets the target scene, sends
 * the leavers and the spawned credits off, and loads the scene half a second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneCredits : MonoBehaviour 
{
	public GameObject[] Leavers;
	public GameObject[] Buttons;
	public GameObject CreditGroupBase;
	public GameObject CreditPersonBase;
	
	private string targetScene = "";
	/// <summary>
	/// Set once a button is chosen, so Update stops polling and the scene change is scheduled only
	/// once.
	/// </summary>
	private bool dying = false;
	private List<string> credits = new List<string>();
	
	private int offset = 0;
	private List<GameObject> floatingCredits = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{
		InvokeRepeating("AddCredit",0.5f,2.0f);
		
		// make the list of credits. Preface with * to make it a header.
		credits.Add("*Developer");
		credits.Add("Alex Rivers");
		credits.Add("http://studio.example");
		
		// Empty entries spawn blank person lines, leaving a gap between groups.
		credits.Add("");
		credits.Add("*Music");
		credits.Add("SORA from ");
		credits.Add("HURT RECORD");
		credits.Add("http://hurtrecord.com/");
		credits.Add("白し花が咲き");
		credits.Add("");
		credits.Add("*Special Thanks");
		credits.Add("My Family");
		credits.Add("Sam Lee");
		credits.Add("Jordan Park");
		credits.Add("Robin Hale");
		credits.Add("Casey Moore");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(dying)
			return;
	
		for(int i = 0; i < Buttons.Length; i++)
		{
			if(Buttons[i].GetComponent<ButtonControl>().Chosen)
			{
				targetScene = Buttons[i].GetComponent<ButtonControl>().MyTarget;
				
				// make the other objects leave
				for(int j = 0; j < Leavers.Length; j++)
				{
					Leavers[j].GetComponent<EnterAndLeave>().Leave();
				}
				for(int j = 0; j < floatingCredits.Count; j++)
				{
					// Spawned credits may already be destroyed; Unity's null check skips those.
					if(floatingCredits[j] != null)
						floatingCredits[j].GetComponent<EnterAndLeave>().Leave();
				}
				
				
				dying = true;
				
				// wait a moment
				Invoke("ChangeScene",0.5f);
				
				return;
			}
		}
	}
	
	void ChangeScene()
	{
		Application.LoadLevel(targetScene);
	}
	
	void AddCredit()
	{
		// Once the list runs out, the repeating call keeps firing but adds nothing.
		if(offset >= credits.Count)
			return;
		
		GameObject justMade;
		
		// if it starts with *, use the big, bold textmesh
		if(credits[offset].StartsWith("*"))
		{
			justMade = Instantiate(CreditGroupBase);
			justMade.GetComponent<TextMesh>().text = credits[offset].Substring(1);		// remove the * char
			offset++;
		}
		else
		{
			justMade = Instantiate(CreditPersonBase);
			justMade.GetComponent<TextMesh>().text = credits[offset];
			offset++;
		}
		
		floatingCredits.Add(justMade);
	}
}
