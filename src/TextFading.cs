/*
 * Fades a TextMesh's alpha to 1 or 0 at a steady rate, set so the fade takes FadeInTime or
 * FadeOutTime from the current alpha.
 */
using UnityEngine;

public class TextFading : MonoBehaviour {
	[SerializeField]
	private TextMesh text;
	
	public float FadeInTime;
	public float FadeOutTime;
	
	private bool fadingIn;
	private bool fadingOut;
	private bool initialized;
	
	private float delta;
	
	void Awake () {
		// A TextMesh assigned in the inspector takes priority over the one on this object.
		if(text == null){
			text = GetComponent<TextMesh>();
		}
	}
	
	void Update (){
		if(fadingIn){
			// Clamping makes the alpha land exactly on 1, so the equality check below ends the
			// fade.
			text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Clamp(text.color.a + (delta * Time.deltaTime), 0, 1));
			
			//Then stop it
			if(text.color.a == 1){
				fadingIn = false;
			}
		}
		
		else if(fadingOut){
			text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Clamp(text.color.a - (delta * Time.deltaTime), 0, 1));
			
			if(text.color.a == 0){
				fadingOut = false;
			}
		}
	}
	
	public void FadeIn(){
		// The rate covers only the alpha that is left: alpha 0.5 with FadeInTime 2 gives 0.25 per
		// second. A FadeInTime of zero divides by zero.
		delta = (1 - text.color.a)/FadeInTime;
		
		fadingIn = true;
		fadingOut = false;
		
		initialized = true;
	}
	
	public void FadeOut(){
		// Starting a fade out cancels any fade in that is running, and FadeIn does the same in
		// reverse.
		delta = text.color.a/FadeOutTime;
		
		fadingOut = true;
		fadingIn = false;
		
		initialized = true;
	}
}
