// Own code: StageIconPack, one map page of stage icons (the Resources prefabs "Stage1".."Stage4").
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of stage icons, bottom first. Init numbers them from startStageNo + 1, sets each up and
/// puts it in the StageIconManager's list at its stage number - 1, so the map can find any
/// stage's icon by number whatever order the pages are made in.
/// </summary>
public class StageIconPack : MonoBehaviour {
	public List<StageIcon> stageIconList = new List<StageIcon>();
	public int startStageNo;					// このページの前までのステージ数
	public StageMapManager stageMapManager;	// アイコンのタップで鳥を動かす (未設定なら動かさない)

	public void Init() {
		StageIconManager manager = gameObject.GetComponentInParent<StageIconManager>(true);
		for (int i = 0; i < stageIconList.Count; i++) {
			StageIcon icon = stageIconList[i];
			icon.stageIndex = startStageNo + i + 1;
			icon.name = icon.stageIndex.ToString();
			icon.stageSelectManager = StageMapManager.stageSelectManager;
			icon.Init();

			while (manager.stageIconList.Count < icon.stageIndex) {
				manager.stageIconList.Add(null);
			}
			manager.stageIconList[icon.stageIndex - 1] = icon;
		}
	}
}
