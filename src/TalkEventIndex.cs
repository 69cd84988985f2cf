using UnityEngine;

/// <summary>
/// Holds references to a face sprite, a talk label and an OK button; it has no behaviour of its
/// own.
/// </summary>
public class TalkEventIndex : MonoBehaviour {

	public UISprite faceSprite;
	public UILabel talkLabel;
	public TouchMessage okButton;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
