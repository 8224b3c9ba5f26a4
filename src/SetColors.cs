/*
 * Tints the sprite from a flat list of 0–255 RGB triplets; index 1 reads entries 3–5.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetColors : MonoBehaviour {
	public List<float> Colors = new List<float>();
	
	public void SetColor(int index){
		GetComponent<SpriteRenderer>().color = new Color(Colors[index*3]/255, Colors[(index*3)+1]/255, Colors[(index*3)+2]/255);
	}
}
