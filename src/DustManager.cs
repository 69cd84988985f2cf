// Own code: DustManager, one piece of dust in the cage (CageManager.InitDust places them); a tap cleans it.
using UnityEngine;

/// <summary>
/// ゴミ: a tap takes it out of the saved count (data.dustNum) and destroys it, so the care
/// tutorial, which waits for no dust to be left, goes on.
/// </summary>
public class DustManager : MonoBehaviour {

	public BoxCollider boxCollider;

	private void OnClick () {
		SaveData save = SaveData.instance;
		if (save.data.dustNum > 0) {
			save.data.dustNum--;
			save.Save ();
		}
		Destroy (gameObject);
	}
}
