// Stand-in for NGUI's UIInput (UI kit): a text box whose value shows in its label, or the default text while it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose change is being handled; the host sets it around its onChange handlers.</summary>
	public static UIInput current;

	/// <summary>The label that shows the value.</summary>
	public UILabel label;

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>The older name of value.</summary>
	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	/// <summary>The text the label shows while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label == null) return;
		label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
