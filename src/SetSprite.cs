/*
 * Replaces this object's sprite with Sprites[index], fetching the renderer on every call.
 */
using UnityEngine;

public class SetSprite : MonoBehaviour {
	public Sprite[] Sprites;
	
	SpriteRenderer spriteRenderer;
	
	public void SetTheSprite(int index){
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = Sprites[index];
	}
}
