/*
 * Holds one record row's title and value labels, which RecordManager fills.
 */
using UnityEngine;

public class RecordIndex : MonoBehaviour {
    public UILabel titleText;
    public UILabel valueText;

    void Start() {

    }

    void Update() {

    }
}
