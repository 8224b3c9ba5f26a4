/*
 * Shrinks a sprite toward a chosen edge to show either time left or a set percentage. The first
 * Reset runs Init, which moves the pivot to that edge and shifts the object by half the sprite's
 * size so the bar does not jump. Later Resets refill the timer and rebuild the sprite. In Time
 * mode Update counts down while unpaused and resizes the sprite every frame; in Percent mode only
 * SetPercentage resizes it.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour 
{
	public enum PivotArea
	{
		Bottom,
		Top,
		Left,
		Right
	}

	public enum ProgressMode
	{
		Time,
		Percent
	}
	
	private Vector2 pivot;			// determines where the pivot should be for the progress bar
	public PivotArea MyPivotArea = PivotArea.Bottom;
	
	public ProgressMode MyProgressMode = ProgressMode.Time;
	public float TargetTime;		// determines the amount of time the bar should take to empty
	
	private float timeLeft;			// takes the targettime and ticks down till it is at 0, but can be reset too
	/// <summary>
	/// Half of 1/100: at 100 pixels per unit, Init moves a 200-pixel-tall sprite by 1 unit.
	/// </summary>
	private const float UnitToPixelsHalved = 0.005f;
	private Texture2D texture;
	private float percent = 1.0f;
	public bool StartPaused = false;
	private bool isPaused = false;
	private bool initialized = false;

	private SpriteRenderer spriteRenderer;
	
	public bool OutOfTime
	{
		get
		{
			return (MyProgressMode == ProgressMode.Time && timeLeft <= 0);
		}
	}
	public bool IsPaused{get{return isPaused;}}
	public float TimeLeft {get{return timeLeft;}}
	
	void Start () 
	{
		if(StartPaused)
			isPaused = true;
	}
	
	void Init()
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		texture = sr.sprite.texture;
		
		switch(MyPivotArea)
		{
			case PivotArea.Bottom:
				pivot = new Vector2(.5f,0.0f);
				sr.transform.position = new Vector3(sr.transform.position.x, sr.transform.position.y-sr.sprite.rect.height*UnitToPixelsHalved, sr.transform.position.z);
			break;
			case PivotArea.Top:
				pivot = new Vector2(.5f,1.0f);
				sr.transform.position = new Vector3(sr.transform.position.x, sr.transform.position.y+sr.sprite.rect.height*UnitToPixelsHalved, sr.transform.position.z);
			break;
			case PivotArea.Left:
				pivot = new Vector2(0.0f,.5f);
				sr.transform.position = new Vector3(sr.transform.position.x-sr.sprite.rect.width*UnitToPixelsHalved, sr.transform.position.y, sr.transform.position.z);
			break;
			case PivotArea.Right:
				pivot = new Vector2(1.0f,.5f);
				sr.transform.position = new Vector3(sr.transform.position.x+sr.sprite.rect.width*UnitToPixelsHalved, sr.transform.position.y, sr.transform.position.z);
			break;
		}

		initialized = true;
		Reset();
	}
	
	void Update () 
	{
		if(MyProgressMode == ProgressMode.Time && !isPaused)
		{
			timeLeft -= Time.deltaTime;
			// The clamp means time added past TargetTime still shows a full bar, e.g. 12 seconds
			// left of 10 gives 1.
			percent = Mathf.Clamp(timeLeft/TargetTime,0.0f,1.0f);
			
			SetImageSize();
		}
	}
	
	private void SetImageSize()
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		Rect rect = sr.sprite.rect;

		switch(MyPivotArea)
		{
			case PivotArea.Bottom:
			case PivotArea.Top:
				// The size comes from the full texture, not the current rect, so calls don't
				// compound: 0.25 of a 400-pixel texture always gives 100.
				rect.height = texture.height*percent;
			break;
			case PivotArea.Left:
			case PivotArea.Right:
				rect.width = texture.width*percent;
			break;
		}
		
		// The old sprite is destroyed before being replaced, so the per-frame Sprite.Create does
		// not pile up sprite objects.
		Destroy(sr.sprite);
		sr.sprite = Sprite.Create(texture, rect, pivot); 
	}
	
	public void AddTime(float timeIn)
	{
		timeLeft += timeIn;
	}
	
	public void SetPercentage(float percentIn)
	{
		percent = Mathf.Clamp(percentIn,0.0f,1.0f);
		SetImageSize();
	}
	
	public void Pause()
	{
		isPaused = true;
	}
	
	public void Unpause()
	{
		isPaused = false;
	}
	
	public void Reset()
	{
		// The first call only initializes; Init calls Reset again, and that call takes the normal
		// path.
		if(!initialized)
		{
			Init();
			return;
		}

		if(StartPaused)
			isPaused = true;

		timeLeft = TargetTime;

		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = Sprite.Create(texture, spriteRenderer.sprite.rect, pivot);
	}
	
	public void SetTargetTime(float timeIn)
	{
		TargetTime = timeIn;
		timeLeft = timeIn;
	}
}
