/*
 * Holds the sprites, labels and objects that one login bonus entry shows; pointOn gives every
 * sprite in point the same fixed orange color, with alpha at 1.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// ログインボーナスのベース
/// </summary>
///
public class LoginBonusBase:MonoBehaviour {

	public UISprite icon;
	public UISprite frame;
	public UISprite check;
	public UILabel desLabel;
	public UILabel iconLabel;
	public GameObject NextLine_Down;
	public GameObject NextLine_Up;
	public GameObject itemNumFrame;
	
	public List<UISprite> point;

	public void pointOn(){
		for (int i =0;i<point.Count;i++){
			point[i].color = new Color(1.0f,0.3529412f,0.019607844f);
		}
	}
}
