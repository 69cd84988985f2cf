/*
 * Loads a TextAsset named bgName followed by bgNo from Resources and converts it to a bilinear
 * texture on a new copy of material. If nothing loads, the object is hidden instead.
 */
using UnityEngine;

public class BackgroundLoader : MonoBehaviour
{
	public bool init;
	public int bgNo;
	public string bgName;
	public Material material;
	public TextAsset bytes;

	void Start ()
	{
		if (init) {
			init = false;
			Set();
		}
	}

	public void Set() {
		// A non-null bytes means an earlier Set created a texture, so the old asset is unloaded
		// and that texture destroyed before loading the next one.
		if (bytes != null) {
			Resources.UnloadAsset(bytes);
			DestroyImmediate (this.gameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture);
		}

		// For example, bgName "bg" with bgNo 3 loads the resource "bg3".
		bytes = Resources.Load (bgName + bgNo, typeof(TextAsset)) as TextAsset;
		if (bytes != null) {
			gameObject.GetComponent<Renderer>().sharedMaterial = Instantiate (material);
			gameObject.GetComponent<Renderer> ().sharedMaterial.mainTexture = Cross.TextureCustom.ToTexture2D (bytes, FilterMode.Bilinear);
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive (false);
		}
	}

	public void Set(int bgNo) {
		this.bgNo = bgNo;
		Set ();
	}
}
