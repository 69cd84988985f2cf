// Own code: EventRankingManagerBase, what the race, No.3 (battle) and guild event windows share: the event and its rewards from their endpoints, the how-to and gift texts.
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Start asks InfoUrl for the current event (the weekly event's answer shape). An event with
/// activeFlag 1 or more sets EventId, eventflag and eventButtonCollider, fills the how-to text and
/// loads its rewards from RewardsUrl into rows cloned from rewardIndexOriginal; otherwise EventId
/// is -1 and the button shows "in preparation". T is the subclass, so each event keeps its own
/// statics.
/// </summary>
public abstract class EventRankingManagerBase<T> : MonoBehaviour where T : EventRankingManagerBase<T> {
	/// <summary>The running event's id; -1 when there is none.</summary>
	public static int EventId = -1;
	/// <summary>True while an event runs.</summary>
	public static bool eventflag = false;

	public bool eventButtonCollider = false;
	public MessageWindow eventWindow;
	public MessageWindow rankingWindow;
	public UILabel informationLabel;
	public RewardIndex rewardIndexOriginal;

	protected abstract string InfoUrl { get; }
	protected abstract string RewardsUrl { get; }

	private WeeklyEventRankingManager.EventInformation.EventInfoDto eventInfoDto = null;
	private WeeklyEventRankingManager.EventReward eventReward = null;
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();
	private const float rewardIndexHeight = 77f;

	void Start() {
		if(rewardIndexOriginal != null) {
			rewardIndexOriginal.gameObject.SetActive(false);
		}
		CheckEvent();
	}

	void CheckEvent() {
		JsonOperation jo = JsonManager.Create(InfoUrl, CheckEventSuccess, CheckEventFailure, null, "device_id", Global.deviceId);
		if(jo == null) {
			CheckEventFailure(null);
			return;
		}
		jo.Start();
	}

	void CheckEventSuccess(JsonOperation jo) {
		WeeklyEventRankingManager.EventInformation info = jo.GetJson<WeeklyEventRankingManager.EventInformation>();
		WeeklyEventRankingManager.EventInformation.EventInfoDto dto = null;
		if(info != null) {
			dto = (info.eventInfoBean != null) ? info.eventInfoBean : info.eventInfoBean2;
		}
		if(dto == null || dto.activeFlag < 1) {
			CheckEventFailure(null);
			return;
		}
		eventInfoDto = dto;
		EventId = dto.eventId;
		eventflag = true;
		eventButtonCollider = true;
		SetHowToLabel();
		LoadReward();
	}

	void CheckEventFailure(JsonOperation jo) {
		eventInfoDto = null;
		EventId = -1;
		eventflag = false;
		eventButtonCollider = false;
	}

	void LoadReward() {
		JsonOperation jo = JsonManager.Create(RewardsUrl, LoadRewardSuccess, null, null, new string[] { "device_id", Global.deviceId, "event_id", EventId.ToString() });
		if(jo != null) {
			jo.Start();
		}
	}

	void LoadRewardSuccess(JsonOperation jo) {
		WeeklyEventRankingManager.EventReward reward = jo.GetJson<WeeklyEventRankingManager.EventReward>();
		if(reward == null || reward.eventRewardList == null) {
			return;
		}
		eventReward = reward;
		CreateRewardIndex();
		SetGiftLabel();
	}

	/// <summary>One row per reward, stacked downward from the template.</summary>
	void CreateRewardIndex() {
		for(int i = 0; i < rewardIndexList.Count; i++) {
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();
		if(rewardIndexOriginal == null) {
			return;
		}
		for(int i = 0; i < eventReward.eventRewardList.Length; i++) {
			WeeklyEventRankingManager.EventReward.EventRewardDto dto = eventReward.eventRewardList[i];
			if(dto == null) {
				continue;
			}
			RewardIndex input = Instantiate(rewardIndexOriginal);
			input.transform.parent = rewardIndexOriginal.transform.parent;
			input.transform.localScale = rewardIndexOriginal.transform.localScale;
			input.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
			input.gameObject.SetActive(true);
			input.id = dto.id;
			input.presentType = dto.presentCatId;
			input.presentId = dto.presentId;
			input.elementVolume = dto.presentVolume;
			input.getCountLabel.text = input.elementVolume.ToString();
			BuyDiamondWindow.SetSpriteName(input.icon, (BuyDiamondWindow.Category)input.presentType, input.presentId, false);
			if(string.IsNullOrEmpty(input.icon.spriteName)) {
				BuyDiamondWindow.NotSupport(input.icon, input.itemNameLabel);
			}
			rewardIndexList.Add(input);
		}
	}

	/// <summary>The event's name, period and descriptions in the player's language.</summary>
	public void SetHowToLabel() {
		if(eventInfoDto == null || informationLabel == null) {
			return;
		}
		if(LocalizationCustom.Japanese()) {
			informationLabel.text = eventInfoDto.eventName + "\n\n◆" +
				"イベント期間" + ":\n" + eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n" +
				(!string.IsNullOrEmpty(eventInfoDto.description01) ? "◆説明:\n" + eventInfoDto.description01 + "\n\n" : string.Empty) +
				(!string.IsNullOrEmpty(eventInfoDto.description02) ? "◆ルール:\n" + eventInfoDto.description02 + "\n\n" : string.Empty) +
				(!string.IsNullOrEmpty(eventInfoDto.description03) ? "◆注意事項:\n" + eventInfoDto.description03 + "\n\n" : string.Empty);
		} else {
			informationLabel.text = eventInfoDto.eventNameEn + "\n\n" +
				"Event period" + ":\n" + eventInfoDto.ttlStartDatetimeEn + " ～ " + eventInfoDto.ttlEndDatetimeEn + "\n\n" +
				(!string.IsNullOrEmpty(eventInfoDto.description01En) ? "◆Information:\n" + eventInfoDto.description01En + "\n\n" : string.Empty) +
				(!string.IsNullOrEmpty(eventInfoDto.description02En) ? "◆Rule:\n" + eventInfoDto.description02En + "\n\n" : string.Empty) +
				(!string.IsNullOrEmpty(eventInfoDto.description03En) ? "◆Notes:\n" + eventInfoDto.description03En + "\n\n" : string.Empty);
		}
	}

	/// <summary>Each reward row's rank range ("626" start "465" ～ end "465") and item name.</summary>
	public void SetGiftLabel() {
		if(eventReward == null || eventReward.eventRewardList == null) {
			return;
		}
		string temp = LocalizationCustom.Get("626");
		string returnWord = LocalizationCustom.Get("465");
		int row = 0;
		for(int i = 0; i < eventReward.eventRewardList.Length && row < rewardIndexList.Count; i++) {
			WeeklyEventRankingManager.EventReward.EventRewardDto dto = eventReward.eventRewardList[i];
			if(dto == null) {
				continue;
			}
			RewardIndex index = rewardIndexList[row++];
			index.getRankLabel.text = temp + dto.ptNeededStart + returnWord + " ～ " + dto.ptNeededEnd + returnWord;
			index.itemNameLabel.text = LocalizationCustom.Japanese() ? dto.description : dto.descriptionEn;
		}
	}
}
