// Own code: AchieveBase, one row (frame) of the achievement list (AchieveManager), which claims its reward.
using UnityEngine;

/// <summary>
/// One achievement row. AchieveManager clones it from a template and fills it
/// (SetAchieveFrameContents); its get button claims the reward of a reached milestone.
/// </summary>
public class AchieveBase : MonoBehaviour {
	public AchieveManager achieveManager;
	public AchieveManager.Achieve achieve;	// the milestone shown

	public UISprite itemSprite;				// ごほうび
	public UILabel itemLabel;				// ごほうびの数
	public UILabel conditionLabel;			// 条件の文
	public UILabel conditionNumLabel;		// 進み具合 n/m
	public GameObject getButton;
	public UILabel getButtonLabel;
	public UISprite clearSprite;			// 達成の印

	public bool clearFlag;					// the milestone is reached
	public bool getFlag;					// its reward is already claimed
	[HideInInspector]
	public bool getItem;					// claimed from this row (reset when the row shows another milestone)

	/// <summary>
	/// The get button: grants a reached, unclaimed milestone's reward once, moves its type on to the
	/// next milestone, saves, shows the reward and rebuilds the list.
	/// </summary>
	public void GetAchieveItem() {
		if(achieve == null || !clearFlag || getFlag || getItem) {
			return;
		}
		getItem = true;
		AchieveManager.SetAchieveSaveId(achieve.achieveType, achieve.id + 1);
		BuyDiamondWindow.GetItem(achieve.itemCategory, achieve.itemId, achieve.itemNum, 0, true);
		BuyDiamondWindow.SetSpriteName(achieveManager.getItemSprite, achieve.itemCategory, achieve.itemId, false);
		achieveManager.getItemWindow.Open();
		achieveManager.InsertAchieveFrameList(this);
	}
}
