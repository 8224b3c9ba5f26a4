/*
 * Controls one kana tile: it plays a spawn animation, sets its character and background sprite,
 * and on Die plays "tiledie". It reports Dead once that animation stops.
 */
using UnityEngine;

public class WordDisplayerChunk : MonoBehaviour {

    bool dying;

    bool dead;

    public bool Dead
    {
        get { return dead; }
    }

    Transform tileKanaTransform;
    TextMesh tileKanaText;
	// Use this for initialization
	void Start () {
        GetComponent<Animation>().Play("newchunk");
    }
	
	// Update is called once per frame
	void Update () {
        if(dying)
        {
            // Dead becomes true on the first frame after Die when "tiledie" is no longer playing.
            dead = !GetComponent<Animation>().IsPlaying("tiledie");
        }
	}

    public void Die()
    {
        dying = true;
        GetComponent<Animation>().Play("tiledie");
    }

    public void SetPosition(float x, float y)
    {
        transform.position = new Vector2(x, y);
    }

    public void SetKana(int kanaID, bool small)
    {
        // The child lookup happens here because WordDisplayer calls SetKana right after
        // Instantiate, before this tile's Start runs.
        if (tileKanaText == null)
        {
            tileKanaTransform = transform.Find("Tile Kana");
            tileKanaText = tileKanaTransform.GetComponent<TextMesh>();
        }

        tileKanaText.text = GlobalJapanese.KanaList[kanaID];

        // Small kana are moved 0.1 down and 0.1 left and scaled to 0.65.
        if(small)
        {
            Vector3 pos = tileKanaTransform.position;
            pos.x -= 0.1f;
            pos.y -= 0.1f;
            tileKanaTransform.position = pos;
            tileKanaTransform.localScale = new Vector3(0.65f, 0.65f);
        }
    }

    public void SetBackground(WordDisplayer.ChunkState backID)
    {
        // The enum value is the sprite index: Future 0, Curr 1, Done 2.
        GetComponent<SetSprite>().SetTheSprite((int)backID);
    }
}
