/*
 * Mirrors one label's text into another label every frame.
 */
using UnityEngine;

public class CopyText : MonoBehaviour {
    public UILabel original;
    public UILabel copy;

    void Update() {
        copy.text = original.text;
    }
}
