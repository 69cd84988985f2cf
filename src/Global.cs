/*
 * Static fields that any code can read or set; this class assigns none.
 */
using UnityEngine;

public class Global : MonoBehaviour {

	public static MonoBehaviour mono;

	public static SceneManager scene;

	public static string deviceId;

	public static string country;

}
