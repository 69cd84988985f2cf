// Own code: StageIcon, one stage's icon on the stage select map (lock, stars, bird and treasure); a tap opens the ready window.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage on the map. Init shows it locked until the stage before is cleared, lights its stars
/// from the saved result and finds the bird that clearing it gives. The treasure is set on the
/// icon in the map. A tap on a reached stage asks the stage select to open its ready window.
/// </summary>
public class StageIcon : MonoBehaviour {
	public int stageIndex;					// ステージ番号 (1から)
	public int imageIndex;					// 旧マップの絵の番号 (0 = プレハブの絵のまま)
	public StageSelectManager stageSelectManager;

	public UISprite sprite;					// ステージの絵
	public UISprite lockIcon;				// 未到達の鍵
	public UILabel numLabel;				// ステージ番号
	public List<UISprite> stars = new List<UISprite>();	// 獲得した星

	// | お宝 |
	public bool treasureFlag;
	public BuyDiamondWindow.Category treasureCategory;
	public int treasureId;
	public int treasureNum;

	// | 鳥 |
	public bool catFlag;					// クリアで鳥がもらえるステージ
	public int catNo;						// その鳥 (Mst_Cat.image_id)
	public bool openFlag;					// その鳥をもう持っている

	/// <summary>
	/// Shows the stage as the saved results have it. A stage past the mode's last one is hidden.
	/// In the normal world the bird is the master's bird whose stage_no is this stage.
	/// </summary>
	public void Init() {
		if (stageIndex > WorldManager.GetStageTotal()) {
			gameObject.SetActive(false);
			return;
		}

		bool reached = Reached();
		lockIcon.gameObject.SetActive(!reached);
		sprite.gameObject.SetActive(reached);
		if (imageIndex > 0) {
			sprite.spriteName = "stage_icon_" + imageIndex;
		}
		if (numLabel != null) {
			numLabel.text = stageIndex.ToString();
		}

		List<int> stageStars = WorldManager.GetStageStars();
		int starNum = stageIndex <= stageStars.Count ? stageStars[stageIndex - 1] : 0;
		for (int i = 0; i < stars.Count; i++) {
			stars[i].gameObject.SetActive(i < starNum);
		}

		if (WorldManager.worldMode == WorldManager.Mode.Normal) {
			catFlag = false;
			List<Mst_Cat> mstCats = SaveData.instance.mst_catList;
			for (int i = 0; i < mstCats.Count; i++) {
				if (mstCats[i].stage_no == stageIndex) {
					catFlag = true;
					catNo = mstCats[i].image_id;
					break;
				}
			}
		}
		if (catFlag) {
			List<Tbl_User_Item> owned = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat, catNo);
			openFlag = owned != null && owned.Count > 0;
		}
	}

	/// <summary>The stage is open: every stage before it is cleared.</summary>
	private bool Reached() {
		return stageIndex <= WorldManager.GetStageStarsCount() + 1;
	}

	/// <summary>Makes this the current stage of the mode (the ready window reads it).</summary>
	public void SetStageData() {
		WorldManager.SetStageNumber(stageIndex);
	}

	/// <summary>The bird's name and its description, for the ready window.</summary>
	public string GetDescriptionText() {
		List<Mst_Cat> mstCats = SaveData.instance.mst_catList;
		for (int i = 0; i < mstCats.Count; i++) {
			if (mstCats[i].image_id == catNo) {
				string name = LocalizationCustom.Japanese() ? mstCats[i].name : mstCats[i].name_en;
				return name + "\n" + LocalizationCustom.Get(mstCats[i].description);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// NGUI's tap. A locked stage does nothing; otherwise the stage select opens the ready window
	/// in its Update, and the map's bird walks to the icon.
	/// </summary>
	void OnClick() {
		if (!Reached()) {
			return;
		}
		stageSelectManager.targetStageIcon = this;
		StageSelectManager.ReadyWindowStartOpen = true;

		StageIconPack pack = GetComponentInParent<StageIconPack>();
		if (pack != null && pack.stageMapManager != null) {
			Transform manager = pack.stageMapManager.stageIconManager.transform;
			pack.stageMapManager.MoveCatIconPoint(manager.InverseTransformPoint(transform.position));
		}
	}
}
