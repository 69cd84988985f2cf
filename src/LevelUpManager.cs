/*
 * Handles a level-up: LevelUp checks that total stars reach the next level's requirement and then
 * applies it through Create, which grants the reward, raises the saved level and saves. Open,
 * Close and Finish drive the level-up window and its blocking panel. CheckUnlock looks for a
 * configured unlock at the new level and, when one matches, fills the unlock window and fires its
 * side effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUpManager : MonoBehaviour {
	[System.Serializable]
	public class LevelUnlock {
		public int level;
		public string text;
		public string spriteName;
		public GameObject dispObject;
		public bool delete;
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
		public int eventId;
	}

	public GameObject activeFalsePanel;
	public MessageWindow levelUpWindow;
	public UILabel levelText;
	public UILabel itemNumText;
	public UISprite itemSprite;
	public bool levelUp;

	[SerializeField]
	private List<LevelUnlock> levelUnlockList = new List<LevelUnlock>();

	public void LevelUp () {
		var haveStarNum = WorldManager.getStageStarsNumAll();
		if (SaveData.instance.levelMax || SaveData.instance.nextLevel == null || haveStarNum < SaveData.instance.nextLevel.star) {
			return;
		}
        // Set below and not cleared in this class, so later calls on this component return here.
        if (levelUp) {
            return;
        }
        // Reloads level data before Create reads nextLevel; Create reloads again after the
        // increment.
        SaveData.instance.LoadLevel();
		levelUp = true;
        Create();
	}

	private void Create () {
		// Shows e.g. 4 → 5, with ideographic spaces around the arrow.
		levelText.text = SaveData.instance.data.level + "\u3000→\u3000" + (SaveData.instance.data.level + 1);
		if(SaveData.instance.nextLevel != null) {
			itemNumText.text = "x " + SaveData.instance.nextLevel.item_num;
			// Item types other than Diamond and Coin show a count but grant nothing.
			switch((ORMAccessMst.ItemType)SaveData.instance.nextLevel.item_type) {
			case ORMAccessMst.ItemType.Diamond:
				itemSprite.spriteName = "diamond";
				SaveData.instance.data.diamondPoint += SaveData.instance.nextLevel.item_num;
			break;
			case ORMAccessMst.ItemType.Coin:
				itemSprite.spriteName = "coin";
				SaveData.instance.data.coinNum += SaveData.instance.nextLevel.item_num;
				break;
			}
			// Each rewarded level-up also raises chancePoint to at least 5; higher values are
			// kept.
			if(SaveData.instance.data.chancePoint < 5) {
				SaveData.instance.data.chancePoint = 5;
			}
		}
		else {
			itemNumText.text = "x 0";
			itemSprite.gameObject.SetActive(false);
		}
		SaveData.instance.data.level++;
		SaveData.instance.Save();
		SaveData.instance.LoadLevel();
    }

	public void Open () {
		activeFalsePanel.SetActive(true);
		levelUpWindow.Open();
        MainManager.instance.PlaySound(MainManager.SoundType.LevelUp);
	}

	public void Close () {
		levelUpWindow.Close();
	}

	public void Finish () {
		activeFalsePanel.SetActive(false);
	}

	public const string EventFlagKey = "EventFlagKey";
	public const string WeeklyEventFlagKey = "WeeklyEventFlagKey";
	public const string BattleEventFlagKey = "BattleEventFlagKey";

	public MessageWindow levelUpUnlockWindow;
	public UISprite unlockItemSprite;

	/// <summary>
	/// Runs only for saves with newUser equal to 1 while MainManager's catFlag is set. The first
	/// entry at the current level that qualifies wins: eventId 0 always unlocks, while 1, 2 and 3
	/// need the matching event flag and then store that event's PlayerPrefs key. An empty localized
	/// sprite name hides the icon through alpha.
	/// </summary>
	private void CheckUnlock () {
		bool unlockFlag = false;
		if (SaveData.instance.data.newUser == 1 && MainManager.instance.catFlag) {
			for (int i = 0, upper = levelUnlockList.Count; i < upper; i++) {
				if(levelUnlockList[i] == null || levelUnlockList[i].delete) {
					continue;
				}
				if(levelUnlockList[i].level == SaveData.instance.data.level) {
					if(levelUnlockList[i].eventId == 0 || (levelUnlockList[i].eventId == 1 && EventRankingManager.eventflag || levelUnlockList[i].eventId == 2 && WeeklyEventRankingManager.eventflag || levelUnlockList[i].eventId == 3 && BattleEventRankingManager.eventflag)) {
						unlockFlag = true;
						levelUpUnlockWindow.text = LocalizationCustom.Get(levelUnlockList[i].text, LocalizationCustom.LocalizeType.Normal);
						string spriteName = LocalizationCustom.Get(levelUnlockList[i].spriteName, LocalizationCustom.LocalizeType.Normal);
						if(levelUnlockList[i].eventId == 1) {
							PlayerPrefs.SetInt(EventFlagKey,1);
						}
						else if(levelUnlockList[i].eventId == 2) {
							PlayerPrefs.SetInt(WeeklyEventFlagKey,1);
						}
						else if(levelUnlockList[i].eventId == 3) {
							PlayerPrefs.SetInt(BattleEventFlagKey,1);
						}
						if (string.IsNullOrEmpty(spriteName)) {
							unlockItemSprite.alpha = 0f;
						} else {
							unlockItemSprite.spriteName = spriteName;
						}
						if(levelUnlockList[i].dispObject != null) {
							levelUnlockList[i].dispObject.SetActive(true);
						}
						if(levelUnlockList[i].sendObject != null) {
							// DontRequireReceiver stops SendMessage from raising an error when no
							// component handles methodName.
							levelUnlockList[i].sendObject.SendMessage(levelUnlockList[i].methodName, levelUnlockList[i].stringParam, SendMessageOptions.DontRequireReceiver);
						}
						break;
					}
                }
            }
        }
		// With an unlock, the unlock window is flagged to open and the level-up window's close
		// callbacks are dropped.
		if(unlockFlag) {
			levelUpUnlockWindow.openFlag = true;
			levelUpWindow.closeFinishMethodList.Clear();
		}
	}
}
