using UnityEngine;

/// <summary>
/// One grid tile. It drops into place, slides when swapped and dies when matched, and its allowed
/// changes are gated by SetMode.
/// </summary>
public class TileScript : MonoBehaviour {
	public enum TileMode{DEFAULT, Idle, SwitchingTo, SwitchingBack, 
	Dropping, Dying, Locked}
	
	public enum TileType{None, MatchedFour, MatchedFive, Tanuki};
	
	public Sprite[] Sprites;
	float timeOfDeath = -1;
	
	//Gets and sets
	int myBackground;
	public int MyBackground{
		get { return myBackground; }
		set { myBackground = value; }
	}
	
	bool dead = false;
	public bool IsDead{
		get { return dead; }
	}
	
	bool moving = false;
	
	//This shows us when we just landed from a drop.
	bool justLanded = false;
	/// <summary>
	/// Reading this clears the flag, so only the first reader after a landing sees true.
	/// </summary>
	public bool JustLanded{
		get {
			if(justLanded){
				justLanded = false;
				return true;
			}
			else{
				return false;
			}
		}
	}
	
	public float SlideSpeed;
	public float DropSpeed;
	
	Vector2 myMoveTarget;
	
	TileMode myMode = TileMode.DEFAULT;
	
	//See if we're dying.
	public bool IsDying{
		get {
			if(MyMode == TileMode.Dying){
				return true;
			}
			return false;
		}
	}
	
	//See if we're dropping.
	public bool IsMoving{
		get {
			if(moving || myMode == TileMode.Dropping){
				return true;
			}
			return false;
		}
	}
	
	public TileMode MyMode{
		get{ return myMode; }
	}
	
	TileType myTileType;
	public TileType MyType{
		get { return myTileType; }
	}
	
	IntPair GridPosition;
	
	/// <summary>
	/// Returns false when the change is refused. DEFAULT can only become Dropping, Dying is final,
	/// Dropping can only become Idle, and Locked cannot switch. Callers like SlideTo rely on the
	/// refusal.
	/// </summary>
	public bool SetMode(TileMode modeIn){
		//We're trying to set the same mode as before.
		if(myMode == modeIn){
			return false;
		}

		//If we're already dying, don't do ANYTHING ELSE.
		if(myMode == TileMode.Dying){
			return false;
		}

		//If we're DEFAULT and trying to set ourselves to anything other than dropping - FORGET IT.
		if(myMode == TileMode.DEFAULT && modeIn != TileMode.Dropping){
			return false;
		}

		//If we're Locked and trying to set to switching, no!!
		if(myMode == TileMode.Locked){
			if(modeIn == TileMode.SwitchingTo || modeIn == TileMode.SwitchingBack){
				return false;
			}
		}

		//If we're Dropping and trying to even do ANYTHING BUT IDLE... FORGET IT.
		if(myMode == TileMode.Dropping && modeIn != TileMode.Idle){
			return false;
		}
			
		myMode = modeIn;
		
		return true;
	}
	
	//dummy
	private string PositionAsString(){
		if(GridPosition == null){
			return "(Position Not Set)";
		}
		return "" + GridPosition;
	}
	
	private bool matchedHorizontal;
	private bool matchedVertical;
	private TextMesh kanaText;
	private SpriteRenderer spriteRenderer;
	
	public void SetDetails(int background, Vector2 targetPos, int x, int y, TileType tileType){
		// Background is capped at 4. It indexes Sprites, the colour triples and CurrentKanaList,
		// so all three need at least five entries.
		if(background > 4){
			background = 4;
		}

		myTileType = tileType;
		
		MyBackground = background;

		//Set art
		transform.Find("Tile Back Art").GetComponent<SetSprite>().SetTheSprite((int)myTileType);
		transform.Find("Tile Back Art").GetComponent<SetColors>().SetColor(background);

		kanaText = transform.Find("Tile Kana").GetComponent<TextMesh>();
		kanaText.text = GlobalJapanese.KanaList[GlobalJapanese.CurrentKanaList[background]];
 
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = Sprites[background];
		
		// Start sMinDropHeight above the target, then drop. DropTo is the only change allowed out
		// of DEFAULT, so a new tile must go through here first.
		transform.position = new Vector3(targetPos.x, targetPos.y + Grid.sMinDropHeight);
		DropTo(targetPos);
		
		// GridPosition is first created here. SetGridPosition changes this instance and needs
		// SetDetails to have run.
		GridPosition = new IntPair(x, y);
	}
	
