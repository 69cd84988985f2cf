/*
 * Shows one floating popup for a training reward. Init places the position tween relative to the
 * object's own position and scale, sets the "+amount" label and picks the experience or coin
 * sprite. Update destroys the object once the tween stops.
 */
using UnityEngine;

public class TrainingEffect : MonoBehaviour {
	public TweenPosition tweenPos;
	public UILabel addNumLabel;
	public UISprite sprite;

	public enum EffectType{
		Exp = 0,
		Coin,
	}

	public void Init(EffectType type,int addNum){

		// from and to start as offsets in unscaled units. Both are scaled, then from becomes an
		// absolute start and to is measured from that start.
		tweenPos.from *= gameObject.transform.localScale.x;
		tweenPos.from += gameObject.transform.localPosition;
		tweenPos.to *= gameObject.transform.localScale.x;
		tweenPos.to += tweenPos.from;

		if (addNum > 0) {
						addNumLabel.text = "+" + addNum;
				} else {
						addNumLabel.gameObject.SetActive (false);
				}

		//画像切り替え
		switch(type){
		case EffectType.Exp:
			sprite.spriteName = "ham_level_star";
			break;
		case EffectType.Coin:
			sprite.spriteName = "coin";
			break;
		}
	}

	void Update(){
		if (!tweenPos.enabled) {
			Destroy (this.gameObject);
		}
	}
}
