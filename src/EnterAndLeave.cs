using UnityEngine;

/// <summary>
/// Slides the object in from Offset off the screen to the place the scene gave it; Leave sends it
/// back out by the same offset.
/// </summary>
public class EnterAndLeave : MonoBehaviour 
{
	public Vector2 Offset;
	public float MoveTime = 0.5f;

	private Vector2 from;
	private Vector2 to;
	private float moved;
	private bool leaving;
	private bool doneEntering;

	public bool DoneEntering
	{
		get{return doneEntering;}
	}

	void Awake()
	{
		to = transform.position;
		from = new Vector2(to.x + Offset.x, to.y + Offset.y);
		transform.position = from;
	}
	
	void Update()
	{
		if(moved >= 1)
		{
			return;
		}

		moved = Mathf.Clamp(moved + Time.deltaTime/MoveTime, 0, 1);
		transform.position = new Vector2(Mathf.Lerp(from.x, to.x, moved), Mathf.Lerp(from.y, to.y, moved));

		if(moved >= 1 && !leaving)
		{
			doneEntering = true;
		}
	}

	public void Leave()
	{
		// Callers may keep calling this; the first call sets the way out.
		if(leaving)
		{
			return;
		}

		leaving = true;
		from = transform.position;
		to = new Vector2(from.x + Offset.x, from.y + Offset.y);
		moved = 0;
	}
}
