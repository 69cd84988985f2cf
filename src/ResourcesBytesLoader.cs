/*
 * Shows an image loaded from a Resources TextAsset on this object's renderer, and each frame keeps
 * the renderer's queue just below the assigned UIPanel.
 */
using UnityEngine;

public class ResourcesBytesLoader : MonoBehaviour
{
	public bool init;
	public string assetName;
	public Material material;
	public UIPanel uiPanel;
	[SerializeField]
	private Renderer _renderer;

	void Start () {
		if(init) {
			init = false;
			Set(assetName);
		}
	}

	void Update ()
	{
		UpdateQueue();
	}

	/// <summary>
	/// The previous texture is destroyed before being replaced, and a copy of material is made only
	/// if the renderer has none. A missing asset hides the object.
	/// </summary>
	public void Set (string name) {
		assetName = name;
		TextAsset textAsset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if(textAsset != null) {
			Renderer rend = this.gameObject.GetComponent<Renderer>();
			if(rend != null) {
				if (rend.sharedMaterial != null && rend.sharedMaterial.mainTexture != null) {
					Destroy(rend.sharedMaterial.mainTexture);
				}
				if (rend.sharedMaterial == null) {
					rend.sharedMaterial = Instantiate(material) as Material;
				}
				rend.sharedMaterial.mainTexture = Cross.TextureCustom.ToTexture2D(textAsset, FilterMode.Bilinear);
				this.gameObject.SetActive(true);
			}
		}
		else {
			this.gameObject.SetActive(false);
		}
	}

	private void UpdateQueue() {
		if (_renderer == null) {
			_renderer = GetComponent<Renderer>();
		}
		// Skipped while the panel's startingRenderQueue is 3000; otherwise a start of 3100 sets
		// the renderer to 3099.
		if (_renderer == null || _renderer.material == null || uiPanel == null || uiPanel.startingRenderQueue == 3000) {
			return;
		}
		_renderer.material.renderQueue = uiPanel.startingRenderQueue - 1;
	}
}
