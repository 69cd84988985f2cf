/*
 * Declares a MonoBehaviour component type with no fields or methods of its own.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class RewardWindow : MonoBehaviour {

}
