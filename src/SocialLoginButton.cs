using UnityEngine;

/// <summary>
/// Sets the Facebook label text every frame so it follows a language change.
/// </summary>
public class SocialLoginButton : MonoBehaviour {
	public GameObject facebookActive;
	public UILabel facebookLabel;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		facebookLabel.text = LocalizationCustom.Get("343", LocalizationCustom.LocalizeType.Button);
	}
}
