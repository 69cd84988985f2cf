// Stand-in for NGUI's UIPopupList (UI kit): a drop-down list of texts.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// <summary>Whether a drop-down is showing its choices; the host sets it when it opens one.</summary>
	public static bool isOpen;

	public List<string> items = new List<string>();
}
