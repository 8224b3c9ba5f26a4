/*
 * Plays a hint's entry animation, then keeps starting the horizontal one once entry ends; Die
 * switches to the exit animation, and Dead turns true once that exit has finished.
 */
using UnityEngine;

public class HintCode : MonoBehaviour 
{
	private bool starting = false;
	private bool dying = false;

	public bool Dead
	{
		get
		{
			return dying && !GetComponent<Animation>().IsPlaying("hint-out");
		}
	}

	// Use this for initialization
	void Start () 
	{
		starting = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(starting && !GetComponent<Animation>().IsPlaying("hint-in"))
		{
			GetComponent<Animation>().Play("hint-horizontal");
		}
	}

	public void Die()
	{
		starting = false;
		dying = true;
		GetComponent<Animation>().Play("hint-out");
	}
}
