/*
 * Keeps the instance that last ran Awake, returned as a plain Object.
 */
using UnityEngine;

public class UnityObjectSingleton : MonoBehaviour {

	private static Object instance;
	
	public static Object GetInstance()
	{
		return instance;
	}
	
	void Awake()
	{
		instance = this;
	}
}
