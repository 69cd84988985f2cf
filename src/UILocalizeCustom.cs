// Own code: UILocalizeCustom, puts the text table's entry for key on the label or sprite of its object (like NGUI's UILocalize).
using UnityEngine;

/// <summary>
/// On enable, and whenever OnLocalize is called after key changes, the entry of key in
/// LocalizationCustom becomes the text of the object's UILabel or, without a label, the sprite
/// name of its UISprite.
/// </summary>
public class UILocalizeCustom : MonoBehaviour {
	public string key;

	void OnEnable() {
		OnLocalize();
	}

	public void OnLocalize() {
		if(string.IsNullOrEmpty(key)) {
			return;
		}
		UILabel label = GetComponent<UILabel>();
		if(label != null) {
			label.text = LocalizationCustom.Get(key, LocalizationCustom.LocalizeType.Normal);
			return;
		}
		UISprite sprite = GetComponent<UISprite>();
		if(sprite != null) {
			sprite.spriteName = LocalizationCustom.Get(key, LocalizationCustom.LocalizeType.Button);
		}
	}
}
