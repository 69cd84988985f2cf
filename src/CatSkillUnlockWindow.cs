// Own code: CatSkillUnlockWindow, the prompt that unlocks a bird's puzzle skill (state07) for diamonds.
using UnityEngine;

/// <summary>
/// スキル解放: opened from a locked skill bird's icon (CatIcon.SelectCatSkill). Its unlock button
/// pays unlockPrice diamonds (which count toward the stamp card, as other diamond purchases do),
/// sets state07 of the bird (ORMAccess.UnlockSkill) and saves; too few diamonds opens
/// shortageWindow. The first such tap also ends the hint balloon on the icons (SaveSkillCatTap).
/// </summary>
public class CatSkillUnlockWindow : MonoBehaviour {

	private const string SaveSkillCatTapKey = "SaveSkillCatTapKey";

	public MessageWindow window;
	public MessageWindow shortageWindow;	// ダイヤ不足
	public UILabel priceLabel;
	public int unlockPrice = 10;			// ダイヤ

	private CatIcon catIcon;

	/// <summary>True once a locked skill bird has been tapped; kept in PlayerPrefs.</summary>
	public bool SaveSkillCatTap {
		get { return PlayerPrefs.GetInt (SaveSkillCatTapKey, 0) == 1; }
		set { PlayerPrefs.SetInt (SaveSkillCatTapKey, value ? 1 : 0); }
	}

	public void OpenUnlockWindow (CatIcon catIcon) {
		this.catIcon = catIcon;
		SaveSkillCatTap = true;
		if (priceLabel != null) {
			priceLabel.text = "x" + unlockPrice;
		}
		window.Open ();
	}

	/// <summary>The window's unlock button.</summary>
	private void Unlock () {
		window.Close ();
		if (catIcon == null || catIcon.item == null) {
			return;
		}
		SaveData save = SaveData.instance;
		if (save.data.diamondPoint < unlockPrice) {
			if (shortageWindow != null) {
				shortageWindow.Open ();
			}
			return;
		}
		save.data.diamondPoint -= unlockPrice;
		save.data.stampPoint += unlockPrice;
		save.oRMAccess.UnlockSkill (ORMAccess.CategoryType.Cat, catIcon.item.item_id, catIcon.item.state03);
		catIcon.item.state07 = 1;
		save.Save ();
	}
}
