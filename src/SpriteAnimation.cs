/*
 * Cycles target's sprite name through animationList, moving one entry each time animationTime
 * elapses.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteAnimation : MonoBehaviour 
{
	public UISprite target;
	public List<string> animationList;
	public float animationTime = 0.0f;
	
	private float timer = 0;
	private int index = 0;
	
	/// <summary>
	/// 更新.
	/// </summary>
	private void Update ()
	{
		timer += Time.deltaTime;
		if( timer >= animationTime )
		{
			timer = 0.0f;
			index++;
			// Index wraps to 0 after the last name; the first change shows entry 1, not entry 0.
			if( index >= animationList.Count) index = 0;
			target.spriteName = animationList[index];
		}
		
	}
}
