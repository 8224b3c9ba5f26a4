/*
 * Destroys its own game object the given number of seconds after Start.
 */
using UnityEngine;

public class Transform_KillAfterTime : MonoBehaviour {
	public float seconds;
	void Start () {
		Invoke("DestroySelf", seconds);
	}
	
	void DestroySelf(){
		Destroy(gameObject);
	}
}
