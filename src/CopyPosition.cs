/*
 * Each frame, makes one object follow another's local position and rotation; scale is not copied.
 */
using UnityEngine;

public class CopyPosition : MonoBehaviour {
    public GameObject baseObject;
    public GameObject copyObject;

	void Update () {
        copyObject.transform.localPosition = baseObject.transform.localPosition;
        copyObject.transform.localRotation = baseObject.transform.localRotation;
	}
}
