/*
 * Steps changeSprite through changeList and loops back to the start, each entry with its own wait
 * time.
 */
using UnityEngine;

public class SpriteChangeAnimation : MonoBehaviour {

	[System.Serializable]
	public class ChangeSprite
	{
		public float changeTime = 0.0f;
		public string changeSpriteName;
	}

	public ChangeSprite[] changeList;
	public UISprite changeSprite;

	private float timer = 0.0f;
	private int num = 0;

	void Update () 
	{
		timer += Time.deltaTime;
		// The current entry's changeTime is the wait before the next entry's sprite is shown: with
		// times 1 and 2, the switches come after 1s, then 2s.
		if( changeList[ num ].changeTime <= timer ) 
		{
			timer = 0.0f;
			num++;
			if( changeList.Length <= num ) num = 0;
			changeSprite.spriteName = changeList[ num ].changeSpriteName;
		}
	}
}
