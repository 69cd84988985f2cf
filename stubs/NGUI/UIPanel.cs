// Stand-in for NGUI's UIPanel (UI kit): the group that draws widgets under it, with its own alpha, depth, render queue and clip area.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector2 mClipOffset;
	[SerializeField] Vector4 mClipRegion;

	/// <summary>The render queue the panel's draw calls start at.</summary>
	public int startingRenderQueue = 3000;

	/// <summary>The panel's alpha, kept within 0 and 1.</summary>
	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>How far the clip area is moved from its base, as a scroll view moves it.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The clip area: x and y its centre, z and w its width and height.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRegion; }
		set { mClipRegion = value; }
	}

	/// <summary>The older name of the clip area.</summary>
	public Vector4 clipRange
	{
		get { return mClipRegion; }
		set { mClipRegion = value; }
	}
}
