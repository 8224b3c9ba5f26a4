/*
 * Indexes the clips by name at Start so GetSound can find one by name; a duplicate clip name
 * throws in Add, and an unknown name throws in GetSound.
 */
using UnityEngine;
using System.Collections.Generic;

public class KanaSounds : MonoBehaviour 
{
	public AudioClip[] Sounds;
	private Dictionary<string,int> SoundDict;
	
	// Use this for initialization
	void Start () 
	{
		SoundDict = new Dictionary<string, int>();
		for(int i = 0; i < Sounds.Length; i++)
		{
			SoundDict.Add(Sounds[i].name, i);
		}
	}
	
	public AudioClip GetSound(string name)
	{
		return Sounds[SoundDict[name]];
	}
}
