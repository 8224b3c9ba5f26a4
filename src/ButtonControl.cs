using UnityEngine;

/// <summary>
/// A button that names a scene to load or a function for its scene to invoke.
/// </summary>
public class ButtonControl : MonoBehaviour 
{
	public enum TargetType {Scene, Function}

	public TargetType MyTargetType;
	public string Target;
	public string SecondaryTarget;
	public bool UseSecondary;

	private bool enlarged = false;
	private bool chosen = false;

	public string MyTarget
	{
		get{return UseSecondary ? SecondaryTarget : Target;}
	}

	public bool Chosen
	{
		get{return chosen;}
	}

	public void Unchoose()
	{
		chosen = false;
	}

	void OnMouseDown()
	{
		GetComponent<Animation>().Play("button-squish");
		enlarged = true;
	}
	
	/// <summary>
	/// Only counts as chosen if the press started on this button and the pointer never left it
	/// before release.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if(enlarged)
		{
			chosen = true;
			enlarged = false;
			GetComponent<Animation>().Play("button-return");
		}
	}
	
	void OnMouseExit()
	{
		if(enlarged)
		{
			enlarged = false;
			GetComponent<Animation>().Play("button-return");
		}
	}
}
