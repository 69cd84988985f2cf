using UnityEngine;

public class RouletteTarget : MonoBehaviour {

    public GameObject itemObject;
    public UISprite itemSprite;
    public UILabel itemNum;
    public UISprite frameSprite;
    Vector3 rot;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // This resets world rotation every frame, so icons stay upright while the board spins or
        // tilts.
        itemObject.gameObject.transform.eulerAngles = Vector3.zero;
    }
}
