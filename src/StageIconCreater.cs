// Own code: StageIconCreater, makes a map page of stage icons that the map creates while scrolling.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Made by StageMapManager when the camera nears a page not made yet. On Start it makes the page
/// from stageIconPack and sets its icons up at once (so the map can find them), then shows them one
/// a frame from the side the camera comes from: bottom first, or top first when the map scrolls
/// down (backFlag).
/// </summary>
public class StageIconCreater : MonoBehaviour {
	public StageIconPack stageIconPack;	// 作るページ (Resourcesのプレハブ)
	public bool backFlag;				// 下へスクロール中に作られた

	private List<StageIcon> hiddenIcons = new List<StageIcon>();

	void Start() {
		StageIconPack pack = Instantiate(stageIconPack);
		pack.transform.parent = transform;
		pack.transform.localPosition = Vector3.zero;
		pack.transform.localScale = Vector3.one;
		pack.gameObject.SetActive(true);
		pack.Init();

		for (int i = 0; i < pack.stageIconList.Count; i++) {
			StageIcon icon = pack.stageIconList[i];
			if (icon.gameObject.activeSelf) {
				icon.gameObject.SetActive(false);
				hiddenIcons.Add(icon);
			}
		}
		if (backFlag) {
			hiddenIcons.Reverse();
		}
	}

	void Update() {
		if (hiddenIcons.Count == 0) {
			enabled = false;
			return;
		}
		hiddenIcons[0].gameObject.SetActive(true);
		hiddenIcons.RemoveAt(0);
	}
}
