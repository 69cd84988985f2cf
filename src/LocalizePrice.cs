using UnityEngine;

/// <summary>
/// Picks the price sprite by country.
/// </summary>
public class LocalizePrice : MonoBehaviour {
    public UISprite sprite;
    public string spriteNameJp;
    public string spriteNameEn;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // "JP" selects the Japanese sprite and any other value the English one. It is re-read
        // every frame.
        sprite.spriteName = Global.country == "JP" ? spriteNameJp : spriteNameEn;
	}
}
