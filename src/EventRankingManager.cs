/*
 * Runs the event panel. On Start it resets the event state, then asks the server for the current
 * event. A valid reply unlocks the event button, sets up either a timed block stage or a stage-map
 * event, and opens the Gift tab. The HowTo, Star and Gift tabs follow one pattern: SwitchTab hides
 * the other tabs' widgets, then fills its own from the static caches eventRankList and eventReward
 * or from a JSON request whose callbacks close or reopen the message window. The rank list is
 * capped at 20 rows, which Switch recycles as the panel scrolls. Static fields keep the event id,
 * score and save-pending flags, so CheckEventSuccess can resend an upload that has not finished.
 */
using ObveZa.MonoBehaviour.WWW.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventRankingManager : MonoBehaviour
{
	/// <summary>
	/// Which tab is showing. Max is the starting value and means no tab yet, so the first SwitchTab
	/// call to any tab always passes its same-tab check.
	/// </summary>
	private enum TabMode
	{
		HowTo,
		Star,
		Gift,
		Max
	}

	/// <summary>
	/// Rank reply. SelfUserRankDto is the caller's own entry and EventUserRankDtoList holds the
	/// ranked players in order, with index 0 shown as rank 1.
	/// </summary>
	[Serializable]
	public class RankListEvent
	{
		[Serializable]
		public class SelfRank
		{
			/// <summary>
			/// CreateIndexList fills the own-entry row from the server data only when this is
			/// non-null. Otherwise it falls back to CurrentScore.
			/// </summary>
			public string deviceId;

			/// <summary>
			/// A value of 0 or below means unranked: the row shows a blank rank and the summary
			/// label shows the no-rank text.
			/// </summary>
			public int userRank;

			public string userName;

			public string countryCode;

			public string updateDatetime;

			public int userValue;
		}

		[Serializable]
		public class EventUserRankList
		{
			public string deviceId;

			public int userRank;

			public string userName;

			public string countryCode;

			public string updateDatetime;

			public int userValue;
		}

		public RankListEvent.SelfRank SelfUserRankDto;

		public RankListEvent.EventUserRankList[] EventUserRankDtoList;
	}

	/// <summary>
	/// Reply of the current-event request. EventInfoBean is used when present, and EventInfoBean2
	/// only when the first is null.
	/// </summary>
	[Serializable]
	public class EventInformation
	{
		[Serializable]
		public class EventInfoDto
		{
			public int eventId;

			public string eventName;

			public int rankingType01;

			/// <summary>
			/// Selects the event kind. 0 and 2 mean a timed block stage (2 also accumulates score),
			/// 1 means a stage-map event, and any other value makes CheckEventSuccess treat the
			/// event as not running.
			/// </summary>
			public int rankingType02;

			/// <summary>
			/// For a kind 1 event this is the stage number. Above 8, the reward check keeps the
			/// play button from unlocking.
			/// </summary>
			public int rankingType03;

			public string eventStartDatetime;

			public string eventEndDatetime;

			public string ttlStartDatetime;

			public string ttlEndDatetime;

			public string description01;

			public string description02;

			public string description03;

			public int rewardFlag;

			/// <summary>
			/// Must be 1 or more for CheckEventSuccess to accept the event.
			/// </summary>
			public int activeFlag;

			public string eventNameEn;

			public string description01En;

			public string description02En;

			public string description03En;

			/// <summary>
			/// Stage height for kinds 0 and 2, and the event data number for kind 1. The defaults
			/// 9, 9, 60 and 5 match the fallbacks that CheckEventSuccess clamps to.
			/// </summary>
			public int eventState01 = 9;

			/// <summary>
			/// Stage width for kinds 0 and 2. For kind 1 it is stored as EventDesignNo.
			/// </summary>
			public int eventState02 = 9;

			/// <summary>
			/// Stage time for kinds 0 and 2. A value of 1 or below is replaced by 60.
			/// </summary>
			public int eventState03 = 60;

			/// <summary>
			/// Block colour count for kinds 0 and 2. It is kept within 3 to 5; anything else
			/// becomes 5.
			/// </summary>
			public int eventState04 = 5;
		}

		public EventInformation.EventInfoDto EventInfoBean;

		public EventInformation.EventInfoDto EventInfoBean2;

		/// <summary>
		/// Becomes CurrentScore for kinds 0 and 2. SaveUserEventData compares new scores against
		/// it.
		/// </summary>
		public int eventUserValue01;

		/// <summary>
		/// 0 keeps the play button locked (eventPlayLock true); any other value unlocks it.
		/// </summary>
		public int isTtlStart;

		/// <summary>
		/// Copied into the static MarketURL, which SendAppMarket opens.
		/// </summary>
		public string marketURL;

		public string marketURLiOS;
	}

	[Serializable]
	public class EventReward
	{
		[Serializable]
		public class EventRewardDto
		{
			public int id;

			public string eventId;

			public int rankingCatId;

			/// <summary>
			/// -1 draws this reward's icon in black.
			/// </summary>
			public int rankingStatus01;

			/// <summary>
			/// The Gift tab shows the range from ptNeededStart to ptNeededEnd. Stage-map events
			/// show ptNeededEnd alone.
			/// </summary>
			public int ptNeededStart;

			public int ptNeededEnd;

			/// <summary>
			/// Cast to BuyDiamondWindow.Category. Cat and Decoration rewards are also checked
			/// against local master data before a stage-map event can be played.
			/// </summary>
			public int presentCatId;

			public int presentId;

			public int presentVolume;

			public string description;

			public string descriptionEn;
		}

		public EventRewardDto[] EventRewardBeanList;
	}

	/// <summary>
	/// Scratch vector reused while placing each rank row.
	/// </summary>
	private Vector3 vecTemp;

	public MessageWindow eventWindow;

	public UISprite howToTabSprite;

	public UISprite howToTabLabelSprite;

	public UISprite giftTabSprite;

	public UISprite giftTabLabelSprite;

	public UISprite rankTabSprite;

	public UISprite rankTabLabelSprite;

	public UIDragScrollView dragscroll;

	private const string EventDesignNoKey = "EventDesignNoKey";

	/// <summary>
	/// Highest design number that has its own button sprite. CheckChangeSprite compares against it.
	/// </summary>
	public const int haveEventSprite = 7;

	/// <summary>
	/// -1 means no running event. Every load method fails at once while it is negative.
	/// </summary>
	public static int EventId = -1;

	/// <summary>
	/// Event id seen on the last accepted check. When it changes, both reward and rank caches are
	/// cleared.
	/// </summary>
	public static int EventIdTemp = -1;

	/// <summary>
	/// False from the moment a score upload starts until its success callback runs.
	/// CheckEventSuccess resends for accumulation events while it is false.
	/// </summary>
	public static bool SaveSuccess = true;

	/// <summary>
	/// Set while a rank request is in flight so that repeated SetRanking calls are ignored.
	/// SetRankingData and LoadWebDataFailure clear it.
	/// </summary>
	[SerializeField]
	private bool touchFlag;

	/// <summary>
	/// Vertical step between rank rows. It is negative so each lower rank sits further down, and
	/// Switch also uses it as the recycle step.
	/// </summary>
	private const float indexHeight = -90f;

	public RankingIndex indexOriginal;

	public RankingIndex indexSelf;

	public GameObject rankingButton;

	/// <summary>
	/// Static rank cache, so it survives scene reloads. It is cleared on event change, on a score
	/// upload, and by SetRanking once it is older than reloadTime.
	/// </summary>
	private static EventRankingManager.RankListEvent eventRankList;

	private List<RankingIndex> indexList = new List<RankingIndex>();

	private static DateTime successTime;

	/// <summary>
	/// Cache lifetime in seconds. SetRankingData shows it as 600 / 60 = 10 minutes.
	/// </summary>
	private const int reloadTime = 600;

	public UILabel reloadLabel;

	/// <summary>
	/// Maximum number of rank rows created. Lists longer than this are shown by recycling rows in
	/// Switch.
	/// </summary>
	private const int RankMax = 20;

	private int rankNum;

	private EventRankingManager.TabMode tabMode = EventRankingManager.TabMode.Max;

	public GameObject howtoOn;

	public GameObject howtoOff;

	public GameObject giftOn;

	public GameObject giftOff;

	public MessageWindow rankingWindow;

	public UILabel selfRankLabel;

	public GameObject messageWindow;

	public UILabel messageText;

	/// <summary>
	/// While active, UpdateMessageWindow ignores clicks, so the message window cannot be tapped
	/// away. CloseMessageWindow switches it back on.
	/// </summary>
	public GameObject touchFillter;

	public EventRankingManager.EventInformation EventInfo;

	public static int CurrentScore;

	public GameObject informationWindow;

	public UILabel informationLabel;

	public int selfRank = -1;

	/// <summary>
	/// Timed-stage settings. CheckEventSuccess overwrites and clamps them, and SetEventData passes
	/// them to StageData.SetEventStageData.
	/// </summary>
	private int eventStageWidth = 9;

	private int eventStageHeight = 9;

	private int eventStageTime = 60;

	private int eventBlockColorTotal = 5;

	/// <summary>
	/// True only for kind 1 events. It selects the reward label format and the branch taken in
	/// SetEventData.
	/// </summary>
	private bool stageEventFlag;

	private int eventDataNo;

	/// <summary>
	/// Static reward cache. It is cleared on event change and replaced by both reward requests.
	/// </summary>
	public static EventRankingManager.EventReward eventReward;

	public GameObject rewardWindow;

	public RewardIndex rewardIndexOriginal;

	private List<RewardIndex> rewardIndexList = new List<RewardIndex>();

	public MessageWindow versionUpWindow;

	public UILabel updateText;

	/// <summary>
	/// Set when a stage-map event's rewards cannot be shown locally. UpdateEventButton opens
	/// versionUpWindow once the event window is open.
	/// </summary>
	private bool versionUpFlag;

	public static string MarketURL;

	/// <summary>
	/// Spacing between reward rows, going down. The row created third (two rows already in the
	/// list) sits 210 below the template.
	/// </summary>
	private const float rewardIndexHeight = 105f;

	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private GameObject limitTop;

	[SerializeField]
	private GameObject limitBottom;

	/// <summary>
	/// Index in EventUserRankDtoList of the entry shown in the highest row. 0 means the list top is
	/// showing.
	/// </summary>
	private int topIndex;

	/// <summary>
	/// One row-step down. A recycled top row is placed at the bottom row plus this offset.
	/// </summary>
	private Vector3 offset = new Vector3(0f, EventRankingManager.indexHeight, 0f);

	/// <summary>
	/// Panel position from the previous Switch call. The difference to the current position gives
	/// the scroll direction.
	/// </summary>
	private Vector3 oldPnaelPosition = default(Vector3);

	/// <summary>
	/// The panel clip offset captured in Start, which InitPanel restores.
	/// </summary>
	private Vector2 clipOffset;

	public static bool eventflag;

	public bool eventButtonCollider;

	public UISprite eventButtonLockSprite;

	public UISprite eventButtonLevelLockSprite;

	public GameObject playEventButtonLock;

	public BreathMove playEventButtonBreathMove;

	public BoxCollider playEventButtonCollider;

	public GameObject baloon;

	public UILabel baloonLabel;

	public GameObject finger;

	public UILocalizeCustom eventButtonSpriteLocalize;

	private EventRankingManager.EventInformation eventInfoCheck;

	private EventRankingManager.EventInformation.EventInfoDto eventInfoDto;

	/// <summary>
	/// True until a check reply reports that the event has started. It decides whether the play
	/// button is locked.
	/// </summary>
	private bool eventPlayLock = true;

	private int eventStageNo = -1;

	private bool accumulationEventFlag;

	private const string EventBaloonFlagKey = "EventBaloonFlagKey";

	/// <summary>
	/// Defaults to false, so the first kind 1 check in a session always uploads the star totals.
	/// </summary>
	public static bool SaveSuccessOldMap;

	/// <summary>
	/// Stored in PlayerPrefs and read as 0 when unset. CheckEventFailure also writes 0.
	/// </summary>
	public static int EventDesignNo
	{
		get
		{
			return PlayerPrefs.GetInt("EventDesignNoKey", 0);
		}
		set
		{
			PlayerPrefs.SetInt("EventDesignNoKey", value);
		}
	}

	/// <summary>
	/// True when the design number is non-zero and at most haveEventSprite. For example, 3 gives
	/// true, while 0 and 8 give false.
	/// </summary>
	public static bool CheckChangeSprite()
	{
		return EventRankingManager.EventDesignNo != 0 && EventRankingManager.haveEventSprite >= EventRankingManager.EventDesignNo;
	}

	/// <summary>
	/// Does nothing in the Cage scene or in the Event1 world mode. CheckEventFailure(null) runs
	/// first so the button shows as locked until CheckEvent's reply arrives. Because it passes
	/// null, Header.EventWindowStartOpen is left as it is.
	/// </summary>
	private void Start()
	{
		if (Application.loadedLevelName == "Cage")
		{
			return;
		}
		if (WorldManager.worldMode == WorldManager.Mode.Event1)
		{
			return;
		}
		if (EventRankingManager.CheckChangeSprite())
		{
			// Applies the design sprite saved by an earlier check before the new reply arrives.
			this.eventButtonSpriteLocalize.key = "ButtonEvent" + EventRankingManager.EventDesignNo;
			this.eventButtonSpriteLocalize.OnLocalize();
		}
		// Captured before any InitPanel call, so later resets return the panel to its scene state.
		this.clipOffset = this.panel.clipOffset;
		this.CheckEventFailure(null);
		this.CheckEvent();
		this.StartTab();
		this.StartMessageWindow();
		// Shows the level lock for new users below level 6. CheckEventSuccess reads this sprite's
		// state when deciding whether to show the balloon.
		this.eventButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 6);
	}

	/// <summary>
	/// Opens the ranking. It is ignored while a request is pending.
	/// </summary>
	private void SetRanking()
	{
		if (this.touchFlag)
		{
			return;
		}
		this.touchFlag = true;
		if (EventRankingManager.eventRankList != null)
		{
			// A cached list older than reloadTime (600 seconds) is dropped. A list fetched 11
			// minutes ago is requested again.
			if ((DateTime.Now - EventRankingManager.successTime).TotalSeconds > EventRankingManager.reloadTime)
			{
				EventRankingManager.eventRankList = null;
			}
		}
		// Resets the scroll first so rows rebuilt from the cache start at the top.
		this.InitPanel();
		this.LoadWebDataStar();
	}

	private void Update()
	{
		// Runs every frame, in this order: message-window dismissal, balloon and version-up
		// checks, then row recycling.
		this.UpdateMessageWindow();
		this.UpdateEventButton();
		this.Switch();
	}

	/// <summary>
	/// Rebuilds the rank rows from the cache, destroying the old ones first. The template is
	/// activated so that its clones start active, and hidden again at the end.
	/// </summary>
	public void CreateIndexList()
	{
		if (EventRankingManager.eventRankList == null)
		{
			return;
		}
		for (int index = 0; index < this.indexList.Count; index++)
		{
			Destroy(this.indexList[index].gameObject);
		}
		this.indexList.Clear();
		if (!this.indexOriginal.gameObject.activeSelf)
		{
			this.indexOriginal.gameObject.SetActive(true);
		}
		// Caps the row count. With 35 entries, 20 rows are built and Switch reuses them to show
		// ranks 21 to 35.
		this.rankNum = EventRankingManager.eventRankList.EventUserRankDtoList.Length;
		if (this.rankNum > EventRankingManager.RankMax)
		{
			this.rankNum = EventRankingManager.RankMax;
		}
		for (int entry = 0; entry < this.rankNum; entry++)
		{
			// Entries with a score of 0 get no row.
			if (EventRankingManager.eventRankList.EventUserRankDtoList[entry].userValue != 0)
			{
				GameObject row = UnityEngine.Object.Instantiate<GameObject>(this.indexOriginal.gameObject);
				row.transform.parent = this.indexOriginal.transform.parent;
				row.transform.localPosition = this.indexOriginal.transform.localPosition;
				row.transform.localScale = this.indexOriginal.transform.localScale;
				this.indexList.Add(row.GetComponent<RankingIndex>());
				if (EventRankingManager.eventRankList.EventUserRankDtoList[entry] != null)
				{
					this.indexList[entry].name = "Index_" + entry;
					this.indexList[entry].playerName.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].userName;
					// The rank comes from the list position, not from userRank: entry 0 shows
					// "1th".
					this.indexList[entry].rank.text = (entry + 1).ToString() + "th";
					this.indexList[entry].date.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].updateDatetime;
					this.indexList[entry].point.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].userValue.ToString() + string.Empty;
					this.indexList[entry].country.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].countryCode;
					this.indexList[entry].countrySprite.spriteName = EventRankingManager.eventRankList.EventUserRankDtoList[entry].countryCode.ToUpper();
				}
				this.vecTemp = this.indexList[entry].transform.localPosition;
				// Stacks each row below the template. Entry 2 sits at template y + 2 × -90, which
				// is 180 lower.
				this.vecTemp.y = this.indexOriginal.transform.localPosition.y + (float)entry * EventRankingManager.indexHeight;
				this.indexList[entry].transform.localPosition = this.vecTemp;
			}
		}
		// Both branches fill the own-entry row and then leave it hidden.
		if (EventRankingManager.eventRankList.SelfUserRankDto != null && EventRankingManager.eventRankList.SelfUserRankDto.deviceId != null)
		{
			this.indexSelf.playerName.text = EventRankingManager.eventRankList.SelfUserRankDto.userName;
			// An unranked own entry (userRank 0 or below) shows no rank text.
			this.indexSelf.rank.text = ((EventRankingManager.eventRankList.SelfUserRankDto.userRank <= 0) ? string.Empty : (EventRankingManager.eventRankList.SelfUserRankDto.userRank + "th"));
			this.indexSelf.date.text = EventRankingManager.eventRankList.SelfUserRankDto.updateDatetime;
			this.indexSelf.point.text = EventRankingManager.eventRankList.SelfUserRankDto.userValue.ToString() + string.Empty;
			this.indexSelf.country.text = EventRankingManager.eventRankList.SelfUserRankDto.countryCode;
			this.indexSelf.countrySprite.spriteName = EventRankingManager.eventRankList.SelfUserRankDto.countryCode.ToUpper();
			this.indexSelf.gameObject.SetActive(false);
		}
		else
		{
			this.indexSelf.playerName.text = EventRankingManager.eventRankList.SelfUserRankDto.userName;
			this.indexSelf.rank.text = string.Empty;
			this.indexSelf.date.text = string.Empty;
			this.indexSelf.point.text = EventRankingManager.CurrentScore.ToString();
			this.indexSelf.country.text = string.Empty;
			this.indexSelf.gameObject.SetActive(false);
		}
		this.indexOriginal.gameObject.SetActive(false);
	}

	private void StartTab()
	{
		// Hides the reward template. CreateRewardIndex activates each of its clones.
		this.rewardIndexOriginal.gameObject.SetActive(false);
	}

	/// <summary>
	/// Choosing the tab that is already showing does nothing, and unknown names are ignored. HowTo
	/// reuses the reply already held from CheckEvent instead of sending a request. Star resets the
	/// scroll before loading.
	/// </summary>
	private void SwitchTab(string tabName)
	{
		switch (tabName)
		{
		case "HowTo":
			if (this.tabMode == EventRankingManager.TabMode.HowTo)
			{
				return;
			}
			this.tabMode = EventRankingManager.TabMode.HowTo;
			this.hideOtherTab(this.howToTabSprite.gameObject);
			this.LoadWebDataInformationSuccess(null);
			return;
		case "Star":
			if (this.tabMode == EventRankingManager.TabMode.Star)
			{
				return;
			}
			this.tabMode = EventRankingManager.TabMode.Star;
			this.hideOtherTab(this.rankTabSprite.gameObject);
			this.InitPanel();
			this.LoadWebDataStar();
			return;
		case "Gift":
			if (this.tabMode == EventRankingManager.TabMode.Gift)
			{
				return;
			}
			this.tabMode = EventRankingManager.TabMode.Gift;
			this.hideOtherTab(this.giftTabSprite.gameObject);
			this.LoadWebDataReward();
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Shows the on-state of the chosen tab and the off-state of the others. It hides the HowTo and
	/// Gift windows and closes the ranking window by clearing its openFlag.
	/// </summary>
	private void hideOtherTab(GameObject mainObject)
	{
		if (mainObject != this.howToTabSprite.gameObject)
		{
			this.howtoOn.SetActive(false);
			this.howtoOff.SetActive(true);
			if (this.informationWindow)
			{
				this.informationWindow.SetActive(false);
			}
		}
		else
		{
			this.howtoOn.SetActive(true);
			this.howtoOff.SetActive(false);
		}
		if (mainObject != this.rankTabSprite.gameObject && this.rankingWindow)
		{
			this.rankingWindow.openFlag = false;
		}
		if (mainObject != this.giftTabSprite.gameObject)
		{
			this.giftOn.SetActive(false);
			this.giftOff.SetActive(true);
			if (this.rewardWindow)
			{
				this.rewardWindow.SetActive(false);
			}
		}
		else
		{
			this.giftOn.SetActive(true);
			this.giftOff.SetActive(false);
		}
	}

	/// <summary>
	/// Without an event, it goes straight to the failure path so touchFlag is released. A cached
	/// list is reused. Otherwise it requests the ranking with type_id 1 and shows a loading message
	/// that cannot be tapped away.
	/// </summary>
	private void LoadWebDataStar()
	{
		if (EventRankingManager.EventId < 0)
		{
			this.LoadWebDataFailure(null);
			return;
		}
		if (EventRankingManager.eventRankList != null)
		{
			this.SetRankingData();
			return;
		}
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadEventUserRank, delegate(JsonOperation jo)
		{
			this.LoadWebDataSuccess(jo);
		}, delegate(JsonOperation jo)
		{
			this.LoadWebDataFailure(jo);
		}, null, new string[]
		{
			"device_id",
			Global.deviceId,
			"event_id",
			EventRankingManager.EventId.ToString(),
			"type_id",
			"1"
		});
		jsonOperation.Start();
		this.OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataSuccess(JsonOperation jo)
	{
		// A reply that does not parse goes to the failure path. successTime is set only for parsed
		// data, so the cache age counts from the last good fetch.
		EventRankingManager.eventRankList = jo.GetJson<EventRankingManager.RankListEvent>();
		if (EventRankingManager.eventRankList == null)
		{
			this.LoadWebDataFailure(jo);
			return;
		}
		EventRankingManager.successTime = DateTime.Now;
		this.SetRankingData();
	}

	private void SetRankingData()
	{
		// Releases the SetRanking guard and opens the ranking window, then builds the rows and
		// closes the loading message.
		this.touchFlag = false;
		this.selfRank = EventRankingManager.eventRankList.SelfUserRankDto.userRank;
		this.reloadLabel.text = LocalizationCustom.Get("462", LocalizationCustom.LocalizeType.Normal) + EventRankingManager.reloadTime / 60 + LocalizationCustom.Get("463", LocalizationCustom.LocalizeType.Normal);
		if (this.selfRank > 0)
		{
			// The [0088FF] tag colours the rank number in the label.
			this.selfRankLabel.text = LocalizationCustom.Get("464", LocalizationCustom.LocalizeType.Normal) + " : [0088FF]" + this.selfRank + LocalizationCustom.Get("465", LocalizationCustom.LocalizeType.Normal);
		}
		else
		{
			this.selfRankLabel.text = LocalizationCustom.Get("464", LocalizationCustom.LocalizeType.Normal) + " : [0088FF]" + LocalizationCustom.Get("466", LocalizationCustom.LocalizeType.Normal);
		}
		if (this.rankingWindow)
		{
			this.rankingWindow.openFlag = true;
		}
		this.CreateIndexList();
		this.CloseMessageWindow();
	}

	/// <summary>
	/// Releases the guard and closes the loading window without showing an error text.
	/// </summary>
	private void LoadWebDataFailure(JsonOperation jo)
	{
		this.touchFlag = false;
		this.CloseMessageWindow();
	}

	private void StartMessageWindow()
	{
		this.CloseMessageWindow();
	}

	/// <summary>
	/// Any release of mouse button 0 closes the message window, unless the filter is active, as it
	/// is while something is loading.
	/// </summary>
	private void UpdateMessageWindow()
	{
		if (this.touchFillter.activeSelf)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.CloseMessageWindow();
		}
	}

	/// <summary>
	/// Pass true for loading messages so a tap cannot dismiss them, and false for errors the user
	/// may close.
	/// </summary>
	private void OpenMessageWindow(string message, bool fillterFlag)
	{
		this.messageWindow.SetActive(true);
		this.touchFillter.SetActive(fillterFlag);
		this.messageText.text = message;
	}

	private void CloseMessageWindow()
	{
		this.messageWindow.SetActive(false);
		this.touchFillter.SetActive(true);
	}

	/// <summary>
	/// Requests the current event. Its success handler ignores the reply and shows the data
	/// CheckEvent has already stored.
	/// </summary>
	private void LoadWebDataInformation()
	{
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadCurrentEvent, delegate(JsonOperation jo)
		{
			this.LoadWebDataInformationSuccess(jo);
		}, delegate(JsonOperation jo)
		{
			this.LoadWebDataInformationFailure(jo);
		}, null, new string[]
		{
			"device_id",
			Global.deviceId
		});
		jsonOperation.Start();
		this.OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataInformationSuccess(JsonOperation jo)
	{
		// Returns before closing the message window if CheckEvent has not yet produced a parsed
		// reply.
		if (this.eventInfoCheck == null)
		{
			return;
		}
		this.CloseMessageWindow();
		if (this.eventInfoDto == null)
		{
			return;
		}
		this.SetHowToLabel();
		if (!this.informationWindow.activeSelf)
		{
			this.informationWindow.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the HowTo text in Japanese or English. Each section heading is added only when its
	/// description is non-null. Dragging is enabled above 20 lines. The template alone has 14
	/// newlines (15 pieces), so the texts must add at least 6 more newlines before scrolling turns
	/// on.
	/// </summary>
	public void SetHowToLabel()
	{
		if (this.eventInfoDto == null)
		{
			return;
		}
		if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal))
		{
			this.informationLabel.text = string.Concat(new string[]
			{
				this.eventInfoDto.eventName,
				"\n\n◆イベント期間:\n",
				this.eventInfoDto.ttlStartDatetime,
				" ～ ",
				this.eventInfoDto.ttlEndDatetime,
				"\n\n",
				(this.eventInfoDto.description01 == null) ? string.Empty : "◆説明:\n",
				this.eventInfoDto.description01,
				"\n\n",
				(this.eventInfoDto.description02 == null) ? string.Empty : "◆ルール:\n",
				this.eventInfoDto.description02,
				"\n\n",
				(this.eventInfoDto.description03 == null) ? string.Empty : "◆注意事項:\n",
				this.eventInfoDto.description03,
				"\n\n"
			});
		}
		else
		{
			this.informationLabel.text = string.Concat(new string[]
			{
				this.eventInfoDto.eventNameEn,
				"\n\nEvent period:\n",
				this.eventInfoDto.ttlStartDatetime,
				" ～ ",
				this.eventInfoDto.ttlEndDatetime,
				"\n\n",
				(this.eventInfoDto.description01En == null) ? string.Empty : "◆Information:\n",
				this.eventInfoDto.description01En,
				"\n\n",
				(this.eventInfoDto.description02En == null) ? string.Empty : "◆Rule:\n",
				this.eventInfoDto.description02En,
				"\n\n",
				(this.eventInfoDto.description03En == null) ? string.Empty : "◆Notes:\n",
				this.eventInfoDto.description03En,
				"\n\n"
			});
		}
		this.dragscroll.enabled = (this.informationLabel.text.Split(new char[]
		{
			'\n'
		}).Length > 20);
	}

	private void LoadWebDataInformationFailure(JsonOperation jo)
	{
		// Shown without the filter so a tap closes it. SwitchTab returns immediately if HowTo is
		// already the current tab.
		this.OpenMessageWindow("Network error", false);
		this.SwitchTab("HowTo");
	}

	/// <summary>
	/// With a cached reply, it builds rows only if none exist. This covers the case where the
	/// stage-map check destroyed them. Otherwise it clears the old rows and requests fresh data.
	/// </summary>
	private void LoadWebDataReward()
	{
		if (EventRankingManager.EventId < 0)
		{
			this.LoadWebDataRewardFailure(null);
			return;
		}
		if (EventRankingManager.eventReward != null)
		{
			if (this.rewardIndexList.Count <= 0)
			{
				this.CreateRewardIndex(EventRankingManager.eventReward);
			}
			this.SetGiftTab();
			return;
		}
		for (int i = 0; i < this.rewardIndexList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.rewardIndexList[i].gameObject);
		}
		this.rewardIndexList.Clear();
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadEventRewards, delegate(JsonOperation jo)
		{
			this.LoadWebDataRewardSuccess(jo);
		}, delegate(JsonOperation jo)
		{
			this.LoadWebDataRewardFailure(jo);
		}, null, new string[]
		{
			"device_id",
			Global.deviceId,
			"event_id",
			EventRankingManager.EventId.ToString()
		});
		jsonOperation.Start();
		this.OpenMessageWindow("Loading...", true);
	}

	private void LoadWebDataRewardSuccess(JsonOperation jo)
	{
		// A reply that does not parse goes to the failure path. Otherwise the cache is replaced
		// and the rows are built and shown.
		EventRankingManager.eventReward = jo.GetJson<EventRankingManager.EventReward>();
		if (EventRankingManager.eventReward == null)
		{
			this.LoadWebDataRewardFailure(jo);
			return;
		}
		this.CreateRewardIndex(EventRankingManager.eventReward);
		this.SetGiftTab();
	}

	private void SetGiftTab()
	{
		// Closes the loading message and shows the reward window.
		this.CloseMessageWindow();
		if (!this.rewardWindow.activeSelf)
		{
			this.rewardWindow.SetActive(true);
		}
	}

	private void LoadWebDataRewardFailure(JsonOperation jo)
	{
		// SwitchTab sets tabMode to Gift before it loads rewards, so this call returns at its
		// same-tab check and only the error message changes.
		this.OpenMessageWindow("Network error", false);
		this.SwitchTab("Gift");
	}

	/// <summary>
	/// Fetches rewards only to decide whether a stage-map event can be played. No loading window is
	/// shown. It destroys existing reward rows, so the Gift tab rebuilds them from the cache later.
	/// </summary>
	private void LoadWebDataRewardOldMapEvent()
	{
		if (EventRankingManager.EventId < 0)
		{
			this.LoadWebDataRewardFailure(null);
			return;
		}
		for (int i = 0; i < this.rewardIndexList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.rewardIndexList[i].gameObject);
		}
		this.rewardIndexList.Clear();
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadEventRewards, delegate(JsonOperation jo)
		{
			this.LoadWebDataRewardSuccessOldMapEvent(jo);
		}, delegate(JsonOperation jo)
		{
			this.LoadWebDataRewardFailureOldMapEvent(jo);
		}, null, new string[]
		{
			"device_id",
			Global.deviceId,
			"event_id",
			EventRankingManager.EventId.ToString()
		});
		jsonOperation.Start();
	}

	private void LoadWebDataRewardSuccessOldMapEvent(JsonOperation jo)
	{
		// A reply that does not parse leaves the play button locked, as CheckEventSuccess set it.
		if (jo.GetJson<EventRankingManager.EventReward>() == null)
		{
			return;
		}
		EventRankingManager.eventReward = jo.GetJson<EventRankingManager.EventReward>();
		// The event starts out playable only if there is at least one reward.
		bool playable = EventRankingManager.eventReward.EventRewardBeanList != null && 0 < EventRankingManager.eventReward.EventRewardBeanList.Length;
		if (EventRankingManager.eventReward.EventRewardBeanList != null)
		{
			for (int i = 0; i < EventRankingManager.eventReward.EventRewardBeanList.Length; i++)
			{
				if (EventRankingManager.eventReward.EventRewardBeanList[i] != null)
				{
					// Any cat reward whose id is missing from local master data makes the event
					// unplayable, and the decoration loop below does the same for decorations.
					if (EventRankingManager.eventReward.EventRewardBeanList[i].presentCatId == (int)BuyDiamondWindow.Category.Cat && SaveData.instance.oRMAccessMst.GetMstCat(EventRankingManager.eventReward.EventRewardBeanList[i].presentId) == null)
					{
						playable = false;
						break;
					}
				}
			}
			for (int j = 0; j < EventRankingManager.eventReward.EventRewardBeanList.Length; j++)
			{
				if (EventRankingManager.eventReward.EventRewardBeanList[j] != null)
				{
					if (EventRankingManager.eventReward.EventRewardBeanList[j].presentCatId == (int)BuyDiamondWindow.Category.Decoration && SaveData.instance.oRMAccessMst.GetDecorationData(EventRankingManager.eventReward.EventRewardBeanList[j].presentId) == null)
					{
						playable = false;
						break;
					}
				}
			}
		}
		// Stage numbers above 8 are never playable.
		if (this.eventStageNo > 8)
		{
			playable = false;
		}
		// If playable, the lock follows the start time. If not playable but already started, a
		// version-up prompt is queued. If not playable and not started, the button stays locked.
		if (playable)
		{
			this.playEventButtonLock.SetActive(this.eventPlayLock);
			this.playEventButtonBreathMove.enabled = !this.eventPlayLock;
			this.playEventButtonCollider.enabled = !this.eventPlayLock;
		}
		else if (!this.eventPlayLock)
		{
			this.versionUpWindow.text = LocalizationCustom.Get("467", LocalizationCustom.LocalizeType.Normal);
			this.updateText.text = LocalizationCustom.Get("468", LocalizationCustom.LocalizeType.Normal);
			this.versionUpFlag = true;
		}
	}

	private void LoadWebDataRewardFailureOldMapEvent(JsonOperation jo)
	{
	}

	private void SendAppMarket()
	{
		// Opens the URL stored by the last accepted event check.
		Application.OpenURL(EventRankingManager.MarketURL);
	}

	/// <summary>
	/// Creates one row per non-null reward, stacked by how many rows exist so far, so a null entry
	/// leaves no gap. Entries [a, null, b] put b 105 below a. Labels are filled at the end.
	/// </summary>
	private void CreateRewardIndex(EventRankingManager.EventReward data)
	{
		if (EventRankingManager.eventReward == null || EventRankingManager.eventReward.EventRewardBeanList == null)
		{
			return;
		}
		for (int i = 0; i < data.EventRewardBeanList.Length; i++)
		{
			if (data.EventRewardBeanList[i] != null)
			{
				RewardIndex rewardIndex = UnityEngine.Object.Instantiate<RewardIndex>(this.rewardIndexOriginal);
				rewardIndex.transform.parent = this.rewardIndexOriginal.transform.parent;
				rewardIndex.transform.localScale = this.rewardIndexOriginal.transform.localScale;
				rewardIndex.transform.localPosition = this.rewardIndexOriginal.transform.localPosition + Vector3.down * EventRankingManager.rewardIndexHeight * this.rewardIndexList.Count;
				rewardIndex.gameObject.SetActive(true);
				rewardIndex.id = data.EventRewardBeanList[i].id;
				rewardIndex.presentType = data.EventRewardBeanList[i].presentCatId;
				rewardIndex.presentId = data.EventRewardBeanList[i].presentId;
				rewardIndex.elementVolume = data.EventRewardBeanList[i].presentVolume;
				rewardIndex.getCountLabel.text = rewardIndex.elementVolume.ToString();
				BuyDiamondWindow.SetSpriteName(rewardIndex.icon, (BuyDiamondWindow.Category)rewardIndex.presentType, rewardIndex.presentId, false);
				// An empty sprite name makes BuyDiamondWindow.NotSupport handle the row.
				if (string.IsNullOrEmpty(rewardIndex.icon.spriteName))
				{
					BuyDiamondWindow.NotSupport(rewardIndex.icon, rewardIndex.itemNameLabel);
				}
				if (data.EventRewardBeanList[i].rankingStatus01 == -1)
				{
					rewardIndex.icon.color = Color.black;
				}
				this.rewardIndexList.Add(rewardIndex);
			}
		}
		this.SetGiftLabel(data);
	}

	/// <summary>
	/// Reapplies the labels from the cached reward reply. It does nothing before any reward reply
	/// has arrived.
	/// </summary>
	public void SetGiftLabel()
	{
		if (EventRankingManager.eventReward != null)
		{
			this.SetGiftLabel(EventRankingManager.eventReward);
		}
	}

	/// <summary>
	/// Stage-map events show one threshold. Other events show a range: start 1 and end 10 give
	/// prefix, 1, suffix, " ～ ", 10, suffix. The item name follows the current language.
	/// </summary>
	private void SetGiftLabel(EventRankingManager.EventReward data)
	{
		if (data == null || data.EventRewardBeanList == null || this.rewardIndexList == null)
		{
			return;
		}
		string rankPrefix = string.Empty;
		string rankSuffix = string.Empty;
		if (this.stageEventFlag)
		{
			rankPrefix = LocalizationCustom.Get("469", LocalizationCustom.LocalizeType.Normal);
			rankSuffix = LocalizationCustom.Get("470", LocalizationCustom.LocalizeType.Normal);
		}
		else
		{
			rankPrefix = LocalizationCustom.Get("626", LocalizationCustom.LocalizeType.Normal);
			rankSuffix = LocalizationCustom.Get("465", LocalizationCustom.LocalizeType.Normal);
		}
		for (int i = 0; i < this.rewardIndexList.Count; i++)
		{
			if (!(this.rewardIndexList[i] == null))
			{
				if (data.EventRewardBeanList.Length > i && data.EventRewardBeanList[i] != null)
				{
					if (this.stageEventFlag)
					{
						this.rewardIndexList[i].getRankLabel.text = rankPrefix + data.EventRewardBeanList[i].ptNeededEnd + rankSuffix;
					}
					else
					{
						this.rewardIndexList[i].getRankLabel.text = string.Concat(new object[]
						{
							rankPrefix,
							data.EventRewardBeanList[i].ptNeededStart,
							rankSuffix,
							" ～ ",
							data.EventRewardBeanList[i].ptNeededEnd,
							rankSuffix
						});
					}
					if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal))
					{
						this.rewardIndexList[i].itemNameLabel.text = data.EventRewardBeanList[i].description;
					}
					else
					{
						this.rewardIndexList[i].itemNameLabel.text = data.EventRewardBeanList[i].descriptionEn;
					}
				}
			}
		}
	}

	/// <summary>
	/// Recycles the rank rows while the panel scrolls. Every frame without movement returns early,
	/// and any inactive row stops the pass. Each of up to Count passes moves at most one row, so a
	/// fast scroll can move several rows in one frame. Then the rows are relabelled from the top,
	/// starting at topIndex.
	/// </summary>
	private void Switch()
	{
		if (EventRankingManager.eventRankList == null || EventRankingManager.eventRankList.EventUserRankDtoList == null || this.indexList == null || this.indexList.Count <= 0 || this.panel == null || this.limitTop == null || this.limitBottom == null)
		{
			return;
		}
		Vector3 move = this.panel.transform.localPosition - this.oldPnaelPosition;
		this.oldPnaelPosition = this.panel.transform.localPosition;
		if (move.y == 0f)
		{
			return;
		}
		RankingIndex[] rows = new RankingIndex[this.indexList.Count];
		for (int i = 0; i < this.indexList.Count; i++)
		{
			if (!(this.indexList[i] == null))
			{
				if (!this.indexList[i].gameObject.activeSelf)
				{
					return;
				}
				rows[i] = this.indexList[i];
			}
		}
		for (int j = 0; j < this.indexList.Count; j++)
		{
			GameObject topRow = null;
			GameObject bottomRow = null;
			for (int k = 0; k < this.indexList.Count; k++)
			{
				if (!(this.indexList[k] == null))
				{
					// topRow ends as the row with the highest y, and bottomRow as the one with the
					// lowest.
					if (topRow == null || topRow.transform.localPosition.y < this.indexList[k].transform.localPosition.y)
					{
						topRow = this.indexList[k].gameObject;
					}
					if (!(bottomRow == null) && bottomRow.transform.localPosition.y <= this.indexList[k].transform.localPosition.y)
					{
						continue;
					}
					bottomRow = this.indexList[k].gameObject;
				}
			}
			if (topRow == null || bottomRow == null)
			{
				return;
			}
			// Scrolling up moves a row that has passed limitTop to the bottom, but only while
			// entries remain below the visible ones. With 35 entries and 20 rows, topIndex stops
			// at 15, so the last row shows rank 35.
			if (EventRankingManager.eventRankList.EventUserRankDtoList.Length > this.topIndex + this.indexList.Count && move.y > 0f)
			{
				if (topRow.transform.position.y > this.limitTop.transform.position.y)
				{
					topRow.transform.localPosition = bottomRow.transform.localPosition + this.offset;
					this.topIndex++;
					continue;
				}
			}
			// Scrolling down moves the bottom row above the top once it passes limitBottom, until
			// topIndex returns to 0.
			if (0 < this.topIndex && move.y < 0f && bottomRow.transform.position.y < this.limitBottom.transform.position.y)
			{
				bottomRow.transform.localPosition = topRow.transform.localPosition - this.offset;
				this.topIndex--;
			}
		}
		if (rows != null || rows.Length > 0)
		{
			for (int l = 0; l < this.indexList.Count; l++)
			{
				// Sorts rows by descending y, so rows[0] is the row on screen that sits highest.
				for (int m = 0; m < this.indexList.Count - 1; m++)
				{
					if (!(rows[m] == null) && !(rows[m + 1] == null) && rows[m].transform.localPosition.y <= rows[m + 1].transform.localPosition.y)
					{
						RankingIndex rankingIndex = rows[m];
						rows[m] = rows[m + 1];
						rows[m + 1] = rankingIndex;
					}
				}
			}
			// Labels the sorted rows with consecutive entries from topIndex on. With topIndex 3,
			// the rows show ranks 4 to 23. It stops when the list runs out.
			int entry = this.topIndex;
			int entryCount = EventRankingManager.eventRankList.EventUserRankDtoList.Length;
			for (int n = 0; n < rows.Length; n++)
			{
				if (entryCount <= entry)
				{
					break;
				}
				if (!(rows[n] == null) && rows[n].gameObject.activeSelf)
				{
					rows[n].playerName.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].userName;
					rows[n].rank.text = (entry + 1).ToString() + "th";
					rows[n].date.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].updateDatetime;
					rows[n].point.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].userValue.ToString() + string.Empty;
					rows[n].country.text = EventRankingManager.eventRankList.EventUserRankDtoList[entry].countryCode;
					rows[n].countrySprite.spriteName = EventRankingManager.eventRankList.EventUserRankDtoList[entry].countryCode.ToUpper();
					entry++;
				}
			}
		}
	}

	/// <summary>
	/// Returns the scroll to its start. Because oldPnaelPosition and the panel position are both
	/// zero, the next Switch sees no movement.
	/// </summary>
	public void InitPanel()
	{
		this.topIndex = 0;
		this.oldPnaelPosition = default(Vector3);
		this.panel.transform.localPosition = Vector3.zero;
		this.panel.clipOffset = this.clipOffset;
	}

	public void CheckEvent()
	{
		// The reply goes to CheckEventSuccess or CheckEventFailure. Start calls this once per
		// scene.
		JsonOperation jsonOperation = JsonManager.Create(URL.LoadCurrentEvent, delegate(JsonOperation jo)
		{
			this.CheckEventSuccess(jo);
		}, delegate(JsonOperation jo)
		{
			this.CheckEventFailure(jo);
		}, null, new string[]
		{
			"device_id",
			Global.deviceId
		});
		jsonOperation.Start();
	}

	private void CheckEventSuccess(JsonOperation jo)
	{
		// A reply that does not parse is handled like a missing event, but without touching
		// Header.EventWindowStartOpen.
		this.eventInfoCheck = jo.GetJson<EventRankingManager.EventInformation>();
		if (this.eventInfoCheck == null)
		{
			this.CheckEventFailure(null);
			return;
		}
		// Clears the kind flags so that a new reply decides them from scratch.
		this.eventInfoDto = null;
		this.stageEventFlag = false;
		this.accumulationEventFlag = false;
		if (this.eventInfoCheck.EventInfoBean != null)
		{
			this.eventInfoDto = this.eventInfoCheck.EventInfoBean;
		}
		else if (this.eventInfoCheck.EventInfoBean2 != null)
		{
			this.eventInfoDto = this.eventInfoCheck.EventInfoBean2;
		}
		// Only an active event of kind 0, 1 or 2 is accepted; anything else reaches
		// CheckEventFailure at the end.
		if (this.eventInfoDto != null && 1 <= this.eventInfoDto.activeFlag && (this.eventInfoDto.rankingType02 == 0 || this.eventInfoDto.rankingType02 == 1 || this.eventInfoDto.rankingType02 == 2))
		{
			// A new event id drops both caches so that old rankings and rewards are not shown.
			if (EventRankingManager.EventIdTemp != this.eventInfoDto.eventId)
			{
				EventRankingManager.eventReward = null;
				EventRankingManager.eventRankList = null;
				EventRankingManager.EventIdTemp = this.eventInfoDto.eventId;
			}
			EventRankingManager.EventId = this.eventInfoDto.eventId;
			int isTtlStart = this.eventInfoCheck.isTtlStart;
			this.eventButtonLockSprite.gameObject.SetActive(false);
			this.eventButtonCollider = true;
			EventRankingManager.eventflag = true;
			EventRankingManager.MarketURL = this.eventInfoCheck.marketURL;
			this.eventPlayLock = (isTtlStart == 0);
			this.playEventButtonLock.SetActive(this.eventPlayLock);
			this.playEventButtonBreathMove.enabled = !this.eventPlayLock;
			this.playEventButtonCollider.enabled = !this.eventPlayLock;
			if (this.finger != null)
			{
				this.finger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.NormalEvent));
			}
			// The balloon appears only when the cat tutorial flag is set, the event has started,
			// there is no level lock, and no finger hint is showing.
			if (CageManager.CatTutorialFlag && !this.eventPlayLock && !this.eventButtonLevelLockSprite.gameObject.activeSelf && (this.finger == null || !this.finger.activeSelf))
			{
				this.baloon.SetActive(true);
			}
			if (this.eventInfoDto.rankingType02 == 0 || this.eventInfoDto.rankingType02 == 2)
			{
				EventRankingManager.CurrentScore = this.eventInfoCheck.eventUserValue01;
				this.eventStageWidth = this.eventInfoDto.eventState02;
				this.eventStageHeight = this.eventInfoDto.eventState01;
				this.eventStageTime = this.eventInfoDto.eventState03;
				this.eventBlockColorTotal = this.eventInfoDto.eventState04;
				// Clamps the stage size. Width 12 becomes 9 and height 0 becomes 9. Width 2 with
				// height 2 becomes 3 × 3, while width 2 with height 5 is left as is.
				if (this.eventStageWidth > 9 || this.eventStageWidth <= 0)
				{
					this.eventStageWidth = 9;
				}
				if (this.eventStageHeight > 9 || this.eventStageHeight <= 0)
				{
					this.eventStageHeight = 9;
				}
				if (this.eventStageWidth < 3 && this.eventStageHeight < 3)
				{
					this.eventStageWidth = 3;
					this.eventStageHeight = 3;
				}
				if (this.eventStageTime <= 1)
				{
					this.eventStageTime = 60;
				}
				if (this.eventBlockColorTotal < 3 || this.eventBlockColorTotal > 5)
				{
					this.eventBlockColorTotal = 5;
				}
				this.rankingButton.SetActive(true);
				// Accumulation events reset the saved score when the event changes and resend a
				// score whose upload has not completed.
				if (this.eventInfoDto.rankingType02 == 2)
				{
					this.accumulationEventFlag = true;
					if (SaveData.instance.data.eventId != EventRankingManager.EventId)
					{
						SaveData.instance.data.eventId = EventRankingManager.EventId;
						SaveData.instance.data.eventScore = 0;
					}
					if (!EventRankingManager.SaveSuccess)
					{
						EventRankingManager.SaveUserEventData(SaveData.instance.data.eventScore);
					}
				}
			}
			else if (this.eventInfoDto.rankingType02 == 1)
			{
				// Stage-map events keep the play button locked until LoadWebDataRewardOldMapEvent
				// decides. They hide the ranking button and, for a new event, clear stored type 2
				// stages and event stars.
				this.stageEventFlag = true;
				this.eventStageNo = this.eventInfoDto.rankingType03;
				this.eventDataNo = this.eventInfoDto.eventState01;
				EventRankingManager.EventDesignNo = this.eventInfoDto.eventState02;
				if (EventRankingManager.CheckChangeSprite())
				{
					this.eventButtonSpriteLocalize.key = "ButtonEvent" + EventRankingManager.EventDesignNo;
					this.eventButtonSpriteLocalize.OnLocalize();
				}
				this.playEventButtonLock.SetActive(true);
				this.playEventButtonBreathMove.enabled = false;
				this.playEventButtonCollider.enabled = false;
				this.LoadWebDataRewardOldMapEvent();
				this.rankingButton.SetActive(false);
				if (SaveData.instance.data.eventId != EventRankingManager.EventId)
				{
					SaveData.instance.data.eventId = EventRankingManager.EventId;
					SaveData.instance.oRMAccess.DeleteStageType(2);
					SaveData.instance.stageStarsData.eventStage1.Clear();
				}
				if (!EventRankingManager.SaveSuccessOldMap)
				{
					EventRankingManager.SaveUserOldEventStarsNum();
				}
			}
			// Opening the Gift tab loads the rewards. For kind 1 events,
			// LoadWebDataRewardOldMapEvent has already sent its own reward request.
			this.SwitchTab("Gift");
			return;
		}
		this.CheckEventFailure(null);
	}

	/// <summary>
	/// True until the current EventId has been stored. With 12 stored and EventId 13 it is true.
	/// Setting false writes nothing, so the flag cannot be turned back on for the same event.
	/// </summary>
	public static bool EventBaloonFlag
	{
		get
		{
			return PlayerPrefs.GetInt("EventBaloonFlagKey", 0) != EventRankingManager.EventId;
		}
		set
		{
			if (value)
			{
				PlayerPrefs.SetInt("EventBaloonFlagKey", EventRankingManager.EventId);
			}
		}
	}

	/// <summary>
	/// A non-null jo means the request itself failed, which is the only case that clears
	/// Header.EventWindowStartOpen. Every call resets the event id, score, design number and button
	/// state.
	/// </summary>
	private void CheckEventFailure(JsonOperation jo)
	{
		if (jo != null)
		{
			Header.EventWindowStartOpen = false;
		}
		EventRankingManager.EventId = -1;
		EventRankingManager.CurrentScore = 0;
		this.stageEventFlag = false;
		this.eventPlayLock = true;
		EventRankingManager.EventDesignNo = 0;
		this.eventButtonLockSprite.gameObject.SetActive(true);
		this.eventButtonCollider = false;
		EventRankingManager.eventflag = false;
		this.baloon.SetActive(false);
		if (this.finger != null)
		{
			this.finger.SetActive(false);
		}
	}

	private void UpdateEventButton()
	{
		// Sets the balloon text each frame while the balloon is showing.
		if (this.baloon.activeSelf)
		{
			this.baloonLabel.text = LocalizationCustom.Get("471", LocalizationCustom.LocalizeType.Normal);
		}
		// Opens the version-up prompt once, the first time the event window is open after the flag
		// was set.
		if (this.eventWindow.openFlag && this.versionUpFlag)
		{
			this.versionUpFlag = false;
			this.versionUpWindow.openFlag = true;
		}
	}

	/// <summary>
	/// Non-accumulation scores are sent only if they beat CurrentScore: with CurrentScore 500, a
	/// score of 480 sends nothing. SaveSuccess remains false until the success callback runs. The
	/// rank cache is dropped so the next view fetches fresh data.
	/// </summary>
	public static void SaveUserEventData(int score)
	{
		if (!StageModeManager.AccumulationEventFlag && score <= EventRankingManager.CurrentScore)
		{
			return;
		}
		EventRankingManager.SaveSuccess = false;
		JsonOperation jsonOperation = JsonManager.Create(URL.InsertEventUserScore, new Action<JsonOperation>(EventRankingManager.SaveUserEventDataSuccess), new string[]
		{
			"device_id",
			Global.deviceId,
			"user_value01",
			score.ToString(),
			"user_value02",
			"0",
			"user_value03",
			"0",
			"user_value04",
			"0",
			"user_value05",
			"0",
			"login_datetime",
			DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
		});
		jsonOperation.Start();
		EventRankingManager.eventRankList = null;
	}

	private static void SaveUserEventDataSuccess(JsonOperation jo)
	{
		EventRankingManager.SaveSuccess = true;
	}

	/// <summary>
	/// Uploads the Event1 star total and star count. SaveSuccessOldMap remains false until the
	/// success callback runs.
	/// </summary>
	public static void SaveUserOldEventStarsNum()
	{
		EventRankingManager.SaveSuccessOldMap = false;
		JsonOperation jsonOperation = JsonManager.Create(URL.InsertEventUserScore, new Action<JsonOperation>(EventRankingManager.SaveUserOldEventStarsNumSuccess), new string[]
		{
			"device_id",
			Global.deviceId,
			"user_value01",
			WorldManager.getStageStarsNum(WorldManager.Mode.Event1).ToString(),
			"user_value02",
			WorldManager.GetStageStarsCount(WorldManager.Mode.Event1).ToString(),
			"user_value03",
			"0",
			"user_value04",
			"0",
			"user_value05",
			"0",
			"login_datetime",
			DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
		});
		jsonOperation.Start();
	}

	private static void SaveUserOldEventStarsNumSuccess(JsonOperation jo)
	{
		EventRankingManager.SaveSuccessOldMap = true;
	}

	/// <summary>
	/// Closes the window and clears the endless-event stage flag.
	/// </summary>
	private void CloseEventWindow()
	{
		this.eventWindow.Close();
		StageData.EndlessEventFlag = false;
	}

	/// <summary>
	/// Marks the balloon as seen for this event, then configures the stage managers for either a
	/// stage-map event or a timed stage. It also clears the weekly, battle and guild modes.
	/// </summary>
	private void SetEventData()
	{
		EventRankingManager.EventBaloonFlag = true;
		if (this.stageEventFlag)
		{
			Event1StageData.EventDataNo = this.eventDataNo;
			StageSelectManager.StageEventFlag = true;
		}
		else
		{
			StageModeManager.AccumulationEventFlag = this.accumulationEventFlag;
			StageData.SetEventStageData(this.eventBlockColorTotal, this.eventStageTime, this.eventStageHeight, this.eventStageWidth);
			StageSelectManager.StageEventFlag = false;
		}
		StageModeManager.WeeklyEvent = false;
		StageModeManager.BattleFlag = false;
		StageModeManager.GuildFlag = false;
	}
}
