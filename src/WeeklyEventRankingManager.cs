/*
 * Drives the weekly event panel. Start asks the server for event information, and
 * CheckEventSuccess decides whether the event can be played. It stores the event id in static
 * fields, clamps the stage parameters and opens the Gift tab. The tabs switch among how-to text,
 * the ranking and the reward list. Ranking and reward data are fetched through JsonManager and
 * kept in static caches, so reopening the panel reuses them until the event changes, a score is
 * saved or reloadTime seconds pass. Ranking rows are a pool of at most RankMax clones that Switch
 * recycles while the panel scrolls, rewriting their text from topIndex, and SetEventData hands the
 * chosen parameters to the stage code.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa;
using ObveZa.MonoBehaviour.WWW;
using ObveZa.MonoBehaviour.WWW.Json;
using ObveZa.Basic;


/// <summary>
/// イベントランキング
/// </summary>
public class WeeklyEventRankingManager : MonoBehaviour
{
	/// <summary>
	/// 今週イベントランキングのリスト
	/// </summary>
	private static RankListEvent eventRankList = null;
	/// <summary>
	/// 先週イベントランキングのリスト
	/// </summary>
	private static RankListEvent eventRankListLastWeek = null;
	/// <summary>
	/// 現在のランキングリスト格納
	/// </summary>
	private RankListEvent tempRankList = null;

	/// <summary>
	/// Scroll panel whose movement Switch tracks each frame and InitPanel resets.
	/// </summary>
	[SerializeField]
	private UIPanel panel;
	/// <summary>
	/// A row whose world y rises above this object is recycled to the bottom while scrolling up.
	/// </summary>
	[SerializeField]
	private GameObject limitTop;
	/// <summary>
	/// A row whose world y drops below this object is recycled to the top while scrolling down.
	/// </summary>
	[SerializeField]
	private GameObject limitBottom;
	/// <summary>
	/// ランキング順位の最大表示数
	/// </summary>
	private const int RankMax = 20;
	/// <summary>
	/// 現在のデータの先頭のランキング順位（インデックス）
	/// </summary>
	private int topIndex = 0;

	/// <summary>
	/// Captured in Start so InitPanel can restore the panel's starting clip offset after any
	/// scrolling.
	/// </summary>
	private Vector2 clipOffset;

	/// <summary>
	/// Set true by CheckEventSuccess when a usable event is found and false by CheckEventFailure.
	/// </summary>
	public static bool eventflag = false;
	public bool eventButtonCollider = false;
	public UISprite eventButtonLockSprite;
	public UISprite eventButtonLevelLockSprite;
	public GameObject playEventButtonLock;
	public BreathMove playEventButtonBreathMove;
	public BoxCollider playEventButtonCollider;
	public GameObject baloon;
	public UILabel baloonLabel;
	public GameObject finger;

	private EventInformation eventInfoCheck = null;
	private EventInformation.EventInfoDto eventInfoDto = null;

	/// <summary>
	/// True until the server reports a non-zero isTtlStart; it drives the lock overlay, breathing
	/// animation and collider of the play button together.
	/// </summary>
	private bool eventPlayLock = true;
	/// <summary>
	/// Chooses between the stage-event branch and the score branch in SetGiftLabel and
	/// SetEventData; both shown assignments set it false.
	/// </summary>
	private bool stageEventFlag = false;
	/// <summary>
	/// -1 means no usable event; LoadWebDataStar and LoadWebDataReward go straight to their failure
	/// paths in that case.
	/// </summary>
	public static int EventId = -1;
	/// <summary>
	/// Last event id for which the caches were kept; when the server reports a different id, the
	/// reward and ranking caches are cleared.
	/// </summary>
	public static int EventIdTemp = -1;
	private int eventDataNo = -1;
	/// <summary>
	/// Set when rankingType02 is 2 and passed to StageModeManager by SetEventData.
	/// </summary>
	private bool accumulationEventFlag = false;
	/// <summary>
	/// LoadWebDataRewardSuccessOldMapEvent treats values above 8 as not playable.
	/// </summary>
	private int eventStageNo = -1;
	private const string EventBaloonFlagKey = "WeeklyEventBaloonFlagKey";
	/// <summary>
	/// True while the stored event id differs from EventId; for example, stored 12 and current 13
	/// gives true. Setting true stores the current id so it reads false until the event changes,
	/// and setting false does nothing.
	/// </summary>
	public static bool EventBaloonFlag {
		get {
			return (PlayerPrefs.GetInt(EventBaloonFlagKey, 0) == EventId) ? false : true;
		}
		set {
			if (value) {
				PlayerPrefs.SetInt(EventBaloonFlagKey, EventId);
			}
		}
	}
	/// <summary>
	/// Reset to false when a save request starts and set true by its success callback;
	/// CheckEventSuccess resends the stored score while it is false.
	/// </summary>
	public static bool SaveSuccess = false;

	/// <summary>
	/// PlayerPrefs flag that stays 0 until OpenWindow shows the help once; it also controls the
	/// newObj marker.
	/// </summary>
	private string WeeklyFirstKey = "WeeklyFirstKey";

	/// <summary>
	/// Does nothing in the Cage scene or in Event1 world mode. clipOffset is read before any
	/// InitPanel call, and CheckEventFailure puts the UI into its locked state before CheckEvent's
	/// asynchronous reply can unlock it.
	/// </summary>
	void Start()
	{
		if (Application.loadedLevelName == "Cage") return;
		if (WorldManager.worldMode == WorldManager.Mode.Event1) return;
		clipOffset = panel.clipOffset;
		CheckEventFailure();
		CheckEvent();
		StartTab();
		StartMessageWindow();

		// The level lock is shown only over an active event lock, and only for a new user (newUser
		// == 1) below level 9.
		if (eventButtonLockSprite.gameObject.activeSelf) {
			eventButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 9);
		} else {
			eventButtonLevelLockSprite.gameObject.SetActive(false);
		}

		newObj.SetActive(PlayerPrefs.GetInt(WeeklyFirstKey, 0) == 0);
	}
	/// <summary>
	/// Reloads the ranking for whichever week is currently selected.
	/// </summary>
	void SetRankingWeek()
	{
		SetRanking(lastWeek);
	}

	void SetRankingLastWeek()
	{
		SetRanking(true);
	}

	void SetRankingThisWeek()
	{
		SetRanking(false);
	}

	/// <summary>
	/// touchFlag blocks repeated taps until SetRankingData or LoadWebDataFailure clears it.
	/// lastWeek is set before rankList is read because the property picks its cache by that flag.
	/// Example: success at 10:00:00 and a tap at 10:10:01 gives 601 s &gt; 600, so both weeks'
	/// caches are dropped and refetched.
	/// </summary>
	void SetRanking(bool lastWeek)
	{
		if (touchFlag) return;
		touchFlag = true;
		this.lastWeek = lastWeek;
		if (rankList != null) {
			if ((System.DateTime.Now - successTime).TotalSeconds > reloadTime) SetRankListNull();
		}
		// Scroll state is reset before the rows are rebuilt, so topIndex starts again at rank 1.
		InitPanel();
		LoadWebDataStar();
	}

	void Update()
	{
		UpdateMessageWindow();
		UpdateEventButton();
		Switch();
	}

	/// <summary>
	/// Routes reads and writes to one of the two static caches by lastWeek, so the week flag must
	/// be set before any access.
	/// </summary>
	RankListEvent rankList {
		get {
			if (lastWeek) {
				return eventRankListLastWeek;
			} else {
				return eventRankList;
			}
		}
		set {
			if (lastWeek) {
				eventRankListLastWeek = value;
			} else {
				eventRankList = value;
			}
		}
	}

	/// <summary>
	/// Clears both week caches and RankingManager.badgeRankList. It runs on expiry, on an event
	/// change and after each score save, so the next view fetches fresh data.
	/// </summary>
	static void SetRankListNull()
	{
		eventRankList = null;
		eventRankListLastWeek = null;
		RankingManager.badgeRankList = null;
	}

	/// <summary>
	/// ランキング順位を表示するオブジェクトの生成
	/// </summary>
	public void CreateIndexList()
	{
		tempRankList = rankList;
		if (tempRankList == null) return;
		// Old clones are destroyed before new ones are made, so rows never pile up across reloads.
		for (int i = 0; i < indexList.Count; i++) GameObject.Destroy(indexList[i].gameObject);
		indexList.Clear();
		// The template is activated so its clones start active; Switch returns early while any row
		// is inactive.
		if (!indexOriginal.gameObject.activeSelf) indexOriginal.gameObject.SetActive(true);

		rankNum = tempRankList.eventRankList.Length;
		// Only RankMax rows are built; for example, 35 entries give 20 rows, and later ranks are
		// shown by recycling rows in Switch.
		if (rankNum > RankMax) rankNum = RankMax;
		for (int i = 0; i < rankNum; i++) {
			// Entries with a zero score get no row.
			if (tempRankList.eventRankList[i].userValue == 0) {
				continue;
			}
			GameObject go = (GameObject)Instantiate(indexOriginal.gameObject);
			go.transform.parent = indexOriginal.transform.parent;
			go.transform.localPosition = indexOriginal.transform.localPosition;
			go.transform.localScale = indexOriginal.transform.localScale;
			indexList.Add(go.GetComponent<RankingIndex>());
			if (tempRankList.eventRankList[i] != null) {
				indexList[i].name = "Index_" + i;
				indexList[i].playerName.text = tempRankList.eventRankList[i].userName;
				indexList[i].rank.text = (i + 1).ToString() + "th";
				indexList[i].date.text = tempRankList.eventRankList[i].updateDatetime;
				indexList[i].point.text = tempRankList.eventRankList[i].userValue.ToString() + string.Empty;
				indexList[i].country.text = tempRankList.eventRankList[i].countryCode;
				indexList[i].countrySprite.spriteName = tempRankList.eventRankList[i].countryCode.ToUpper();
			}
			vecTemp = indexList[i].transform.localPosition;
			vecTemp.y = indexOriginal.transform.localPosition.y + i * indexHeight;
			indexList[i].transform.localPosition = vecTemp;
		}

		// The self row is filled only when the server returned a self record with a deviceId. Its
		// rank text is blank when userRank is 0 or less, and the row is hidden in both branches.
		if (tempRankList.selfRankDto != null && tempRankList.selfRankDto.deviceId != null) {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			indexSelf.rank.text = (tempRankList.selfRankDto.userRank > 0) ? tempRankList.selfRankDto.userRank + "th" : string.Empty;
			indexSelf.date.text = tempRankList.selfRankDto.updateDatetime;
			indexSelf.point.text = tempRankList.selfRankDto.userValue.ToString() + string.Empty;
			indexSelf.country.text = tempRankList.selfRankDto.countryCode;
			indexSelf.countrySprite.spriteName = tempRankList.selfRankDto.countryCode.ToUpper();
			indexSelf.gameObject.SetActive(false);
		} else {
			indexSelf.playerName.text = tempRankList.selfRankDto.userName;
			indexSelf.rank.text = string.Empty;
			indexSelf.date.text = string.Empty;
			indexSelf.point.text = "0";
			indexSelf.country.text = string.Empty;
			indexSelf.gameObject.SetActive(false);
		}

		// The template is hidden again after cloning so only the clones show.
		indexOriginal.gameObject.SetActive(false);
	}

	public MessageWindow eventWindow;
	public UISprite howToTabSprite;
	public UISprite howToTabLabelSprite;
	public UISprite giftTabSprite;
	public UISprite giftTabLabelSprite;
	public UISprite rankTabSprite;
	public UISprite rankTabLabelSprite;

	/// <summary>
	/// Max is the starting value, meaning no tab is selected, so the first SwitchTab call to any
	/// tab goes ahead.
	/// </summary>
	private enum TabMode
	{
		HowTo,
		Star,
		Gift,
		Max,
	}
	private TabMode tabMode = TabMode.Max;

	void StartTab()
	{
		rewardIndexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// A tap on the tab that is already open returns early. Otherwise the other tabs are hidden and
	/// the new tab's data is loaded; HowTo reuses the information fetched by CheckEvent instead of
	/// sending a request.
	/// </summary>
	void SwitchTab(string tabName)
	{
		switch (tabName) {
		case "HowTo":
			if (tabMode == TabMode.HowTo) return;
			tabMode = TabMode.HowTo;
			hideOtherTab(howToTabSprite.gameObject);
			LoadWebDataInformationSuccess();
			break;
		case "Star":
			if (tabMode == TabMode.Star) return;
			tabMode = TabMode.Star;
			hideOtherTab(rankTabSprite.gameObject);
			InitPanel();
			LoadWebDataStar();
			break;
		case "Gift":
			if (tabMode == TabMode.Gift) return;
			tabMode = TabMode.Gift;
			hideOtherTab(giftTabSprite.gameObject);
			LoadWebDataReward();
			break;
		}
	}

	public GameObject newObj;

	public HelpManager helpManager;

	public TicketExchangeWindow ticketExchangeWindow;

	/// <summary>
	/// On the first open only, shows the help and stores the flag, so the newObj marker stays
	/// hidden from then on.
	/// </summary>
	void OpenWindow()
	{
		if (PlayerPrefs.GetInt(WeeklyFirstKey, 0) == 0) {
			helpManager.OpenHelp();
			PlayerPrefs.SetInt(WeeklyFirstKey,1);
			newObj.SetActive(false);
		}
	}

	/// <summary>
	/// Switches the on and off sprites of the how-to and gift tabs and hides their windows when
	/// they are not selected. The ranking window is closed through openFlag rather than being
	/// deactivated.
	/// </summary>
	void hideOtherTab(GameObject mainObject)
	{
		if (mainObject != howToTabSprite.gameObject) {
			howtoOn.SetActive(false);
			howtoOff.SetActive(true);
			if (informationWindow)  informationWindow.SetActive(false);
		} else {
			howtoOn.SetActive(true);
			howtoOff.SetActive(false);
		}
		if (mainObject != rankTabSprite.gameObject) {
			if (rankingWindow) rankingWindow.openFlag = false;
		}
		if (mainObject != giftTabSprite.gameObject) {
			giftOn.SetActive(false);
			giftOff.SetActive(true);
			if (rewardWindow)   rewardWindow.SetActive(false);
		} else {
			giftOn.SetActive(true);
			giftOff.SetActive(false);
		}
	}

	/// <summary>
	/// With no event it takes the failure path, which releases touchFlag. A cached list is shown
	/// without a request. Otherwise the request uses type_id "1" for last week and "0" for this
	/// week, under a loading message that blocks touches.
	/// </summary>
	void LoadWebDataStar()
	{
		if (EventId < 0) {
			LoadWebDataFailure(null);
			return;
		}
		if (rankList != null) {
			SetRankingData();
			return;
		}
		JsonOperation jo = JsonManager.Create(URL.WLoadEventUserRank, LoadWebDataSuccess, LoadWebDataFailure, null, "device_id", Global.deviceId, "event_id", EventId.ToString(), "type_id", lastWeek ? "1" : "0");
		jo.Start();
		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// A reply that does not parse is handled as a failure. successTime is static and is set only
	/// on a parsed result, and both weeks' caches share it.
	/// </summary>
	void LoadWebDataSuccess(JsonOperation jo)
	{
		rankList = jo.GetJson<RankListEvent>();
		if (rankList == null) {
			LoadWebDataFailure(jo);
			return;
		}
		successTime = System.DateTime.Now;
		SetRankingData();
	}

	/// <summary>
	/// Releases touchFlag, then fills the labels. The reload note shows reloadTime in minutes (600
	/// / 60 = 10). The self-rank line shows the rank number when it is above 0 and a localized
	/// phrase otherwise.
	/// </summary>
	void SetRankingData()
	{
		touchFlag = false;
		selfRank = rankList.selfRankDto.userRank;
		reloadLabel.text = LocalizationCustom.Get("462") + reloadTime / 60 + LocalizationCustom.Get("463");
		string week = LocalizationCustom.Get((lastWeek) ? "55" : "54"); // thisweek = 54 lastweek = 55
		if (selfRank > 0) {
			selfRankLabel.text = week + LocalizationCustom.Get("625") + " : [FF2962FF]" + selfRank + LocalizationCustom.Get("465");
		} else {
			selfRankLabel.text = week + LocalizationCustom.Get("625") + " : [FF2962FF]" + LocalizationCustom.Get("466");
		}
		thisWeekLabel.text = LocalizationCustom.Get("54", LocalizationCustom.LocalizeType.Button);
		lastWeekLabel.text = LocalizationCustom.Get("55", LocalizationCustom.LocalizeType.Button);
		if (rankingWindow)  rankingWindow.openFlag = true;
		CreateIndexList();
		CloseMessageWindow();
	}

	/// <summary>
	/// Only releases the tap lock and closes the message; any cached list is left as it is.
	/// </summary>
	void LoadWebDataFailure(JsonOperation jo)
	{
		touchFlag = false;
		CloseMessageWindow();
	}
	[SerializeField]
	private UILabel thisWeekLabel;
	[SerializeField]
	private UILabel lastWeekLabel;
	/// <summary>
	/// Negative so that each later row is placed lower on screen; offset in Switch uses the same
	/// step.
	/// </summary>
	private const float indexHeight = -90f;
	private Vector3 vecTemp;
	public RankingIndex indexOriginal;
	public RankingIndex indexSelf;
	private List<RankingIndex> indexList = new List<RankingIndex>();
	public GameObject rankingButton;
	[SerializeField]
	private bool touchFlag = false;
	private bool lastWeek = false;
	/// <summary>
	/// Static, so it survives scene reloads together with the static caches it dates.
	/// </summary>
	static System.DateTime successTime;
	private const int reloadTime = 600; // second
	public UILabel reloadLabel;

	private int rankNum = 0;

	public int selfRank = -1;
	public GameObject howtoOn, howtoOff, giftOn, giftOff;
	public MessageWindow rankingWindow;
	public UILabel selfRankLabel;
	public GameObject messageWindow;
	public UILabel messageText;
	public GameObject touchFillter;

	/// <summary>
	/// Starts with the message window closed and the touch filter on.
	/// </summary>
	void StartMessageWindow()
	{
		CloseMessageWindow();
	}

	/// <summary>
	/// While the filter is off, which is the case for error messages opened with fillterFlag false,
	/// any mouse-up closes the message. Loading messages keep the filter on, so they stay until a
	/// handler closes them.
	/// </summary>
	void UpdateMessageWindow()
	{
		if (!touchFillter.activeSelf && Input.GetMouseButtonUp(0)) {
			CloseMessageWindow();
		}
	}

	void OpenMessageWindow(string message, bool fillterFlag)
	{
		messageWindow.SetActive(true);
		touchFillter.SetActive(fillterFlag);
		messageText.text = message;
	}

	/// <summary>
	/// Turns the filter back on, so later clicks are ignored until an error message turns it off
	/// again.
	/// </summary>
	void CloseMessageWindow()
	{
		messageWindow.SetActive(false);
		touchFillter.SetActive(true);
	}

	public EventInformation EventInfo;

	/// <summary>
	/// Uses the same endpoint as CheckEvent, but its success handler reads only the data CheckEvent
	/// already stored.
	/// </summary>
	void LoadWebDataInformation()
	{
		JsonOperation jo = JsonManager.Create(URL.WLoadEventInfo, LoadWebDataInformationSuccess, LoadWebDataInformationFailure, null, "device_id", Global.deviceId);
		jo.Start();
		OpenMessageWindow("Loading...", true);
	}
	public static int CurrentScore = 0;
	public GameObject informationWindow;
	public UILabel informationLabel;
	/// <summary>
	/// Reads nothing from jo. It shows the text from eventInfoDto saved by CheckEventSuccess and
	/// does nothing while eventInfoCheck is null.
	/// </summary>
	void LoadWebDataInformationSuccess(JsonOperation jo = null)
	{
		if (eventInfoCheck == null) return;
		CloseMessageWindow();
		if (eventInfoDto == null) return;
		SetHowToLabel();
		if (!informationWindow.activeSelf) informationWindow.SetActive(true);
	}

	/// <summary>
	/// Builds the how-to text for the current language. Each section heading appears only when its
	/// description is non-null, but the blank lines after it are added either way.
	/// </summary>
	public void SetHowToLabel()
	{
		if (eventInfoDto == null) return;
		if (LocalizationCustom.Japanese()) {
			informationLabel.text = eventInfoDto.eventName + "\n\n◆" +
				"イベント期間" + ":\n" + eventInfoDto.ttlStartDatetime + " ～ " + eventInfoDto.ttlEndDatetime + "\n\n" +
				((eventInfoDto.description01 != null) ? "◆説明:\n" : string.Empty) + eventInfoDto.description01 + "\n\n" +
				((eventInfoDto.description02 != null) ? "◆ルール:\n" : string.Empty) + eventInfoDto.description02 + "\n\n" +
				((eventInfoDto.description03 != null) ? "◆注意事項:\n" : string.Empty) + eventInfoDto.description03 + "\n\n";
		} else {
			informationLabel.text = eventInfoDto.eventNameEn + "\n\n" + 
				"Event period" + ":\n" + eventInfoDto.ttlStartDatetimeEn + " ～ " + eventInfoDto.ttlEndDatetimeEn + "\n\n" +
				((eventInfoDto.description01En != null) ? "◆Information:\n" : string.Empty) + eventInfoDto.description01En + "\n\n" +
				((eventInfoDto.description02En != null) ? "◆Rule:\n" : string.Empty) + eventInfoDto.description02En + "\n\n" +
				((eventInfoDto.description03En != null) ? "◆Notes:\n" : string.Empty) + eventInfoDto.description03En + "\n\n";
		}
	}
	/// <summary>
	/// Shows a dismissible error because the filter is off.
	/// </summary>
	void LoadWebDataInformationFailure(JsonOperation jo = null)
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("HowTo");
	}

	/// <summary>
	/// A cached eventReward is shown again, with rows built only if none exist yet. Otherwise the
	/// old rows are destroyed and the rewards are requested under a loading message.
	/// </summary>
	void LoadWebDataReward()
	{
		if (EventId < 0) {
			LoadWebDataRewardFailure();
			return;
		}
		if (eventReward != null) {
			if (rewardIndexList.Count <= 0) CreateRewardIndex(eventReward);
			SetGiftTab();
			return;
		}
		for (int i = 0; i < rewardIndexList.Count; i++) {
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();
		JsonOperation jo = JsonManager.Create(URL.WLoadEventRewards, LoadWebDataRewardSuccess, LoadWebDataRewardFailure, null, "device_id", Global.deviceId, "event_id", EventId.ToString());
		jo.Start();
		OpenMessageWindow("Loading...", true);
	}

	/// <summary>
	/// A reply that does not parse is handled as a failure.
	/// </summary>
	void LoadWebDataRewardSuccess(JsonOperation jo = null)
	{
		eventReward = jo.GetJson<EventReward>();
		if (eventReward == null) {
			LoadWebDataRewardFailure(jo);
			return;
		}
		CreateRewardIndex(eventReward);
		SetGiftTab();
	}

	void SetGiftTab()
	{
		CloseMessageWindow();
		if (!rewardWindow.activeSelf) rewardWindow.SetActive(true);
	}

	void LoadWebDataRewardFailure(JsonOperation jo = null)
	{
		OpenMessageWindow("Network error", false);
		SwitchTab("Gift");
	}

	/// <summary>
	/// Sends the same reward request without a loading message; the result decides whether the play
	/// button becomes usable.
	/// </summary>
	void LoadWebDataRewardOldMapEvent()
	{
		if (EventId < 0) {
			LoadWebDataRewardFailure();
			return;
		}
		for (int i = 0; i < rewardIndexList.Count; i++) {
			Destroy(rewardIndexList[i].gameObject);
		}
		rewardIndexList.Clear();
		JsonOperation jo = JsonManager.Create(URL.WLoadEventRewards, LoadWebDataRewardSuccessOldMapEvent, LoadWebDataRewardFailureOldMapEvent, null, "device_id", Global.deviceId, "event_id", EventId.ToString());
		jo.Start();
	}

	/// <summary>
	/// Playability is false when the reward list is empty, when a cat reward names a cat missing
	/// from local master data, or when eventStageNo is above 8. If the event is playable, the
	/// button follows eventPlayLock. If it is not playable and play is unlocked, the version-up
	/// text is set and versionUpFlag is raised for UpdateEventButton.
	/// </summary>
	void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo = null)
	{
		if (jo.GetJson<EventReward>() == null) return;
		eventReward = jo.GetJson<EventReward>();
		bool playable = true;
		if (eventReward.eventRewardList == null || eventReward.eventRewardList.Length <= 0) {
			playable = false;
		} else {
			for (int i = 0, iMax = eventReward.eventRewardList.Length; i < iMax; i++) {
				if (eventReward.eventRewardList[i] == null) continue;
				if (eventReward.eventRewardList[i].presentCatId == (int)BuyDiamondWindow.Category.Cat && SaveData.instance.oRMAccessMst.GetMstCat(eventReward.eventRewardList[i].presentId) == null) {
					playable = false;
					break;
				}
			}
		}
		if (eventStageNo > 8) {
			playable = false;
		}
		if (playable) {
			playEventButtonLock.SetActive(eventPlayLock);
			playEventButtonBreathMove.enabled = !eventPlayLock;
			playEventButtonCollider.enabled = !eventPlayLock;
		} else
		if (!eventPlayLock) {
			versionUpWindow.text = LocalizationCustom.Get("467");
			updateText.text = LocalizationCustom.Get("468");
			versionUpFlag = true;
		}
	}

	void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo = null)
	{
	}

	void SendAppMarket()
	{
		Application.OpenURL(EventRankingManager.MarketURL);
	}

	/// <summary>
	/// Static reward cache, cleared by CheckEventSuccess when the event id changes.
	/// </summary>
	public static EventReward eventReward = null;
	public GameObject rewardWindow;
	public RewardIndex rewardIndexOriginal;
	public MessageWindow versionUpWindow;
	public UILabel updateText;
	private bool versionUpFlag = false;
	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();
	/// <summary>
	/// Step between reward rows, downward; the third row (Count 2) sits 154 below the template.
	/// </summary>
	private const float rewardIndexHeight = 77f;

	/// <summary>
	/// Null entries are skipped, and each row's position uses rewardIndexList.Count, so rows stay
	/// packed even when entries are skipped. If SetSpriteName leaves the icon's sprite name empty,
	/// the NotSupport fallback is used. A rankingStatus01 of -1 blacks out the icon.
	/// </summary>
	void CreateRewardIndex(EventReward data)
	{
		if (data == null || data.eventRewardList == null) return;
		for (int i = 0; i < data.eventRewardList.Length; i++) {
			if (data.eventRewardList[i] == null) continue;
			RewardIndex input = Instantiate(rewardIndexOriginal);
			input.transform.parent = rewardIndexOriginal.transform.parent;
			input.transform.localScale = rewardIndexOriginal.transform.localScale;
			input.transform.localPosition = rewardIndexOriginal.transform.localPosition + Vector3.down * rewardIndexHeight * rewardIndexList.Count;
			input.gameObject.SetActive(true);
			input.id = data.eventRewardList[i].id;
			input.presentType = data.eventRewardList[i].presentCatId;
			input.presentId = data.eventRewardList[i].presentId;
			input.elementVolume = data.eventRewardList[i].presentVolume;
			input.getCountLabel.text = input.elementVolume.ToString();
			//	image
			BuyDiamondWindow.SetSpriteName(input.icon, (BuyDiamondWindow.Category)input.presentType, input.presentId, false);
			if (string.IsNullOrEmpty(input.icon.spriteName)) {
				BuyDiamondWindow.NotSupport(input.icon, input.itemNameLabel);
			}
			if (data.eventRewardList[i].rankingStatus01 == -1) {
				input.icon.color = Color.black;
			}
			rewardIndexList.Add(input);
		}
		SetGiftLabel(data);
	}

	/// <summary>
	/// Refreshes the reward labels from the cached reward data, for example after a language
	/// change.
	/// </summary>
	public void SetGiftLabel()
	{
		if (eventReward != null) {
			SetGiftLabel(eventReward);
		}
	}

	/// <summary>
	/// Row i takes its text from eventRewardList[i]. The score branch shows a range; for example,
	/// start 1 and end 10 gives the 626 text, then 1, the 465 text, " ～ ", 10 and the 465 text
	/// again. The stage branch shows only ptNeededEnd.
	/// </summary>
	void SetGiftLabel(EventReward data)
	{
		if (data == null || data.eventRewardList == null || rewardIndexList == null) return;
		string temp = string.Empty;
		string returnWord = string.Empty;
		if (stageEventFlag) {
			temp = LocalizationCustom.Get("469");
			returnWord = LocalizationCustom.Get("470");
		} else {
			temp = LocalizationCustom.Get("626");
			returnWord = LocalizationCustom.Get("465");
		}
		for (int i = 0, iMax = rewardIndexList.Count; i < iMax; i++) {
			if (rewardIndexList[i] == null) continue;
			if (data.eventRewardList.Length <= i || data.eventRewardList[i] == null) continue;
			if (stageEventFlag) {
				rewardIndexList[i].getRankLabel.text = temp + data.eventRewardList[i].ptNeededEnd + returnWord;
			} else {
				rewardIndexList[i].getRankLabel.text = temp + data.eventRewardList[i].ptNeededStart + returnWord + " ～ " + data.eventRewardList[i].ptNeededEnd + returnWord;
			}
			if (LocalizationCustom.Japanese()) {
				rewardIndexList[i].itemNameLabel.text = data.eventRewardList[i].description;
			} else {
				rewardIndexList[i].itemNameLabel.text = data.eventRewardList[i].descriptionEn;
			}
		}
	}
	/// <summary>
	/// One row step on y; it is added when a row moves from the top to the bottom and subtracted
	/// when it moves back.
	/// </summary>
	private Vector3 offset = new Vector3(0, indexHeight, 0);
	/// <summary>
	/// Zeroed by InitPanel so the next frame measures movement from the reset position.
	/// </summary>
	private Vector3 oldPnaelPosition = new Vector3();
	/// <summary>
	/// Returns unless the panel moved vertically since the last frame. Each pass can move the
	/// highest row below the lowest or the lowest above the highest, adjusting topIndex. The rows
	/// are then sorted top-down and relabelled from topIndex. Example: with 30 entries and 20 rows,
	/// recycling upward stops at topIndex 10, because 30 &gt; 10 + 20 is false.
	/// </summary>
	private void Switch()
	{
		if (tempRankList == null ||
			tempRankList.eventRankList == null ||
			indexList == null || indexList.Count <= 0 ||
			panel == null || limitTop == null || limitBottom == null) return;
		Vector3 deltaPosition = panel.transform.localPosition - oldPnaelPosition;
		oldPnaelPosition = panel.transform.localPosition;
		if (deltaPosition.y == 0) return;
		RankingIndex[] sortIndexes = new RankingIndex[indexList.Count];
		for (int i = 0, iMax = indexList.Count; i < iMax; i++) {
			if (indexList[i] == null) continue;
			// Returns while any row is inactive, so rows are not moved while the pool is hidden or
			// being rebuilt.
			if (!indexList[i].gameObject.activeSelf) return;
			sortIndexes[i] = indexList[i];
		}
		// One move per pass and up to Count passes per frame, so a fast scroll can recycle several
		// rows at once.
		for (int i = 0, iMax = indexList.Count; i < iMax; i++) {
			GameObject top = null;
			GameObject bottom = null;
			for (int k = 0, kMax = indexList.Count; k < kMax; k++) {
				if (indexList[k] == null) continue;
				if (top == null || top.transform.localPosition.y < indexList[k].transform.localPosition.y) top = indexList[k].gameObject;
				if (bottom == null || bottom.transform.localPosition.y > indexList[k].transform.localPosition.y) bottom = indexList[k].gameObject;
			}
			if (top == null || bottom == null) return;
			if (tempRankList.eventRankList.Length > topIndex + iMax && deltaPosition.y > 0) {
				if (top.transform.position.y > limitTop.transform.position.y) {
					top.transform.localPosition = bottom.transform.localPosition + offset;
					topIndex++;
					continue;
				}
			}
			if (0 < topIndex && deltaPosition.y < 0) {
				if (bottom.transform.position.y < limitBottom.transform.position.y) {
					bottom.transform.localPosition = top.transform.localPosition - offset;
					topIndex--;
				}
			}
		}
		if (sortIndexes != null || sortIndexes.Length > 0) {
			for (int k = 0, kMax = indexList.Count; k < kMax; k++) {
				// Bubble sort in descending y, so sortIndexes[0] ends up as the highest row on
				// screen.
				for (int j = 0, jMax = kMax - 1; j < jMax; j++) {
					if (sortIndexes[j] == null || sortIndexes[j + 1] == null) continue;
					if (sortIndexes[j].transform.localPosition.y > sortIndexes[j + 1].transform.localPosition.y) continue;
					RankingIndex temp = sortIndexes[j];
					sortIndexes[j] = sortIndexes[j + 1];
					sortIndexes[j + 1] = temp;
				}
			}
			// The highest row shows rank topIndex + 1 and each row below it the next rank,
			// stopping at the end of the list.
			int index = topIndex;
			int indexMax = tempRankList.eventRankList.Length;
			for (int i = 0, iMax = sortIndexes.Length; i < iMax; i++) {
				if (indexMax <= index) break;
				if (sortIndexes[i] == null || !sortIndexes[i].gameObject.activeSelf) continue;
				sortIndexes[i].playerName.text = tempRankList.eventRankList[index].userName;
				sortIndexes[i].rank.text = (index + 1).ToString() + "th";
				sortIndexes[i].date.text = tempRankList.eventRankList[index].updateDatetime;
				sortIndexes[i].point.text = tempRankList.eventRankList[index].userValue.ToString() + string.Empty;
				sortIndexes[i].country.text = tempRankList.eventRankList[index].countryCode;
				sortIndexes[i].countrySprite.spriteName = tempRankList.eventRankList[index].countryCode.ToUpper();
				index++;
			}
		}
	}

	/// <summary>
	/// Resets the scroll position, clip offset and row counter. Any SpringPanel is removed so a
	/// running spring does not pull the panel away from the reset.
	/// </summary>
	public void InitPanel()
	{
		topIndex = 0;
		oldPnaelPosition = new Vector3();
		panel.transform.localPosition = Vector3.zero;
		panel.clipOffset = clipOffset;
		SpringPanel springPanel = panel.GetComponent<SpringPanel>();
		if (springPanel != null) Destroy(springPanel);
	}

	/// <summary>
	/// Defaults of 9 x 9, 60 time units and 5 colors, kept until the server sends values.
	/// </summary>
	private int eventStageWidth = 9;
	private int eventStageHeight = 9;
	private int eventStageTime = 60;
	private int eventBlockColorTotal = 5;
		
	/// <summary>
	/// Same endpoint as LoadWebDataInformation, but with handlers that set up the event state.
	/// </summary>
	public void CheckEvent()
	{
		JsonOperation jo = JsonManager.Create(URL.WLoadEventInfo, CheckEventSuccess, CheckEventFailure, null, "device_id", Global.deviceId);
		jo.Start();
	}

	/// <summary>
	/// eventInfoBean is preferred over eventInfoBean2. An activeFlag of at least 1 and a
	/// rankingType02 of 0 or 2 are required, otherwise the failure path resets the UI. The balloon
	/// appears only with the cat tutorial flag set, play unlocked, isSunday 1, no level lock and no
	/// finger showing.
	/// </summary>
	void CheckEventSuccess(JsonOperation jo = null)
	{
		eventInfoCheck = jo.GetJson<EventInformation>();
		if (eventInfoCheck == null) {
			CheckEventFailure();
			return;
		}
		eventInfoDto = null;
		stageEventFlag = false;
		accumulationEventFlag = false;
		if (eventInfoCheck.eventInfoBean != null) {
			eventInfoDto = eventInfoCheck.eventInfoBean;
		} else if (eventInfoCheck.eventInfoBean2 != null) {
			eventInfoDto = eventInfoCheck.eventInfoBean2;
		}
		if (eventInfoDto != null) {
			if (eventInfoDto.activeFlag >= 1) {
				if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2) {
					if (EventIdTemp != eventInfoDto.eventId) {
						eventReward = null;
						SetRankListNull();
						EventIdTemp = eventInfoDto.eventId;
					}
					EventId = eventInfoDto.eventId;
					int flag = eventInfoCheck.isTtlStart;

					eventButtonLockSprite.gameObject.SetActive(false);
					eventButtonCollider = true;
					eventflag = true;
					eventPlayLock = (flag == 0);
					playEventButtonLock.SetActive(eventPlayLock);
					playEventButtonBreathMove.enabled = !eventPlayLock;
					playEventButtonCollider.enabled = !eventPlayLock;
					if (finger != null)	finger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.WeeklyEvent));
					if (CageManager.CatTutorialFlag && !eventPlayLock && eventInfoCheck.isSunday == 1 && !eventButtonLevelLockSprite.gameObject.activeSelf)  {
						if (finger == null || !finger.activeSelf) baloon.SetActive(true);
					}
					if (eventInfoDto.rankingType02 == 0 || eventInfoDto.rankingType02 == 2) {
						CurrentScore = eventInfoCheck.maxScore;
						// ステージ
						eventStageWidth = eventInfoDto.eventState02;
						eventStageHeight = eventInfoDto.eventState01;
						// 制限時間
						eventStageTime = eventInfoDto.eventState03;
						// 色の数
						eventBlockColorTotal = eventInfoDto.eventState04;
						// Sizes outside 1 to 9 become 9, and only when both sides are under 3 are
						// both raised to 3; for example, 2 x 5 stays and 2 x 2 becomes 3 x 3. Time
						// of 1 or less becomes 60, and a color count outside 3 to 5 becomes 5.
						if (eventStageWidth > 9 || eventStageWidth <= 0) eventStageWidth = 9;
						if (eventStageHeight > 9 || eventStageHeight <= 0) eventStageHeight = 9;
						if (eventStageWidth < 3 && eventStageHeight < 3) {
							eventStageWidth = 3;
							eventStageHeight = 3;
						}
						if (eventStageTime <= 1) eventStageTime = 60;
						if (eventBlockColorTotal < 3 || eventBlockColorTotal > 5) eventBlockColorTotal = 5;
						//　ボタンON
						rankingButton.SetActive(true);
						if (eventInfoDto.rankingType02 == 2) accumulationEventFlag = true;
						// The locally kept score restarts at 0 when the stored event id differs
						// from the current one.
						if (SaveData.instance.data.weeklyEventId != EventId) {
							SaveData.instance.data.weeklyEventId = EventId;
							SaveData.instance.data.weeklyEventScore = 0;
						}
						// SaveUserEventData still sends nothing unless accumulation mode is on or
						// the score beats CurrentScore.
						if (!SaveSuccess) SaveUserEventData(SaveData.instance.data.weeklyEventScore);
					}
					// Copies each bird's price and id into the exchange window's list.
					if (eventInfoCheck.eventBirdList != null) {
						List<TicketExchangeWindow.BirdList> _birdlist = new List<TicketExchangeWindow.BirdList>();
						for (int i = 0; i < eventInfoCheck.eventBirdList.Length; i++) {
							TicketExchangeWindow.BirdList _bird = new TicketExchangeWindow.BirdList();
							_bird.birdprice = eventInfoCheck.eventBirdList[i].price ;
							_bird.birdtype = eventInfoCheck.eventBirdList[i].bird_id;
							_birdlist.Add(_bird);
						}
						ticketExchangeWindow.Init(_birdlist);
					}
				} else {
					CheckEventFailure();
					return;
				}
			} else {
				CheckEventFailure();
				return;
			}
		} else {
			CheckEventFailure();
			return;
		}
		// A successful check opens the Gift tab, which loads the rewards.
		SwitchTab("Gift");
	}

	/// <summary>
	/// Header.WeeklyEventWindowStartOpen is cleared only when called with an operation; the
	/// internal calls pass none. Every call locks the play button and hides the balloon and finger.
	/// </summary>
	void CheckEventFailure(JsonOperation jo = null)
	{
		if (jo != null) {
			Header.WeeklyEventWindowStartOpen = false;
		}
		EventId = -1;
		CurrentScore = 0;
		stageEventFlag = false;
		eventPlayLock = true;
		eventButtonLockSprite.gameObject.SetActive(true);
		eventButtonCollider = false;
		eventflag = false;
		baloon.SetActive(false);
		if (finger != null)	finger.SetActive(false);
	}

	/// <summary>
	/// Re-sets the balloon text every frame while it is visible, and opens a pending version-up
	/// window once the event window is open.
	/// </summary>
	void UpdateEventButton()
	{
		if (baloon.activeSelf) {
			baloonLabel.text = LocalizationCustom.Get("478");
		}
		if (eventWindow.openFlag && versionUpFlag) {
			versionUpFlag = false;
			versionUpWindow.openFlag = true;
		}
	}
	/// <summary>
	/// Outside accumulation mode, a score that does not beat CurrentScore is not sent; for example,
	/// 500 against 500 is skipped and 501 is sent. The caches are cleared right after sending so
	/// the next view refetches.
	/// </summary>
	public static void SaveUserEventData(int score)
	{
		if (!StageModeManager.AccumulationEventFlag && score <= CurrentScore) return;
		SaveSuccess = false;
		JsonOperation jo = JsonManager.Create(URL.WInsertUserScore, SaveUserEventDataSuccess, "device_id", Global.deviceId, "user_value01", score.ToString(), "user_value02", "0", "user_value03", "0", "user_value04", "0", "user_value05", "0", "login_datetime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		jo.Start();
		SetRankListNull();
	}

	static void SaveUserEventDataSuccess(JsonOperation jo)
	{
		SaveSuccess = true;
	}

	/// <summary>
	/// Also clears StageData.EndlessEventFlag when the window closes.
	/// </summary>
	void CloseEventWindow()
	{
		eventWindow.Close();
		StageData.EndlessEventFlag = false;
	}

	/// <summary>
	/// Marks the balloon as seen for this event. In the score branch it passes the clamped colors,
	/// time, height and width to StageData, in that order. It sets weekly mode and clears battle
	/// and guild mode.
	/// </summary>
	void SetEventData()
	{
		EventBaloonFlag = true;
		if (stageEventFlag) {
			Event1StageData.EventDataNo = eventDataNo;
			StageSelectManager.StageEventFlag = true;
		} else {
			StageModeManager.AccumulationEventFlag = accumulationEventFlag;
			StageData.SetEventStageData(eventBlockColorTotal, eventStageTime, eventStageHeight, eventStageWidth);
			StageSelectManager.StageEventFlag = false;
		}
		StageModeManager.WeeklyEvent = true;
		StageModeManager.BattleFlag = false;
		StageModeManager.GuildFlag = false;
	}

	/// <summary>
	/// Shape of the event information reply read by GetJson.
	/// </summary>
	[System.Serializable]
	public class EventInformation
	{
		[System.Serializable]
		public class EventInfoDto
		{
			public int eventId = 0;
			public string eventName;
			public int rankingType01;
			public int rankingType02;
			public int rankingType03;
			/// <summary>
			/// Field defaults match the fallbacks that CheckEventSuccess applies when clamping.
			/// </summary>
			public int eventState01 = 9;
			public int eventState02 = 9;
			public int eventState03 = 60;
			public int eventState04 = 5;
			public string eventStartDatetime;
			public string eventEndDatetime;
			public string ttlStartDatetime;
			public string ttlEndDatetime;
			public string ttlStartDatetimeEn;
			public string ttlEndDatetimeEn;
			public string description01;
			public string description02;
			public string description03;
			public int rewardFlag;
			public int activeFlag;
			public string eventNameEn;
			public string description01En;
			public string description02En;
			public string description03En;
		}
		[System.Serializable]
		public class EventBirdDto {
			public int id;
			public int eventId;
			public int bird_id;
			public int price;
		}
		/// <summary>
		/// CheckEventSuccess uses the first of these two that is non-null.
		/// </summary>
		public EventInfoDto eventInfoBean;
		public EventInfoDto eventInfoBean2;
		public int maxScore;
		/// <summary>
		/// 0 keeps play locked; 1 at isSunday allows the balloon.
		/// </summary>
		public int isTtlStart;
		public int isSunday;
		public EventBirdDto[] eventBirdList; 
	}
	/// <summary>
	/// Shape of the reward reply cached in eventReward.
	/// </summary>
	[System.Serializable]
	public class EventReward
	{
		[System.Serializable]
		public class EventRewardDto
		{
			public int id;
			public string eventId;
			public int rankingCatId;
			/// <summary>
			/// A value of -1 makes CreateRewardIndex black out the reward icon.
			/// </summary>
			public int rankingStatus01;
			/// <summary>
			/// Lower and upper scores that SetGiftLabel shows for the reward.
			/// </summary>
			public int ptNeededStart;
			public int ptNeededEnd;
			public int presentCatId;
			public int presentId;
			public int presentVolume;
			public string description;
			public string descriptionEn;
		}
		public EventRewardDto[] eventRewardList;
	}
	/// <summary>
	/// Shape of the ranking reply cached per week.
	/// </summary>
	[System.Serializable]
	public class RankListEvent
	{
		[System.Serializable]
		public class SelfRank
		{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public string updateDatetime;
			public int userValue;
		}
		[System.Serializable]
		public class EventUserRankList
		{
			public string deviceId;
			public int userRank;
			public string userName;
			public string countryCode;
			public string updateDatetime;
			public int userValue;
		}
		/// <summary>
		/// Filled into indexSelf by CreateIndexList; its userRank feeds selfRank.
		/// </summary>
		public SelfRank selfRankDto;
		public EventUserRankList[] eventRankList;
	}
}
