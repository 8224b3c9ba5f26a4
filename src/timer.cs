using UnityEngine;

public class timer : MonoBehaviour {
    float timeLeft = 40.0f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        // Counts down from 40 seconds; nothing stops it below zero.
        timeLeft -= Time.deltaTime;

	}
}
