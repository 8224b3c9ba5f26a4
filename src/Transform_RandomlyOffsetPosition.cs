/*
 * On Start, shifts the object once by a random amount within each axis range; z becomes zero.
 */
using UnityEngine;

public class Transform_RandomlyOffsetPosition : MonoBehaviour {
	public float MinX;
	public float MaxX;
	
	public float MinY;
	public float MaxY;
	
	void Start () {
		transform.position = new Vector2(transform.position.x + Random.Range(MinX, MaxX),
		                                 transform.position.y + Random.Range(MinY, MaxY));
	}
}
