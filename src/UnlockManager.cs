/*
 * Shows a reward popup after a stage and can send the player to the cage scene. CheckUnlockItem
 * and CheckUnlockCat read the world mode and stage number, set the title and texts, and may update
 * and save SaveData. Both paths then call OpenUnlockWindow, which picks the sprite atlas, fills
 * the labels and reopens the message window. newCatFlag is shared state: UnlockCat sets it, stage
 * 41 clears it, and GoCage reads it.
 */
using UnityEngine;
using data;

public class UnlockManager : MonoBehaviour {

	/// <summary>
	/// Scratch vector that ChangeUnlockItemSpriteAtlas uses to change only the z of the sprite's
	/// local position.
	/// </summary>
	Vector3 vecTemp = Vector3.zero;

	public MessageWindow unlockWindow;
	public UISprite unlockItemSprite;
	public UILabel unlockItemName;
	public UILabel unlockPowerText;
	public UILabel unlockTitleText;
	public UIAtlas localizeAtlas;
	public UIAtlas atlas;

	public GameObject okButton;
	public GameObject strokeButton;

	/// <summary>
	/// Read by GoCage to decide whether the cat select window should open once the cage scene
	/// loads.
	/// </summary>
	bool newCatFlag = true;

	
	void Awake () {
		
	}

	void Start () {
	}
	
	
	void Update () {
	}

	/// <summary>
	/// With localize false, the current atlas is kept if its name contains AtlasDog or AtlasBird,
	/// and is otherwise reset to atlas.
	/// </summary>
	public void OpenUnlockWindow(string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText, int maxLine, bool localize = false) {

		if (localize) {
			unlockItemSprite.atlas = localizeAtlas;
		} else {
			if(unlockItemSprite.atlas.name.Contains("AtlasDog") == false
				&& unlockItemSprite.atlas.name.Contains("AtlasBird")  == false) {
				unlockItemSprite.atlas = atlas;
			}
		}

		// Passing an empty name keeps the sprite already set. UnlockCat relies on this after
		// ChangeUnlockItemSpriteAtlas has assigned the cat sprite.
		if (unlockItemSpriteName != string.Empty) {
			unlockItemSprite.spriteName = unlockItemSpriteName;
		}
		// The field label unlockItemName receives the second argument. The third argument goes to
		// the power label.
		if (unlockItemName != null) {
			unlockItemName.text = unlockItemItemName;
		}

		// The parameter shadows the field, so this is needed to reach the label.
		this.unlockPowerText.text = unlockPowerText;
		this.unlockPowerText.maxLineCount = maxLine;
		this.unlockPowerText.width = 395;

		// A window that is still open is deactivated before Open is called again, so back-to-back
		// unlocks reuse the same window.
		if (unlockWindow.openFlag) {
			unlockWindow.gameObject.SetActive (false);
		}
		unlockWindow.Open ();
	}

	/// <summary>
	/// The cat sprite is set through BuyDiamondWindow, and then z is pushed to -500.
	/// </summary>
	void ChangeUnlockItemSpriteAtlas(int catNo) {
		BuyDiamondWindow.SetSpriteName(unlockItemSprite, BuyDiamondWindow.Category.Cat, catNo);
		vecTemp = unlockItemSprite.transform.localPosition;
		vecTemp.z = -500;
		unlockItemSprite.transform.localPosition = vecTemp;
	}

