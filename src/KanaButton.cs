/*
 * Shows a kana and its romaji on a clickable button and sets Chosen when a press is released on
 * it, with squish and return animations on press and release.
 */
using UnityEngine;

public class KanaButton : MonoBehaviour 
{
	public int KanaID{get;set;}
	private bool enlarged = false;
	private bool chosen = false;

	public bool Chosen
	{
		get{return chosen;}
		set{chosen = value;}
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetKana(int kanaID)
	{
		KanaID = kanaID;
		transform.Find("KanaText").GetComponent<TextMesh>().text = GlobalJapanese.KanaList[KanaID];
		transform.Find("RomajiText").GetComponent<TextMesh>().text = GlobalJapanese.RomajiList[KanaID];
	}

	void OnMouseDown()
	{
		GetComponent<Animation>().Play("button-squish");
		enlarged = true;
	}
	
	void OnMouseUpAsButton()
	{
		// OnMouseExit clears enlarged, so a press that is dragged off and then back before release
		// does not choose the button.
		if(enlarged)
		{
			chosen = true;
			enlarged = false;
			GetComponent<Animation>().Play("button-return");
		}
	}
	
	void OnMouseExit()
	{
		if(enlarged)
		{
			enlarged = false;
			GetComponent<Animation>().Play("button-return");
		}
	}
}
