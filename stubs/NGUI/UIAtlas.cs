// Stand-in for NGUI's UIAtlas (UI kit): the sprite sheet a UISprite draws from; the game only passes it around and reads its name.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
