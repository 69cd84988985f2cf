// Stand-in for NGUI's UITexture (UI kit): a widget showing a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	/// <summary>Sizes the widget to the texture's pixels.</summary>
	public void MakePixelPerfect()
	{
		if (mTexture == null) return;
		SetDimensions(mTexture.width, mTexture.height);
	}
}
