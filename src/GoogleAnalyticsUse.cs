/*
 * Component holding one screen name string, editable per object in the inspector.
 */
using UnityEngine;

public class GoogleAnalyticsUse : MonoBehaviour
{
	public string screenName;
}
