/*
 * Holds one GameObject reference, filter, set in the Unity inspector.
 */
using UnityEngine;

public class	InAppPurchaseManagerScript:MonoBehaviour
{
	public GameObject            filter;
}
