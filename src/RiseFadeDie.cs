using UnityEngine;

public class RiseFadeDie : MonoBehaviour 
{
	public float RiseSpeed;		// how fast the object goes up
	public float VisibleTime;	// how long before it starts fading
	public float FadeTime;		// the amount of time for the fading

	private float fadeTimer;
	
	void Update () 
	{
		// it rises always
		transform.position = new Vector2(transform.position.x, transform.position.y + RiseSpeed*Time.deltaTime);
		
		fadeTimer += Time.deltaTime;
		
		// fade after visiblity time set up is passed
		if(fadeTimer > VisibleTime)
		{
			TextMesh tm = GetComponent<TextMesh>();
			// Lerps alpha toward slightly below zero so it actually reaches zero and the object
			// gets destroyed.
			tm.color = new Color(tm.color.r, tm.color.g, tm.color.b, Mathf.Lerp(tm.color.a, -0.05f, Time.deltaTime/FadeTime));
			if(tm.color.a <= 0)
				Destroy(gameObject);
		}
	
	}
	
	public void SetText(string textIn)
	{
		GetComponent<TextMesh>().text = textIn;
	}
}
