// Own code: StageSelectMapBg, one 800-unit background page of the stage select map.
using UnityEngine;

/// <summary>
/// A background page. The map sets which page it shows (bgNo, from 0) and the mode's picture name
/// (bgName, e.g. "map_"); SetSprite shows picture bgName + 1..frameMax, the pictures repeating.
/// </summary>
public class StageSelectMapBg : MonoBehaviour {
	public int bgNo;
	public string bgName;
	public UISprite sprite;

	public void SetSprite() {
		sprite.spriteName = bgName + (bgNo % StageMapManager.CurrentStageMap.frameMax + 1);
	}
}
