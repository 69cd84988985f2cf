/*
 * Holds a trophy row's title label and the icon whose alpha RecordManager sets.
 */
using UnityEngine;

public class TrophyIndex : MonoBehaviour {
    public UILabel titleText;
    public UISprite trophy;

    void Start() {

    }

    void Update() {

    }
}