	/// <summary>
	/// Runs only in Main or Difficult mode. Stages 17, 7 and 12 each add one of an item count, make
	/// it the default item to use and save.
	/// </summary>
	public void CheckUnlockItem() {

		if (WorldManager.worldMode != WorldManager.Mode.Main && WorldManager.worldMode != WorldManager.Mode.Difficult) {
			return;
		}

		int stage = WorldManager.GetStageNumber();
		string descriptionText = string.Empty;
		string useHowText = string.Empty;
		// One line of power text, raised to 2 for non-Japanese text.
		int maxLine = 1;

		switch (stage) {
			case 17:
				useHowText = LocalizationCustom.Get ("438");
				if (LocalizationCustom.Japanese () == false) {
					maxLine = 2;
				}
				SaveData.instance.data.rainbowPoint += 1;
				StageSelectManager.ItemDefaultUseNo = BlockManager.Type.SameColorRelease;
				unlockTitleText.text = LocalizationCustom.Get ("702");
				// descriptionText is still empty here, so the power label is cleared and the item
				// label shows the how-to text.
				OpenUnlockWindow ("block_19_1", useHowText, descriptionText, maxLine);
				SaveData.instance.Save ();
				break;

			case 7:
				useHowText = LocalizationCustom.Get ("440");
				if (LocalizationCustom.Japanese () == false) {
					maxLine = 2;
				}
				SaveData.instance.data.bombPoint += 1;
				StageSelectManager.ItemDefaultUseNo = BlockManager.Type.Bomb;
				unlockTitleText.text = LocalizationCustom.Get ("702");
				OpenUnlockWindow ("block_16_1", useHowText, descriptionText, maxLine);
				SaveData.instance.Save ();
			break;

			case 12:
				useHowText = LocalizationCustom.Get ("442");
				if (LocalizationCustom.Japanese () == false) {
					maxLine = 2;
				}
				SaveData.instance.data.crossPoint += 1;
				StageSelectManager.ItemDefaultUseNo = BlockManager.Type.CrossRelease;
				unlockTitleText.text = LocalizationCustom.Get ("702");
				OpenUnlockWindow ("block_14_1", useHowText, descriptionText, maxLine);
				SaveData.instance.Save ();
			break;

			case 99999999:
				useHowText = LocalizationCustom.Get ("444");
				if (LocalizationCustom.Japanese () == false) {
					maxLine = 2;
				}
				SaveData.instance.data.movePlus += 1;
				StageSelectManager.ItemDefaultUseNo = BlockManager.Type.AddTime;
				unlockTitleText.text = LocalizationCustom.Get ("702");
				OpenUnlockWindow ("move_plus", useHowText, descriptionText, maxLine);
				SaveData.instance.Save ();
			break;

			case 999998:
				useHowText = LocalizationCustom.Get ("446");
				if (LocalizationCustom.Japanese () == false) {
					maxLine = 2;
				}
				OpenUnlockWindow ("stage_icon_2", useHowText, descriptionText, maxLine);
				SaveData.instance.Save ();
			break;

			case 2:
				// Only in Main mode with catFlag set and no cage started yet. Here the description
				// goes to the item label and the how-to text to the power label.
				if (MainManager.instance.catFlag && SaveData.instance.data.cageStartFlag == false && WorldManager.worldMode == WorldManager.Mode.Main) {
					descriptionText = LocalizationCustom.Get ("448");
					useHowText = LocalizationCustom.Get ("449");
					OpenUnlockWindow ("cat_face", descriptionText, useHowText, maxLine);
					SaveData.instance.Save ();
				}
				break;

			case 41:
				// Clearing newCatFlag means GoCage will not open cat select after this popup. The
				// image comes from localizeAtlas, and a PlayerPrefs key is set.
				if (MainManager.instance.catFlag && WorldManager.worldMode == WorldManager.Mode.Main) {
					newCatFlag = false;
					descriptionText = LocalizationCustom.Get ("725");
					useHowText = LocalizationCustom.Get ("726");
					strokeButton.SetActive (true);
					unlockItemSprite.transform.localPosition = new Vector3 (-90, -45, -50);
					unlockItemSprite.SetDimensions (110, 110);
					OpenUnlockWindow (LocalizationCustom.Japanese () ? "extension_jp" : "extension", descriptionText, useHowText, maxLine, true);
					SaveData.instance.Save ();
					PlayerPrefs.SetInt ("FirstCageBigKey", 1);
				}
			break;
		}
	}

	/// <summary>
	/// Main mode only. InitMstCat looks up the cat for this stage, and the popup appears only if
	/// the user item lookup returns a record for that cat's image_id.
	/// </summary>
	public void CheckUnlockCat() {

		if (WorldManager.worldMode != WorldManager.Mode.Main) {
			return;
		}

		int stage = WorldManager.GetStageNumber();
		Mst_Cat mstCat = null;

		StageModeManager.InitMstCat (ref mstCat, stage);

		if (mstCat != null) {
			Tbl_User_Item dataItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, mstCat.image_id, 0);
			if (dataItem != null) {
				UnlockCat (mstCat.image_id);
			}
		}
	}

	/// <summary>
	/// Resizes and moves the sprite, sets the cat sprite, then opens the window with an empty
	/// sprite name so that sprite is kept, using two text lines.
	/// </summary>
	public void UnlockCat(int catNo) {
		string descriptionText = string.Empty;
		string useHowText = string.Empty;

		strokeButton.SetActive (true);
		newCatFlag = true;

		unlockItemSprite.transform.localPosition = new Vector3 (-90, -45, -50);
		unlockItemSprite.SetDimensions (110, 110);

		unlockTitleText.text = LocalizationCustom.Get ("703");
		useHowText = LocalizationCustom.Get ("450");
		descriptionText = LocalizationCustom.Get ("451");
		ChangeUnlockItemSpriteAtlas (catNo);
		OpenUnlockWindow (string.Empty, useHowText, descriptionText, 2, false);

	}

	/// <summary>
	/// Loads the Cage scene, first setting CatSelectOpenFlag when newCatFlag is still true.
	/// </summary>
	void GoCage() {
		if (newCatFlag) {
			CatSelectWindow.CatSelectOpenFlag = true;
		}
		SceneManager2.instance.Load ("Cage");
	}
}
