/*
 * Strips newline characters from this object's UILabel every frame, so later text changes are
 * flattened too.
 */
using UnityEngine;

public class LabelEraseNewLine : MonoBehaviour {
	private UILabel label;
	private string text;

	void Start () {
		label = gameObject.GetComponent<UILabel>();
	}

	void Update () {
		if (label == null) {
			return;
		}
		label.text = label.text.Replace("\n", string.Empty);
	}
}
