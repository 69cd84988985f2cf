/*
 * Holds a rain drop's sprite and the fall speed that Rain assigns.
 */
using UnityEngine;

public class RainDrop : MonoBehaviour {
	public UISprite sprite;
	public float speed;
}
