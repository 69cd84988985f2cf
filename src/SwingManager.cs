/*
 * Swing furniture that adds roof and board layers to the base furniture sprites and switches
 * between an animated object and a resting one.
 */
using UnityEngine;

public class SwingManager : FurnitureManager {

	public UISprite roof;
	public UISprite roof2;
	public UISprite itemSprite2;
	public UISprite board;
	public UISprite board2;

	public UISprite useHideSprite;

	public GameObject birdAnimationobj;
	public Animator swingAnimator;
	public GameObject swingAnimationobj;
	public GameObject swingStayobj;

	private float sePlayTime;

	// Use this for initialization
	void Start () {
		Init ();
		ChangeSprite (itemNo);
	}

	// Update is called once per frame
	void Update () {
		if (stationaryMove == null || stationaryMove.cageManager == null) {
			return;
		}
		// While a cat is on the swing, sePlayTime counts up and wraps to zero after passing one
		// second.
		if (stationaryMove.cageManager.CheckSwingCat ()) {
			if (sePlayTime > 1.0f) {
				sePlayTime = 0.0f;
			}
			sePlayTime += Time.deltaTime;
		}
	}
	public void Reset(){
	}
	public void End(){
		transform.localScale = Vector3.one;
	}

	public void ChangeSprite (int itemNo) {
		// Roof and board names come from itemNo, so item 3 uses swing_3_2 and swing_3_3. The
		// second copies mirror the first, and itemSprite2 takes the name the base call set.
		base.ChangeSprite (itemNo);

		roof.spriteName = "swing_"+itemNo+"_2";
		roof2.spriteName = roof.spriteName;
		itemSprite2.spriteName = itemSprite.spriteName;
		board.spriteName = "swing_"+itemNo+"_3";
		board2.spriteName = board.spriteName;
	}

	public void AnimationPlay(){
		swingAnimationobj.SetActive (true);
		swingStayobj.SetActive (false);
	}

	public void AnimationEnd(){
		swingAnimationobj.SetActive (false);
		swingStayobj.SetActive (true);
	}
}
