/*
 * Keeps the first instance alive across scene loads and destroys any later copy in Awake, so only
 * one music object persists.
 */
using UnityEngine;

public class MusicSingleton : MonoBehaviour 
{
	static MusicSingleton instance = null;
	
	
	public static MusicSingleton Instance
	{
		get{return instance;}
	}
	
	void Awake()
	{	
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		
		DontDestroyOnLoad(gameObject);
	}
}
