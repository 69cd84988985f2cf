/*
 * Drives the top header bar of the stage-select and cage scenes, keeping its counters, timers,
 * sale badges and buttons in line with the saved player data and with static flags from the shop,
 * world and cage managers. Awake may start the one-time starter sale before anything is shown.
 * Start then sets which buttons exist in the current scene and activates one sale variant. Update
 * refreshes the labels and badges each frame and opens any event window that another scene asked
 * for through the static start-open flags. The event Open methods share
 * StageSelectManager.ReadyActive as a guard so only one window opens at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TapjoyUnity;
using System.Collections.Generic;

public class Header : MonoBehaviour
{

	public UILabel timerLabel;
	public UILabel heartLabel;
	public BuyDiamondButton lifePointBuyButton;
	public MessageWindow shopWindow;
	public DiamondShop diamondShopWindow;
	public MessageWindow coinShopWindow;
	public MessageWindow furnitureShopWindow;
	public MessageWindow dressUpWindow;
	public MessageWindow saleWindow;
	public GameObject furnitureHelpObject;
	public GameObject furnitureShopTapJoyObject;
	public GameObject normalShopTapJoyObject;
	public UILabel saleTimerLabel;
	/// <summary>
	/// Each label gets the sale countdown wrapped in two localized strings; an empty list just
	/// skips that step.
	/// </summary>
	public List<UILabel> saleTimerLabel2;
	public GameObject saleButton;
	public bool saleWindowOpenFlag = false;
	/// <summary>
	/// Sale variants indexed by the A/B values from DiamondShop; Start activates exactly one of
	/// them, so the list must hold an entry at every index those values can take.
	/// </summary>
	public List<GameObject> saleTestList;

	public UILabel diamondNum;
	public UILabel diamondNumDummy;
	/// <summary>
	/// Target offset for the animated diamond count; while it is non-zero the dummy label stays in
	/// place of the real one.
	/// </summary>
	public int diamondDummy;
	/// <summary>
	/// Offset currently shown, moved one step per frame toward diamondDummy by UpdateDiamond.
	/// </summary>
	public int diamondDummyNow;
	public UISprite saleSprite;
	public UILabel coinNum;
	public UISprite coinSaleSprite;
	public GameObject saleAnimation;
	public GameObject coinSaleAnimation;
	public GameObject lifeSaleAnimation;
	public UILabel catNum;
	public GameObject catHousePanel;
	public UISprite fingerSprite;
	public GameObject sceneMoveButton;
	public UISprite sceneMoveButtonSprite;
	public UISprite sceneMoveHouseButtonSprite;
	public Cross.Android.Analytics.AnalyticsButton sceneMoveAnalyticsButton;
	public TouchMessage SceneMoveButtonMessage;
	public GameObject shopButton;
	public GameObject furnitureShopButton;
	public HelpManager helpManager;
	public GameObject catHelpButton;
	public HelpManager catHelpManager;
	public NoLifeWindow noLifeWindow;
	public UISprite visitButton;
	public BoxCollider visitButtonColider;
	public GameObject visitReturnButton;
	public GameObject strokeRankingButton;
	public GameObject screenShotButton;
	public CircleRotation circleRotation;
	public GameObject coinButton;
	/// <summary>
	/// Local position the coin button takes after it is re-parented under the furniture shop window
	/// in the cage scene.
	/// </summary>
	public Vector3 coinButtonPos;
	public GameObject interchangeButton;
	public GameObject trainingRankingButton;
	public GameObject collectionButton;
	public GameObject gachaButton;
	public GameObject dressUpSceneButton;
	public GameObject cageSceneButton;
	public UISprite dressUpSceneButtonSprite;
	public GameObject dressUpButton;
	public GameObject hideDressScene;
	public GameObject inviteWindowButton;
	public GameObject raceSceneButton;
	public GameObject catNewAnimation;
	public GameObject catCageHelpButton;

	/// <summary>
	/// PlayerPrefs key holding HideHeaderFlag as 1 or 0.
	/// </summary>
	private const string HideHeaderFlagKey = "HideHeaderFlagKey";

	public EventRankingManager eventRankingManager;
	public GameObject eventButton;
	public GameObject eventMapBackButton;
	public UILabel eventMapBackButtonLabel;
	public GameObject achieveButton;
	public GameObject helpButton;
	public WeeklyEventRankingManager weeklyEventRankingManager;
	public GameObject weeklyEventButton;
	/// <summary>
	/// Set from outside this class to ask the header to open its window on a later Update; the
	/// Update method for that window clears the flag once it acts on it.
	/// </summary>
	public static bool WeeklyEventWindowStartOpen;
	public RaceRankingManager raceRankingManager;
	public GameObject raceButton;
	public static bool raceWindowStartOpen;

	/// <summary>
	/// Objects the player can hide with SetHideHeaderObject; null entries are allowed and skipped.
	/// </summary>
	public List<GameObject> hideHeaderObjectList = new List<GameObject>();

	[SerializeField]
	private MessageWindow levelShortageWindow;
	[SerializeField]
	private GameObject difficultButton;
	[SerializeField]
	private GameObject difficultButtonLevelLockSprite;
	[SerializeField]
	private UISprite difficultButtonSprite;
	[SerializeField]
	private GameObject difficultBaloon;
	[SerializeField]
	private GameObject difficultFree;
	[SerializeField]
	private UILabel difficultBaloonLabel;
	[SerializeField]
	private GameObject difficultFinger;

	public static bool EventWindowStartOpen = false;

	static WorldManager.Mode prevWorldMode;

	public BattleEventRankingManager battleEventRankingManager;
	public GameObject battleEventButton;
	public static bool BattleEventWindowStartOpen;

	public GuildEventRankingManager guildEventRankingManager;
	public GameObject guildEventButton;
	public static bool GuildEventWindowStartOpen;

	public UILabel dressUpNum;

	void Awake()
	{
		// The starter sale starts once: the player has cleared at least FirstSaleStage - 1 stages,
		// no sale timer is running, no pack was granted yet, and the scene is stage select.
		if (SaveData.instance.data.stageStars.Count >= DiamondShop.FirstSaleStage - 1 &&
			SaveData.instance.data.firstPlayTimer <= 0 &&
			SaveData.instance.data.itemPack == 0 &&
			Application.loadedLevelName == "StageSelect000")
		{
			// Setting itemPack to 1 makes the first condition fail on later loads, so the sale
			// cannot restart after its timer runs out.
			SaveData.instance.data.itemPack = 1;
			SaveData.instance.data.firstPlayTimer = DiamondShop.FirstSaleTimer;

			if (DiamondShop.ABTest_Starter_Flag == 0)
			{
				// Reports which starter variant the player got. Even user ids get variant A, odd
				// ids variant B, written as "5" plus two digits, so variant 3 becomes "503".
				var json = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
					ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction_2,
					new string[]{
						"device_id", Global.deviceId,
						"action_category", SaveData.instance.data.user_id % 2 == 0 ?
							"5" + string.Format("{0:00}",DiamondShop.ABTest_Starter_A) :
							"5" + string.Format("{0:00}",DiamondShop.ABTest_Starter_B),
						"app_ver", "1" });	// スターターパックなら1
				json.Start ();
			}

			// Saved right away so the granted pack and the new timer outlast a crash or a restart.
			saleWindowOpenFlag = true;
			SaveData.instance.Save();
		}
	}

	// Use this for initialization
	void Start()
	{
		// Must run before the rest of Start, since it reads the scene name and manager flags to
		// decide which buttons exist.
		InitSceneObject();
		DiamondShop.LoadProductInfo();
		Tapjoy.GetCurrencyBalance();
		if (VisitManager.VisitMode)
		{
			// Hides the whole header while visiting; the rest of Start still runs for this call.
			this.gameObject.SetActive(false);
		}

		// Flag 0 means the A/B test is running and the user id parity picks the variant; any other
		// value is used as the index itself.
		if (DiamondShop.ABTest_Starter_Flag == 0)
		{
			if (SaveData.instance.data.user_id % 2 == 0)
			{
				saleTestList[DiamondShop.ABTest_Starter_A].SetActive(true);
			}
			else
			{
				saleTestList[DiamondShop.ABTest_Starter_B].SetActive(true);
			}
		}
		else
		{
			saleTestList[DiamondShop.ABTest_Starter_Flag].SetActive(true);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Refresh order has no dependencies between steps; each call reads shared save data on its
		// own.
		UpdateLife(timerLabel);
		UpdateShop();
		UpdateDiamond();
		UpdateCatNum();
		UpdateEventWindow();
		UpdateWeeklyEventWindow();
		UpdateBattleEventWindow();
		UpdateDifficultButton();
		UpdateDressUpNum();

		// Closes an open sale window as soon as the sale timer reaches zero.
		if (saleWindow.openFlag) {
			if (SaveData.instance.data.firstPlayTimer <= 0) {
				saleWindow.Close ();
			}
		}
	}

	void InitLife()
	{
	}

	public void UpdateLife(UILabel label)
	{
		// A running free-play timer takes over the label and blanks the heart count; otherwise the
		// heart count and the refill timer are shown.
		if (SaveData.instance.data.stageFreeTimer <= 0)
		{
			// 通常時
			if (SaveData.instance.data.chancePoint > 0)
			{
				// Subtracts hearts still playing their gain animation, so the number rises only
				// when each animation lands.
				heartLabel.text = (SaveData.instance.data.chancePoint - Heart.HeartAnimeNum).ToString();
			}
			else
			{
				heartLabel.text = "0";
			}

			// Five or more hearts counts as full, so no refill countdown is shown.
			if (SaveData.instance.data.chancePoint >= 5)
			{
				label.text = "FULL";
			}
			else
			{
				// Seconds are truncated then split into mm:ss, for example 125.7 gives 02:05.
				// Values of 100 minutes or more print three minute digits.
				string chanceTimerStr = string.Empty +
					(((int)SaveData.instance.data.addChanceTimer) / 60).ToString("00") + ":" +
					(((int)SaveData.instance.data.addChanceTimer) % 60).ToString("00");
				label.text = chanceTimerStr;
			}
		}
		else
		{
			// 無料時間中
			string stageFreeTimerStr = string.Empty +
				(((int)SaveData.instance.data.stageFreeTimer) / 60).ToString("00") + ":" +
				(((int)SaveData.instance.data.stageFreeTimer) % 60).ToString("00");
			label.text = stageFreeTimerStr;

			heartLabel.text = string.Empty;
		}
	}

	public void OpenLifePointBuyWindow()
	{
		lifePointBuyButton.OpenBuyWindow();
	}

	void OpenShopWindow()
	{
		shopWindow.openFlag = true;
	}


	void OpenDiamondShopWindow()
	{
		diamondShopWindow.OpenOrConnect();
	}

	void OpenCoinShopWindow()
	{
		coinShopWindow.openFlag = true;
	}

	void OpenFurnitureShopWindow()
	{
		// Entry 3 of the reward list belongs to the furniture shop; the help object is shown
		// either way and only the Tapjoy object follows the flag.
		if (DiamondShop.TapjoyAndCARewardList[3].show)
		{
			furnitureHelpObject.SetActive(true);
			furnitureShopTapJoyObject.SetActive(true);
		}
		else
		{
			furnitureHelpObject.SetActive(true);
			furnitureShopTapJoyObject.SetActive(false);
		}

		furnitureShopWindow.openFlag = true;
	}

	void OpenDressUpWindow()
	{
		dressUpWindow.openFlag = true;
	}

	void UpdateShop()
	{
	}

	void UpdateDiamond()
	{
		// The dummy label shows while the count is still moving or a non-zero offset is set; with
		// both at zero the real label returns.
		diamondNumDummy.gameObject.SetActive(diamondDummyNow != diamondDummy || diamondDummy != 0);
		if (diamondNumDummy.gameObject.activeSelf)
		{
			diamondNum.gameObject.SetActive(false);

			// Moves one diamond per frame: with a target of 0 and a current offset of 3, the label
			// shows points minus 3, minus 2, minus 1, then the real label comes back.
			if (diamondDummyNow > diamondDummy)
			{
				diamondDummyNow--;
			}
			else if (diamondDummyNow < diamondDummy)
			{
				diamondDummyNow++;
			}
			diamondNumDummy.text = (SaveData.instance.data.diamondPoint - diamondDummyNow).ToString();
		}
		else
		{
			diamondNum.gameObject.SetActive(true);
			diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
		}

		if (saleSprite != null)
		{
			saleSprite.gameObject.SetActive(DiamondShop.SaleFlag);
		}

		if (coinSaleSprite != null)
		{
			coinSaleSprite.gameObject.SetActive(DiamondShop.CoinSaleFlag);
		}

		if (coinNum != null)
		{
			coinNum.text = SaveData.instance.data.coinNum.ToString();
		}

		if (coinSaleAnimation != null)
		{
			coinSaleAnimation.SetActive(DiamondShop.CoinSaleFlag);
		}

		if (saleAnimation != null)
		{
			// The diamond sale animation waits until the starter sale timer is over, so the two
			// offers are not shown at once.
			saleAnimation.SetActive(DiamondShop.SaleFlag && SaveData.instance.data.firstPlayTimer <= 0);
		}

		if (lifeSaleAnimation != null)
		{
			lifeSaleAnimation.SetActive(DiamondShop.HeartSale);
		}

		if (catNewAnimation != null)
		{
			catNewAnimation.SetActive(CatSelectWindow.CheckNewHamster());
		}

		if (saleTimerLabel != null && SaveData.instance.data.firstPlayTimer > 0)
		{
			// Formats the sale timer as hh:mm:ss; for 3725 seconds this gives 01:02:05. The hour
			// field is taken modulo 60 like the others.
			string time = ((int)(SaveData.instance.data.firstPlayTimer / 60 / 60) % 60).ToString("00") + ":" +
				((int)(SaveData.instance.data.firstPlayTimer / 60) % 60).ToString("00") + ":" +
				((int)SaveData.instance.data.firstPlayTimer % 60).ToString("00");
			saleTimerLabel.text = time;

			for (int i = 0; i < saleTimerLabel2.Count; i++)
			{
				saleTimerLabel2[i].text = LocalizationCustom.Get("738", LocalizationCustom.LocalizeType.Normal) + time + LocalizationCustom.Get("739", LocalizationCustom.LocalizeType.Normal);
			}
		}

		if (saleButton != null)
		{
			saleButton.SetActive(SaveData.instance.data.firstPlayTimer > 0);
			// In the cage scene with roulette bonuses pending, the sale button moves lower, from y
			// 300 to y 190.
			if (RouletteManager.RouletteBonusCount > 0 && Application.loadedLevelName == "Cage")
			{
				saleButton.transform.localPosition = new Vector3(171, 190, -100);
			}
			else
			{
				saleButton.transform.localPosition = new Vector3(171, 300, -100);
			}
		}

		if(saleWindow.openFlag){
			if (SaveData.instance.data.firstPlayTimer <= 0) {
				saleWindow.Close ();
			}
		}

	}

	void UpdateCatNum()
	{
		// Shows cats present over cage capacity, for example "7/10".
		catNum.text = CageManager.catNum + "/" + SaveData.instance.data.catCapacityCurrent;
	}

	void InitSceneObject()
	{
		// シーンによって分ける
		bool cageSceneFlag = (Application.loadedLevelName == "Cage");

		// ネコハウスパネル
		catHousePanel.SetActive(cageSceneFlag && !CageManager.DressUpScene);
		// イベントボタン
		eventButton.SetActive(!cageSceneFlag && !(WorldManager.worldMode == WorldManager.Mode.Event1) && DiamondShop.EventButtonActive);
		// ウィークリーイベントボタン
		weeklyEventButton.SetActive(!cageSceneFlag && !(WorldManager.worldMode == WorldManager.Mode.Event1) && DiamondShop.WeeklyEventButtonActive);
		// The event map back button is the reverse of the event buttons: only shown outside the
		// cage while in Event1 mode.
		eventMapBackButton.SetActive(!cageSceneFlag && WorldManager.worldMode == WorldManager.Mode.Event1);
		// バトルイベントボタン
		battleEventButton.SetActive(!cageSceneFlag && !(WorldManager.worldMode == WorldManager.Mode.Event1) && DiamondShop.BattleEventButtonActive);

		circleRotation.gameObject.SetActive(!cageSceneFlag && !(WorldManager.worldMode == WorldManager.Mode.Event1));

		// 猫まとめボタン周りの調整
		CheckCircleRotationAndFinger();

		if(raceButton != null){
			raceButton.SetActive(cageSceneFlag && CageManager.DressUpScene && DiamondShop.RaceButtonActive);
		}
		// helpButton must be settled here because the visit and collection buttons further down
		// read its activeSelf.
		catHelpButton.SetActive(catHelpManager.HelpFlag);
		catCageHelpButton.SetActive(cageSceneFlag);
		achieveButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && !CageManager.DressUpScene);
		helpButton.SetActive(!helpManager.HelpFlag && MainManager.instance.catFlag);
		// After five total logins the help button is hidden no matter what the check above
		// decided.
		if (SaveData.instance.data.loginTotal >= 5)
		{
			helpButton.SetActive(false);
		}
		// 難易度変更
		InitDifficultButton(cageSceneFlag);

		// ショップボタン
		furnitureShopButton.SetActive(cageSceneFlag);
		// Entries 3 and 4 of the reward list control the Tapjoy objects of the furniture shop and
		// the normal shop.
		furnitureShopTapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[3].show);
		normalShopTapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[4].show);
		if (cageSceneFlag)
		{
			// Cage scene only: apply the saved hide setting, re-parent the coin button into the
			// furniture shop window, and drop the life purchase button.
			InitHideHeaderObject();
			coinButton.transform.parent = furnitureShopWindow.window.transform;
			coinButton.transform.localPosition = coinButtonPos;
			lifePointBuyButton.gameObject.SetActive(false);
		}
		// ネコハウスで一度も遊んでいない場合
		if (SaveData.instance.data.stageStars.Count <= 0)
		{
			// With no stages cleared, these buttons stay hidden unless the player has started the
			// cage and is in the cage scene. This overrides what InitDifficultButton and the lines
			// above set.
			if (!SaveData.instance.data.cageStartFlag || (SaveData.instance.data.cageStartFlag && !cageSceneFlag))
			{
				// ネコハウスへのシーン移動ボタン
				sceneMoveButton.SetActive(false);
				// ショップ全般
				furnitureShopButton.SetActive(false);
				// 周回ルーレット、バトルイベント、イベント、目標
				eventButton.SetActive(false);
				weeklyEventButton.SetActive(false);
				battleEventButton.SetActive(false);
				achieveButton.SetActive(false);
				difficultButton.SetActive(false);
				circleRotation.gameObject.SetActive(false);
			}
		}

		// ネコハウスレベルに到達したらシーン移動ボタン解放
		if (MainManager.instance.catFlag && SaveData.instance.data.cageStartFlag)
		{
			// Runs after the hiding block so reaching the cat level brings the scene move button
			// back even with no stages cleared.
			sceneMoveButton.SetActive(true);
		}

		// ネコハウスとステージ選択で移動先変更
		if (cageSceneFlag)
		{
			// The same button leads to stage select from the cage and to the cage from stage
			// select, with matching sprite and analytics label.
			sceneMoveButtonSprite.gameObject.SetActive(true);
			sceneMoveHouseButtonSprite.gameObject.SetActive(false);
			SceneMoveButtonMessage.nextSceneName = "StageSelect000";
			sceneMoveAnalyticsButton.label = "Cage_StageSelect";
		}
		else
		{
			sceneMoveButtonSprite.gameObject.SetActive(false);
			sceneMoveHouseButtonSprite.gameObject.SetActive(true);
			SceneMoveButtonMessage.nextSceneName = "Cage";
			sceneMoveAnalyticsButton.label = "StageSelect_Cage";
		}
		// 指アニメ
		fingerSprite.gameObject.SetActive(!NameInputWindow.AlreadyNameInputFlag && !cageSceneFlag);
		// ちょんあそび
		if (visitButton != null)
		{
			// The visit button stays in place but is greyed and loses its collider when it cannot
			// be used.
			if (cageSceneFlag && !helpButton.activeSelf && !VisitManager.VisitMode && DiamondShop.VisitButtonActive)
			{
				visitButton.color = Color.white;
				visitButtonColider.enabled = true;
			}
			else
			{
				visitButton.color = Color.gray;
				visitButtonColider.enabled = false;
			}
		}
		// ちょんあそび帰るボタン
		if (visitReturnButton != null)
		{
			visitReturnButton.SetActive(cageSceneFlag && VisitManager.VisitMode);
		}

		//ストロークランキングボタン
		if(strokeRankingButton != null){
			strokeRankingButton.SetActive(cageSceneFlag && !VisitManager.VisitMode);
		}

		if (interchangeButton != null)
		{
			interchangeButton.SetActive(cageSceneFlag && !VisitManager.VisitMode);
		}
		if (collectionButton != null)
		{
			collectionButton.SetActive(cageSceneFlag && !helpButton.activeSelf && !VisitManager.VisitMode);
		}
		// ガチャ
		if (gachaButton)
		{
			// The gacha button is always hidden by this header.
			gachaButton.SetActive(false);
		}
		// ドレスアップ
		if (dressUpSceneButton != null)
		{
			dressUpSceneButton.SetActive(cageSceneFlag && !CageManager.DressUpScene);
		}
		if (cageSceneButton != null)
		{
			cageSceneButton.SetActive(cageSceneFlag && CageManager.DressUpScene);
		}
		if (dressUpButton != null)
		{
			dressUpButton.SetActive(cageSceneFlag && CageManager.CatTutorialFlag && CageManager.DressUpScene);
		}
		if (hideDressScene)
		{
			hideDressScene.SetActive(!CageManager.DressUpScene && !VisitManager.VisitMode);
		}
		if (inviteWindowButton)
		{
			// Invite button only outside the cage, after at least one clear, after the cat
			// tutorial, when enabled by the shop, and in Normal or Difficult world mode.
			inviteWindowButton.SetActive(SaveData.instance.data.stageStars.Count > 0 && !cageSceneFlag && CageManager.CatTutorialFlag && DiamondShop.InviteButtonFlag && (WorldManager.worldMode == WorldManager.Mode.Normal || WorldManager.worldMode == WorldManager.Mode.Difficult));
		}
		if (raceSceneButton != null)
		{
			raceSceneButton.SetActive(cageSceneFlag && CageManager.DressUpScene);
		}

	}

	public static bool HideHeaderFlag
	{
		get
		{
			// Stored in PlayerPrefs so the choice outlasts scenes and restarts; a missing key
			// reads as not hidden.
			return PlayerPrefs.GetInt(HideHeaderFlagKey, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(HideHeaderFlagKey, value ? 1 : 0);
		}
	}

	public void SetHideHeaderObject()
	{
		// Toggles the saved flag and reapplies it right away to the listed objects.
		HideHeaderFlag = !HideHeaderFlag;
		InitHideHeaderObject();
	}

	public void InitHideHeaderObject()
	{
		for (int i = 0, c = hideHeaderObjectList.Count; i < c; i++)
		{
			if (hideHeaderObjectList[i] == null)
			{
				continue;
			}

			// Objects show only when the player has not hidden them and no visit is running.
			hideHeaderObjectList[i].SetActive(!HideHeaderFlag && !VisitManager.VisitMode);
		}
	}

	void SetRankingToStage()
	{
		RankingManager.stageSelectToRankingFlag = true;
	}

	public void OpenEventWindow()
	{
		// ReadyActive is shared by every event window and set by each successful open, so a second
		// open is ignored while one is up.
		if (StageSelectManager.ReadyActive)
		{
			return;
		}

		// Without a button collider the event is treated as not ready yet and a notice is shown.
		if (!eventRankingManager.eventButtonCollider)
		{
			OpenInPreparation();
			return;
		}

		StageSelectManager.ReadyActive = true;
		eventRankingManager.SetHowToLabel();
		eventRankingManager.SetGiftLabel();
		eventRankingManager.eventWindow.Open();

		// ドレスアップの脱着を通知するためfingerPrefs解除
		FingerPrefs.ClearAt(FingerPrefs.FingerType.NormalEvent);
	}
	public void UpdateEventWindow()
	{
		if (eventMapBackButton.activeSelf)
		{
			var action = LocalizationCustom.Get("339", LocalizationCustom.LocalizeType.Button);
		}
		// イベント画面

		// ランキング(じゅんい)が表示されているなら、ソートをじゅんいにしておく
		if (eventRankingManager.rankingWindow)
		{
			// Tells the Android back button handler whether the event ranking window is up.
			AndroidBackButtonCustom.EventRankingFlag = eventRankingManager.rankingWindow.gameObject.activeSelf;
		}
		else
		{
			AndroidBackButtonCustom.EventRankingFlag = false;
		}
		// Escape closes the ranking window first if it is showing.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// 画面を閉じる
			if (eventRankingManager.rankingWindow && eventRankingManager.rankingWindow.gameObject.activeSelf)
			{
				eventRankingManager.rankingWindow.openFlag = false;
			}
		}
		// The request is taken only when an event id is set (not -1). It is cleared even when the
		// no-life window blocks the open, so it is not retried later.
		if (EventWindowStartOpen && EventRankingManager.EventId != -1)
		{
			EventWindowStartOpen = false;
			if (noLifeWindow != null)
			{
				if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
				{
					OpenEventWindow();
				}
			}
			else
			{
				OpenEventWindow();
			}
		}
	}

	public void OpenWeeklyEventWindow()
	{
		if (StageSelectManager.ReadyActive)
		{
			return;
		}

		// Weekly event windows follow the same guard and not-ready path as OpenEventWindow.
		if (!weeklyEventRankingManager.eventButtonCollider)
		{
			OpenInPreparation();
			return;
		}

		StageSelectManager.ReadyActive = true;
		weeklyEventRankingManager.SetHowToLabel();
		weeklyEventRankingManager.SetGiftLabel();
		weeklyEventRankingManager.eventWindow.Open();

		// ドレスアップの脱着を通知するためfingerPrefs解除
		FingerPrefs.ClearAt(FingerPrefs.FingerType.WeeklyEvent);
	}
	public void UpdateWeeklyEventWindow()
	{
		// ランキング(じゅんい)が表示されているなら、ソートをじゅんいにしておく
		if (weeklyEventRankingManager.rankingWindow)
		{
			AndroidBackButtonCustom.WeeklyEventRankingFlag = weeklyEventRankingManager.rankingWindow.gameObject.activeSelf;
		}
		else
		{
			AndroidBackButtonCustom.WeeklyEventRankingFlag = false;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// 画面を閉じる
			if (weeklyEventRankingManager.rankingWindow && weeklyEventRankingManager.rankingWindow.gameObject.activeSelf)
			{
				weeklyEventRankingManager.rankingWindow.openFlag = false;
			}
		}
		// Same one-shot request handling as UpdateEventWindow, driven by
		// WeeklyEventWindowStartOpen.
		if (WeeklyEventWindowStartOpen && WeeklyEventRankingManager.EventId != -1)
		{
			WeeklyEventWindowStartOpen = false;
			if (noLifeWindow != null)
			{
				if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
				{
					OpenWeeklyEventWindow();
				}

			}
			else
			{
				OpenWeeklyEventWindow();
			}
		}
	}

	public void OpenRaceWindow()
	{
		// Unlike the other event windows, this one has no ReadyActive guard or collider check.
		raceRankingManager.SetHowToLabel();
		raceRankingManager.SetGiftLabel();
		raceRankingManager.eventWindow.Open();
	}
	public void UpdateRaceWindow()
	{
		// ランキング(じゅんい)が表示されているなら、ソートをじゅんいにしておく
		if (raceRankingManager.rankingWindow)
		{
			AndroidBackButtonCustom.EventRankingFlag = raceRankingManager.rankingWindow.gameObject.activeSelf;
		}
		else
		{
			AndroidBackButtonCustom.EventRankingFlag = false;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// 画面を閉じる
			if (raceRankingManager.rankingWindow && raceRankingManager.rankingWindow.gameObject.activeSelf)
			{
				raceRankingManager.rankingWindow.openFlag = false;
			}
		}
		// One-shot request like the other event windows, keyed on RaceRankingManager.EventId.
		if (raceWindowStartOpen && RaceRankingManager.EventId != -1)
		{
			raceWindowStartOpen = false;
			if (noLifeWindow != null)
			{
				if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
				{
					OpenRaceWindow();
				}
			}
			else
			{
				OpenRaceWindow();
			}
		}
	}

	void CheckLevel(string level)
	{
		// int.Parse throws on text that is not a number.
		CheckLevel(int.Parse(level));
	}
	public bool CheckLevel(int level, bool window = true)
	{

		// Only players with newUser set to 1 are level-gated; everyone else always passes. For
		// level 8 required and player level 5 it returns false.
		if (SaveData.instance.data.newUser == 1
			&& SaveData.instance.data.level < level)
		{
			// Passing window as false checks silently without opening the shortage message.
			if (levelShortageWindow != null && window)
			{
				levelShortageWindow.openFlag = true;
				levelShortageWindow.text =
					LocalizationCustom.Get("340", LocalizationCustom.LocalizeType.Normal) + level + "\n" +
					LocalizationCustom.Get("341", LocalizationCustom.LocalizeType.Normal);
			}
			return false;
		}
		return true;
	}

	public void OpenInPreparation()
	{
		// Reuses the level shortage window to show the not-ready message.
		levelShortageWindow.openFlag = true;
		levelShortageWindow.text = LocalizationCustom.Get("696",LocalizationCustom.LocalizeType.Normal);
	}

	public void PlaySpecialAd(string indexString)
	{
		// The index comes in as text and int.Parse throws if it is not a number.
		var index = int.Parse(indexString);
		MainManager.instance.PlaySpecialAd(index);
	}

	private void InitDifficultButton(bool cageSceneFlag)
	{
		difficultButton.SetActive(DiamondShop.DifficultStageButtonActive && !cageSceneFlag);
		difficultButtonSprite.spriteName= WorldManager.worldMode == WorldManager.Mode.Normal ? 
			LocalizationCustom.Get("Sprite2", LocalizationCustom.LocalizeType.Button) :
			LocalizationCustom.Get("Sprite12", LocalizationCustom.LocalizeType.Button);
		// The lock shows for level-gated players below level 11, the same rule CheckLevel applies.
		difficultButtonLevelLockSprite.gameObject.SetActive(SaveData.instance.data.newUser == 1 && SaveData.instance.data.level < 11);
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			difficultFinger.SetActive(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.Difficlt));
			// The balloon shows only when the free offer is on, the lock is off and no finger hint
			// is showing, so it never covers the finger.
			difficultBaloon.SetActive(DiamondShop.DifficultStageFree && !difficultButtonLevelLockSprite.activeSelf && !difficultFinger.activeSelf);
			difficultFree.SetActive(DiamondShop.DifficultStageFree && !difficultButtonLevelLockSprite.activeSelf);
		}
		else
		{
			difficultBaloon.SetActive(false);
			difficultFree.SetActive(false);

			// Outside Normal mode the circle menu is held to the item at index 1.
			circleRotation.onlyMode = true;
			circleRotation.onlyIndex = 1;

		}
	}
	private void UpdateDifficultButton()
	{
		difficultBaloonLabel.text = LocalizationCustom.Get("342", LocalizationCustom.LocalizeType.Normal);
	}

	private void SetDifficultWorld()
	{
		// Every mode other than Difficult switches to Difficult, including Event1.
		if (WorldManager.worldMode == WorldManager.Mode.Difficult)
		{
			WorldManager.SetWorld(WorldManager.Mode.Normal);
		}
		else
		{
			WorldManager.SetWorld(WorldManager.Mode.Difficult);
		}
		// ドレスアップの脱着を通知するためfingerPrefs解除
		FingerPrefs.ClearAt(FingerPrefs.FingerType.Difficlt);
	}

	public void OpenBattleEventWindow()
	{
		if (StageSelectManager.ReadyActive)
		{
			return;
		}

		if (!battleEventRankingManager.eventButtonCollider)
		{
			OpenInPreparation();
			return;
		}

		StageSelectManager.ReadyActive = true;
		battleEventRankingManager.SetHowToLabel();
		battleEventRankingManager.SetGiftLabel();
		battleEventRankingManager.eventWindow.Open();
		FingerPrefs.ClearAt(FingerPrefs.FingerType.BattleEvent);
	}
	public void UpdateBattleEventWindow()
	{
		// バトルイベント画面

		// ランキング(じゅんい)が表示されているなら、ソートをじゅんいにしておく
		if (battleEventRankingManager.rankingWindow)
		{
			AndroidBackButtonCustom.BattleEventRankingFlag = battleEventRankingManager.rankingWindow.gameObject.activeSelf;
		}
		else
		{
			AndroidBackButtonCustom.BattleEventRankingFlag = false;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// 画面を閉じる
			if (battleEventRankingManager.rankingWindow && battleEventRankingManager.rankingWindow.gameObject.activeSelf)
			{
				battleEventRankingManager.rankingWindow.openFlag = false;
			}
		}

		// One-shot request like the other event windows, keyed on
		// BattleEventRankingManager.EventId.
		if (BattleEventWindowStartOpen && BattleEventRankingManager.EventId != -1)
		{
			BattleEventWindowStartOpen = false;
			if (noLifeWindow != null)
			{
				if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
				{
					OpenBattleEventWindow();
				}
			}
			else
			{
				OpenBattleEventWindow();
			}
		}
	}

	public void OpenGuildEventWindow()
	{
		if (StageSelectManager.ReadyActive)
		{
			return;
		}

		if (!guildEventRankingManager.eventButtonCollider)
		{
			OpenInPreparation();
			return;
		}

		StageSelectManager.ReadyActive = true;
		guildEventRankingManager.SetHowToLabel();
		guildEventRankingManager.SetGiftLabel();
		guildEventRankingManager.eventWindow.Open();
		FingerPrefs.ClearAt(FingerPrefs.FingerType.GuildEvent);
	}
	public void UpdateGuildEventWindow()
	{
		// ギルドイベント画面

		// ランキング(じゅんい)が表示されているなら、ソートをじゅんいにしておく
		if (guildEventRankingManager.rankingWindow)
		{
			AndroidBackButtonCustom.GuildEventRankingFlag = guildEventRankingManager.rankingWindow.gameObject.activeSelf;
		}
		else
		{
			AndroidBackButtonCustom.GuildEventRankingFlag = false;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// 画面を閉じる
			if (guildEventRankingManager.rankingWindow && guildEventRankingManager.rankingWindow.gameObject.activeSelf)
			{
				guildEventRankingManager.rankingWindow.openFlag = false;
			}
		}

		// One-shot request like the other event windows, keyed on
		// GuildEventRankingManager.EventId.
		if (GuildEventWindowStartOpen && GuildEventRankingManager.EventId != -1)
		{
			GuildEventWindowStartOpen = false;
			if (noLifeWindow != null)
			{
				if (!noLifeWindow.noLifeWindow.gameObject.activeSelf)
				{
					OpenGuildEventWindow();
				}
			}
			else
			{
				OpenGuildEventWindow();
			}
		}
	}

	public void UpdateDressUpNum()
	{
		// Skips the refresh when the label is missing or hidden in the hierarchy.
		if (dressUpNum == null || !dressUpNum.gameObject.activeInHierarchy)
		{
			return;
		}

		if (dressUpNum != null)
		{
			dressUpNum.text = SaveData.instance.GetDressUseNum() + "/" + SaveData.instance.data.dressCapacity;
		}
	}

	private void CheckCircleRotationAndFinger()
	{
		if (circleRotation == null)
		{
			return;
		}

		// Turns the circle menu toward the item whose finger hint is active: 0 weekly event, 1
		// difficult, 2 battle event. Any other type leaves it as it is.
		switch(FingerPrefs.GetActiveFingerPrefsKey())
		{
			case FingerPrefs.FingerType.WeeklyEvent:
				circleRotation.SetAngleFromIndexLater(0);
				break;
			case FingerPrefs.FingerType.Difficlt:
				circleRotation.SetAngleFromIndexLater(1);
				break;
			case FingerPrefs.FingerType.BattleEvent:
				circleRotation.SetAngleFromIndexLater(2);
				break;
		}
	}
}
