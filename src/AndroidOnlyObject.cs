/*
 * Component with no members; it adds nothing beyond MonoBehaviour.
 */
using UnityEngine;
using Cross.Android.Future;

public class AndroidOnlyObject : MonoBehaviour {
}