	// Update is called once per frame
	void Update () {
		if(MyMode == TileMode.Dying){
			// dead becomes true once the "tiledie" animation stops playing.
			dead = !GetComponent<Animation>().IsPlaying("tiledie");
		}
		
		if(myMode == TileMode.Dropping){
			//Move Y down.
			GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y - DropSpeed * Time.deltaTime);
			
			//Check if we've gone too far.
			if(DroppedPastTarget()){
				//We've stopped!
				GetComponent<Animation>().Play("squish");
				transform.Find("Tile Kana").GetComponent<Animation>().Play("jiggle");
				// Snap to the exact target, since the fall usually overshoots within a frame.
				transform.position = myMoveTarget;
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				SetMode(TileMode.Idle);
				
				//Used to tell if that drop caused a match.
				justLanded = true;
			}
		}
		
		if(moving && GonePastTarget()){
			transform.position = myMoveTarget;
			
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			moving = false;
		}
	}
	
	//Just changes the color.
	public void ChangeBackground(){
		int r = -1;

		do{
			// The integer Random.Range excludes its upper bound. Rerolling guarantees a colour
			// different from the current one.
			r = Random.Range(0, Grid.sTileTypes-1);
		} while(r == MyBackground);

		spriteRenderer.sprite = Sprites[r];

		MyBackground = r;
		transform.Find("Tile Back Art").GetComponent<SetColors>().SetColor(MyBackground);

		kanaText.text = GlobalJapanese.KanaList[GlobalJapanese.CurrentKanaList[MyBackground]];
	}
	
	public void Die(bool horiz, bool vert){
		SetMode(TileMode.Dying);
		GetComponent<Animation>().Play("tiledie");
		timeOfDeath = Time.time;
		
		if(horiz){
			matchedHorizontal = true;
		}
		
		if(vert){
			matchedVertical = true;
		}
	}
	
	/// <summary>
	/// Idle and Locked tiles always match. A dying tile can still join a match along an axis that
	/// has not yet claimed it.
	/// </summary>
	public bool CanMatch(bool horizontal, bool vertical){
		switch(MyMode){
		case TileMode.Idle:
			return true;
		case TileMode.Dying:
			//Only match if the other direction isn't already captured.
			if(horizontal){
				if(!matchedHorizontal){
					return true;
				}
			}
			
			if(vertical){
				if(!matchedVertical){
					return true;
				}
			}
			
			//Use timeOfDeath to keep both sides from killing each other.
			if(!horizontal && !vertical){
				// Time.time is fixed within a frame, so with no axis given, this holds only in the
				// frame the tile died.
				if(timeOfDeath == Time.time){
					return true;
				}
			}
			
			break;
		case TileMode.Locked:
			return true;
		default:
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Unlike CanMatch, Dropping tiles count here and dying tiles do not.
	/// </summary>
	public bool CanMatchOnSwitch(){
		switch(MyMode){
		case TileMode.Idle:
			return true;
		case TileMode.Dropping:
			return true;
		case TileMode.Locked:
			return true;
		default:
			break;
		}
		
		return false;
	}
	
	public void SlideTo(Vector2 moveTarget, TileMode modeIn){
		//Couldn't set this mode.
		if(!SetMode(modeIn)){
			return;
		}
		
		moving = true;
		
		myMoveTarget = moveTarget;
		
		Vector2 dir = Vector2.zero;
		
		// The slide speed is set per axis, so a diagonal target gets both components at
		// SlideSpeed.
		if(myMoveTarget.x < transform.position.x){
			dir.x = -SlideSpeed;
		}
		else if(myMoveTarget.x > transform.position.x){
			dir.x = SlideSpeed;
		}
		
		if(myMoveTarget.y < transform.position.y){
			dir.y = -SlideSpeed;
		}
		else if(myMoveTarget.y > transform.position.y){
			dir.y = SlideSpeed;
		}
		
		GetComponent<Rigidbody2D>().velocity = dir;
	}
	
	public void DropTo(Vector2 moveTarget){
		SetMode(TileScript.TileMode.Dropping);
		myMoveTarget = moveTarget;
	}
	
	private bool DroppedPastTarget(){
		if(transform.position.y <= myMoveTarget.y){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The move ends once any moving axis reaches or passes its target coordinate.
	/// </summary>
	private bool GonePastTarget(){
		if(GetComponent<Rigidbody2D>().velocity.y < 0){
			if(transform.position.y <= myMoveTarget.y){
				return true;
			}
		}
		
		else if(GetComponent<Rigidbody2D>().velocity.y > 0){
			if(transform.position.y >= myMoveTarget.y){
				return true;
			}
		}
		
		if(GetComponent<Rigidbody2D>().velocity.x < 0){
			if(transform.position.x <= myMoveTarget.x){
				return true;
			}
		}
		
		else if(GetComponent<Rigidbody2D>().velocity.x > 0){
			if(transform.position.x >= myMoveTarget.x){
				return true;
			}
		}
		
		return false;
	}
	
	public override string ToString(){
		return GridPosition + " - " + myMode;
	}
	
	public void SetGridPosition(int x, int y){
		GridPosition.x = x;
		GridPosition.y = y;
	}
}
