using UnityEngine;

public class RandomizePosition : MonoBehaviour 
{
	public float MaxXOffset;
	public float MaxYOffset;
	
	// Use this for initialization
	void Start () 
	{
		// Shifts once at start by up to the max offset each way; assigning a Vector2 sets z to 0.
		transform.position = new Vector2(transform.position.x + Random.Range(-1.0f,1.0f)*MaxXOffset, transform.position.y + Random.Range(-1.0f,1.0f)*MaxYOffset);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
