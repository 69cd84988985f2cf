using UnityEngine;

public class Palette : MonoBehaviour {

	public UISprite check;
	public int mode;

	public static int SelectMode;

	// Use this for initialization
	void Start () {
		// Every Palette sets this on Start, so selection resets to mode 1 whenever the editor
		// opens.
		SelectMode = 1;
	}
	
	// Update is called once per frame
	void Update () {
		// Shows the check mark only on the palette whose mode is currently selected.
		if(SelectMode == mode){
			check.gameObject.SetActive(true);
		}else{
			check.gameObject.SetActive(false);
		}
	}

	void OnClick(){
		SelectMode = mode;
	}
}
