/*
 * Shows a saved preference value in a TextMesh. String values appear at once. Numbers either
 * appear at once when LerpMod is zero, or count up after Delay: a fast linear climb first, then an
 * eased approach to the target. The Time format shows a number as minutes, seconds and two
 * decimals.
 */
using UnityEngine;

public class SetTextThroughPlayerPref : MonoBehaviour {
	public string PrefName;
	
	public enum DataType{String, Int, Float};
	public enum FormatType{None, Time};
	public DataType dataType;
	public FormatType formatType;
	
	public float LerpMod; //If it's zero it's instant.
	public float Delay;
	
	float fCurr;
	float fTarget;
	int iTarget;
	
	TextMesh text;
	
	float timer;
	
	float increasePerSec;
	float stableIncreaseTimer;
	
	void Start () {
		text = GetComponent<TextMesh>();
		
		//Check to see if there's a key in PlayerPref that matches.
		if(PlayerPrefs.HasKey(PrefName)){
			switch(dataType){
			case DataType.String:
				text.text = PlayerPrefs.GetString(PrefName);
				break;
			case  DataType.Float:
				fTarget = PlayerPrefs.GetFloat(PrefName);
				// The climb speed is 90% of the target per second, so the fast phase reaches about
				// 90% of the value within one second.
				increasePerSec = fTarget * .9f;
				break;
			case DataType.Int:
				iTarget = PlayerPrefs.GetInt(PrefName);
				increasePerSec = iTarget * .9f;
				break;
			default:
				break;
			}
		}
		else{
			Debug.LogError("SetTextThroughPlayerPref: '" + PrefName + "' is not a registered key.  Destroying script.");
			Destroy(this);
		}
		
		// Both targets are read whatever the data type. SetText only uses the one that matches
		// dataType.
		fTarget = PlayerPrefs.GetFloat(PrefName);
		iTarget = PlayerPrefs.GetInt(PrefName);
		
		// With LerpMod zero, the final value is shown at once and Update does nothing.
		if(LerpMod == 0){
			if(dataType == DataType.Float){
				fCurr = fTarget;
			}
			else{
				fCurr = iTarget;
			}
		}
		
		SetText();
	}
	
	void Update () {
		if(LerpMod != 0){
			timer += Time.deltaTime;
			
			if(timer >= Delay){
				//Jump forward to be quicker.
				if(stableIncreaseTimer < 1f){
					stableIncreaseTimer += Time.deltaTime;
					fCurr += Time.deltaTime * increasePerSec;
					
					// The fast phase also ends when fCurr passes increasePerSec. For a target of
					// 100 it climbs at 90 per second and switches to easing at 90.
					if(fCurr >= increasePerSec){
						stableIncreaseTimer = 1f;
					}
				}
				//Lerp the rest of it until it hits the target.  Stop.
				else{
					switch(dataType){
					case DataType.Int:
						fCurr = Mathf.Lerp(fCurr, iTarget, Time.deltaTime * LerpMod);
						// The int case snaps once the truncated value is one below the target. At
						// target 100, a value of 99.3 snaps to 100, because easing would only
						// approach the target slowly. Setting LerpMod to 0 stops further updates.
						if((iTarget - 1) == (int)fCurr){
							fCurr = iTarget;
							LerpMod = 0;
						}
						break;
						
						case DataType.Float:
						fCurr = Mathf.Lerp(fCurr, fTarget, Time.deltaTime * LerpMod);
						// The float case snaps once it is within 0.005 of the target.
						if(fTarget - 0.005f <= fCurr){
							fCurr = fTarget;
							LerpMod = 0;
						}
						break;
						
						default:
							break;
					}
				}
				
				SetText();
			}
		}
	}
	
	void SetText(){
		switch(dataType){
		case DataType.Int:		
			// Truncates toward zero so the counter never shows a value above the one reached.
			text.text = ((int)fCurr).ToString();
			break;
			
			case DataType.Float:
			text.text = fCurr.ToString();
			break;
			
		default: break;
		}
		
		//Now, if it needs an ending or is special...
		if(formatType == FormatType.Time){
			text.text = GetTime(fCurr);
		}
	}
	
	string GetTime(float time){
		// The cast comes before the division, so minutes is a whole number. Example: 65.25 gives 1
		// minute, 5 seconds, digit 2 and digit 5, returned as "1:05.25".
		int minutes = (int)time/60;
		time -= minutes * 60;

		int seconds = (int)time;
		time -= seconds;
		time *= 10;

		int ticks = (int)time;
		time -= ticks;
		time *= 10;

		int subs = (int)time;
		
		// Seconds below ten get a leading zero so the field always has two digits.
		if(seconds < 10){
			return minutes + ":0" + seconds + "." + ticks + "" + subs;
		}
		else{
			return minutes + ":" + seconds + "." + ticks + "" + subs;
		}
	}
}
