// Stand-in for NGUI's UILabel (UI kit): a widget showing a text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineCount;

	/// <summary>The shown text; null is kept as an empty text.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>The most lines the text may wrap to; 0 for no limit.</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { mMaxLineCount = value; }
	}
}
