/*
 * Drives the stage-select map screen. On Start it resets the mode flags, picks the world page,
 * sets the focus stage and loads the matching map scene additively. Each frame it refreshes the
 * play-lock state and opens the ready window when something has set the static
 * ReadyWindowStartOpen flag and targetStageIcon. OpenReadyWindow fills that window from
 * WorldManager and SaveData. UseItem toggles pre-start item blocks and tracks their pending
 * diamond cost in header.diamondDummy, which Play then charges before passing "PlayStage" to the
 * heart animation. Static flags carry state between visits to this scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cross.Android.Analytics;
using TapjoyUnity;

public class StageSelectManager : MonoBehaviour {
	/// <summary>
	/// These are static, so they outlive this component. While one is true, the next Start in its
	/// mode (normal, Event1, difficult) moves the focus stage to one past the starred-stage count
	/// and then clears the flag. The world-switch methods below set only firstFlag back to true.
	/// </summary>
	public static bool firstFlag = true;
	public static bool eventFirstFlag = true;
	public static bool difficultFirstFlag = true;

	private Vector3 vecTemp;
	public UISprite rankingStarSprite;
	
	//アプリ内課金用
	[SerializeField]
	private BuyCheckWindow buyCheckWindow;
	public UnlockManager unlockManager;
	/// <summary>
	/// A request to open the ready window. Update consumes it once by resetting it to false, then
	/// opens the window for targetStageIcon only if the no-life window and every ready window are
	/// closed.
	/// </summary>
	public static bool ReadyWindowStartOpen = false;
	/// <summary>
	/// When set, PlayEndlessEvent switches to the Event1 world instead of opening the ready window.
	/// </summary>
	public static bool StageEventFlag = false;

	/// <summary>
	/// 難易度ステージ解放数
	/// </summary>
	public const int difficultUnlockStage = 999998;
	public const int eventUnlockStage = 999997;
	/// <summary>
	/// Update recomputes this every frame as whether any entry of readyWindowList is active. Awake
	/// clears it so a value left from an earlier scene cannot block the first open.
	/// </summary>
	public static bool ReadyActive = false;
	public NoLifeWindow noLifeWindow;

	public GameObject tapJoyObject;

	public Cross.Android.Analytics.AnalyticsButton playAnalyticsButton;
	public StageIcon targetStageIcon;
	private Vector3 pos;

	public BuyDiamondButton lifePointBuyButton = null;
	public float copyOffsetY; //ステージ画像とのYオフセット
	public GameObject nextWorldButton;
	public GameObject prevWorldButton;
	public MessageWindow readyWindow;
	public Heart heart;

	/// <summary>
	/// Item unlock thresholds are compared with stageStars.Count + 1, the next stage number. With 6
	/// starred stages the bomb (7) unlocks because 6 + 1 &gt;= 7, while the cross (12) stays
	/// locked. The thresholds are only checked in normal mode.
	/// </summary>
	public const int UNLOCK_CAGE = 2;
	public const int UNLOCK_BOMB_BLOCK = 7;
	public const int UNLOCK_CROSS_BLOCK = 12;
	public const int UNLOCK_RAINBOW_BLOCK = 17;
	public const int UNLOCK_CAGE_EXTENSION = 41;
	public const int UNLOCK_MOVE_PLUS = 99999999; //起こりえないステージ数で開放を封印
	public const int UNLOCK_SLOW_BLOCK = 999999; //起こりえないステージ数で開放を封印

	// | お宝ウインドウ |
	public GameObject treasureWindow; //お宝兼解放条件
	public UISprite treasureSprite; //枠
	public UISprite treasureItem; //表示デザイン
	public UILabel treasureNum; //個数
	public UISprite treasureCheck; //すでに入手済みかどうか

	public GameObject descriptionWindow; //説明
	public UILabel descriptionLabel; //説明
	public UISprite catSprite; //猫
	
	//スワイプ用。
	public GameObject draggablePanel;

	/// <summary>
	/// アイテムブロック系
	/// </summary>
	public StageItem rainbowBlock;
	public StageItem bombBlock;
	public StageItem crossBlock;
	public StageItem slowBlock;
	public StageItem movePlus;
	/// <summary>
	/// The last item whose help text UseItem showed. Max means none, and OpenReadyWindow then falls
	/// back to the generic ItemHelpLabel text.
	/// </summary>
	private BuyDiamondButton.ItemType currentItemType = BuyDiamondButton.ItemType.Max;

	/// <summary>
	/// Star sprites of the ready window. Index i is lit when the stage's earned star count is
	/// greater than i.
	/// </summary>
	[SerializeField]
	private List<UISprite> readyStars;
	/// <summary>
	/// Windows whose visibility counts as a ready window being open for ReadyActive. Null entries
	/// are skipped.
	/// </summary>
	[SerializeField]
	private List<GameObject> readyWindowList = new List<GameObject>();

	[SerializeField]
	private UILabel stageNumLabel;
	/// <summary>
	/// Stars already earned on the stage last shown in the ready window. PlayStage sends first-play
	/// tracking events only when this is 0.
	/// </summary>
	private int tapjoystageStarNum = 0;

	public GameObject playButton;
	public GameObject playEventButton;
	public GameObject weekly;
	
	[SerializeField]
	private Header header;

	public UILabel itemHelpLabel;
	public GameObject animeFilter;

	public StageIcon stageIcon;
	public UILabel stageStarNum;

	#region 進行制限

	// | ステージ欄 |
	public GameObject playLock;
	public MessageWindow playLockWindow;
	public MessageWindow playLockTextWindow;

	public BuyDiamondWindow diamondItemInfoWindow;
	public UILabel unlockTitleLabel;
	public UISprite unlockBackground;
	public GameObject unlockButtonObject;
	public GameObject unlockBuyObject;
	public GameObject unlockDiamondObject;
	public GameObject unlockStarObject;
	public GameObject unlockTimeObject;
	public GameObject unlockStrokeObject;
	public GameObject unlockFacebookObject;
	public UILabel unlockTimeTitleLabel;
	public UILabel unlockTimeLabel;
	public UILabel unlockDiamondTitleLabel;
	public UILabel unlockDiamondLabel;
	public UILabel unlockStarTitleLabel;
	public UILabel unlockStarLabel;
	public UILabel unlockTicketTitleLabel;
	public UILabel unlockTicketLabel;
	public UILabel unlockFacebookTitleLabel;
	public UILabel unlockFacebookLabel;
	public UILabel unlockStrokeTitleLabel;
	public UILabel unlockStrokeLabel;
	public GameObject unlockDiamondSaleAnime;
	public DiamondShop diamondShopWindow;
	public BoxCollider buyLockStageButton;
	public BoxCollider playButtonCollider;

	/// <summary>
	/// OpenReadyWindow seeds playLockTimer only when the timer is -1 or below and this flag is
	/// unset, so one instance of this component starts the countdown at most once.
	/// </summary>
	private bool playLockTimerflg;
	/// <summary>
	/// stageMin through totalStarNum are filled by OpenReadyWindow when the stage is locked.
	/// UpdatePlayLock's labels and the star unlock button read them.
	/// </summary>
	private int stageMin;
	private int stageMax;
	private int totalStarNum;
	private int needStarNum;
	/// <summary>
	/// Stroke targets, indexed by how many stroke unlocks have been used (SaveData unlockStroke).
	/// Past the end of the table, InitPlayLock extrapolates from the last entry.
	/// </summary>
	private readonly int[] unlockstrokeNum = new int[] {
		100,
		500,
		1000,
		5000,
		10000,
		15000,
		30000,
		60000,
		100000,
		150000,
		200000,
		250000,
		300000,
		350000,
		400000,
		450000,
		500000,
		550000,
		600000,
		650000,
		700000,
		750000,
		800000,
		850000,
		900000,
		950000,
		1000000,
		1050000,
		1100000,
		1150000,
		1200000
	};
	private int unlockStrokeTarget;
	private bool unlockTimeFlag;
	private bool unlockFacebookFlag;
	public MessageWindow unlocksuccseccWindow;

	#endregion
	
	/// <summary>
	/// The banner controller is started only while bannerviewCount is zero or below. Incrementing
	/// the count first keeps later Awake calls from starting it again unless something else lowers
	/// the count.
	/// </summary>
	void Awake() {
		if( BannerObject.bannerviewCount <= 0 ) {
			BannerObject.bannerviewCount++;
			BannerObject.controller.Play();
		}
		MainManager.instance.SetBGM(MainManager.BgmType.BgmMap);
		ReadyActive = false;
	}

	/// <summary>
	/// The create and try flags are cleared before anything else so a stage opened from this screen
	/// is a plain map stage. InitStageIcon must run before StartDragCamera because it sets the map
	/// mode and world page that the rest of Start relies on.
	/// </summary>
	void Start () {
		StageModeManager.CreateFlag = false;
		StageModeManager.TryFlag = false;
		InitStageIcon();
		StartDragCamera();
		InitLife();
		InitNextStageMotion();
		InitStageStarNum();
		// EndlessEventFlag is kept only when returning to the old event map. Otherwise an earlier
		// endless event must not carry into normal play.
		if( !StageData.OldMapEventFlag ) {
			StageData.EndlessEventFlag = false;
		}
		StageModeManager.BattleFlag = false;
		StageModeManager.GuildFlag = false;
		// The offer object's visibility follows the third entry of
		// DiamondShop.TapjoyAndCARewardList.
		tapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[2].show);

		if( WorldManager.worldMode == WorldManager.Mode.Event1 ) {
			rankingStarSprite.color = Color.green;
		} else if( WorldManager.worldMode == WorldManager.Mode.Difficult ) {
			rankingStarSprite.color = Color.magenta;
		}

		// Free difficult play is shown on the heart here, and Play checks the same condition again
		// to skip the life cost.
		if( WorldManager.worldMode == WorldManager.Mode.Difficult && DiamondShop.DifficultStageFree ) {
			heart.Free();
		}

		InitPlayLock();
	}

	private void SetScoreSuccess(bool result)
	{
		Debug.Log("AAAAAAA5_" + result);
	}

	/// <summary>
	/// UpdatePlayLock runs first so the collider states match the current lock before a pending
	/// open request is handled. ReadyActive is recomputed last.
	/// </summary>
	void Update()
	{
		UpdatePlayLock();

		//ステージアイコンをクリックしたら
		if (ReadyWindowStartOpen && targetStageIcon != null)
        {
			ReadyWindowStartOpen = false;
			// The request is dropped, not deferred, when a blocking window is up, because the flag
			// has already been cleared.
			if ( !this.noLifeWindow.noLifeWindow.gameObject.activeSelf && !ReadyActive ) {
				this.OpenReadyWindow(this.targetStageIcon);
			}
        }
		
		bool isActive = false;
		for( int i = 0, n = readyWindowList.Count; i < n; ++i ) {
			if( readyWindowList[i] == null ) {
				continue;
			}
			if( readyWindowList[i].activeSelf ) {
				isActive = true;
			}
		}

		ReadyActive = isActive;
	}
	
	//ステージマップ生成
	void InitStageMap()
	{
		// Publishes this manager to StageMapManager before any map scene loads. New-style normal
		// maps cycle through mapMax scene variants: world 5 with mapMax 3 loads "StageMap3" (5 % 3
		// + 1). Difficult mode uses one fixed scene. Other modes load nothing in this branch. When
		// catFlag is off or the old-map flag is set, the old map is loaded instead.
		StageMapManager.stageSelectManager = this;
		if (MainManager.instance.catFlag && !StageData.OldMapFlag)
		{
			
			if (WorldManager.worldMode == WorldManager.Mode.Normal)
			{
				Application.LoadLevelAdditive("StageMap" + ((WorldManager.GetWorldNumber() % StageMapManager.CurrentStageMap.mapMax) + 1));
			}
			else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
			{
				Application.LoadLevelAdditive("StageMapDifficult1");
			}

		}
		else
		{
			Application.LoadLevelAdditive("StageMapOld");
		}
	}

	void SetEventMap ()
	{
		WorldManager.SetWorld(WorldManager.Mode.Event1);
	}

	void SetNormalMap ()
	{
		WorldManager.SetPrevWorld();
	}

	//戻ってくる時はどんな状態であろうと、満遍なく登場
	void StartDragCamera()
	{
		// In each mode only the first visit moves the focus stage to one past
		// GetStageStarsCount(); for example, a count of 14 focuses stage 15. Later visits keep the
		// stage the player last had.
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			if (StageSelectManager.firstFlag) {
				WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() + 1);
				StageSelectManager.firstFlag = false;
			}
		}
		else if (WorldManager.worldMode == WorldManager.Mode.Event1)
		{
			if (StageSelectManager.eventFirstFlag) {
				WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() + 1);
				StageSelectManager.eventFirstFlag = false;
			}
		}
		else if (WorldManager.worldMode == WorldManager.Mode.Difficult) {
			if( StageSelectManager.difficultFirstFlag ) {
				WorldManager.SetStageNumber(WorldManager.GetStageStarsCount() + 1);
				StageSelectManager.difficultFirstFlag = false;
			}
		}
	}

	void SetCameraTargetIcon(string index)
	{
		// int.Parse throws on text that is not a number, so the caller must pass the stage number
		// as digits.
		WorldManager.SetStageNumber(int.Parse(index));
	}
	
	void InitLife()
	{

	}

	public void OpenLifePointBuyWindow(){
		this.lifePointBuyButton.OpenBuyWindow();
	}

	#region アイコン

	void InitStageIcon () {
		
		// Only normal and difficult set the map mode. Every other world mode keeps whatever
		// CurrentMode was before.
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			StageMapManager.CurrentMode = StageMapManager.Mode.Normal;
		}
		else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
		{
			StageMapManager.CurrentMode = StageMapManager.Mode.Difficult;
		}
		// A negative world number means no page is chosen yet, so the page holding the next stage
		// is derived from progress. With stageMax 20, a count of 45 gives world 2 (stages 41–60).
		// If every stage is starred and the count is an exact multiple, as in 60 of 60, then 60 /
		// 20 = 3 points past the last page, so the number steps back to 2.
		if( WorldManager.GetWorldNumber() < 0 ) {
			WorldManager.SetWorldNumber(WorldManager.GetStageStarsCount() / StageMapManager.CurrentStageMap.stageMax);
			if( WorldManager.GetStageStarsCount() >= WorldManager.GetStageTotal()
				&& WorldManager.GetStageStarsCount() % StageMapManager.CurrentStageMap.stageMax == 0 ) {
				WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
			}
		}
		
		// Clamps to the first page and hides the previous-page button there.
		if (WorldManager.GetWorldNumber() <= 0)
		{
			WorldManager.SetWorldNumber(0);
			if (prevWorldButton.activeSelf) prevWorldButton.SetActive(false);
		}
		// The next-page button is hidden while the current page is not fully starred; for world 1
		// with stageMax 20, that means fewer than 40. It is also hidden when no later page exists:
		// with 50 stages, (50 - 1) / 20 = 2 is the last index, so world 2 hides it.
		if (WorldManager.GetStageStarsCount() < (WorldManager.GetWorldNumber() + 1) * StageMapManager.CurrentStageMap.stageMax || WorldManager.GetWorldNumber() + 1 > (WorldManager.GetStageTotal() - 1) / StageMapManager.CurrentStageMap.stageMax)
		{
			if (nextWorldButton.activeSelf) nextWorldButton.SetActive(false);
		}

		// The number of stages on this page is a full stageMax unless the total ends inside the
		// page. For example, 50 stages on world 2 gives 50 % 20 = 10. The value feeds only the
		// debug log below.
		int stageRemainder = StageMapManager.CurrentStageMap.stageMax;
		if ( WorldManager.GetStageTotal() < StageMapManager.CurrentStageMap.stageMax * (WorldManager.GetWorldNumber() + 1))
		{
            //ステージ数が1ワールドの限界設置数に満たない場合の余りを配置する。
			stageRemainder = WorldManager.GetStageTotal() % StageMapManager.CurrentStageMap.stageMax;
		}

        Debug.Log("ステージトータル" + WorldManager.GetStageTotal());
        Debug.Log("ワールドトータル" + (WorldManager.GetStageTotal() / StageMapManager.CurrentStageMap.stageMax));
        Debug.Log("ワールドナンバー" + WorldManager.GetWorldNumber());
        Debug.Log("スタートータル" + WorldManager.GetStageStarsCount());
        Debug.Log("ワールドステージトータル" + stageRemainder);

        //アイコン生成処理を呼び、生成
        InitStageMap();
	}

	/// <summary>
	/// Raises the animation filter and destroys both page-turn colliders so further taps cannot
	/// change the world mid-transition. This class never adds them back.
	/// </summary>
	void SetNextWorld () {
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() + 1);
		MainManager.instance.PlaySound(MainManager.SoundType.BookFlip);
	}

	/// <summary>
	/// No lower bound is checked here. At world 0 InitStageIcon hides the previous button, and it
	/// would treat a negative number as unset and recompute it from progress.
	/// </summary>
	void SetPrevWorld () {
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		WorldManager.SetWorldNumber(WorldManager.GetWorldNumber() - 1);
		MainManager.instance.PlaySound(MainManager.SoundType.BookFlip);
	}
	
	/// <summary>
	/// Toggles between normal and difficult, and any other mode becomes normal. Only firstFlag is
	/// reset, so difficultFirstFlag keeps its value and the difficult map refocuses only on its
	/// first visit.
	/// </summary>
	void SetDifficultWorld () {
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		Destroy(nextWorldButton.GetComponent<BoxCollider>());
		Destroy(prevWorldButton.GetComponent<BoxCollider>());
		if (WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			WorldManager.worldMode = WorldManager.Mode.Difficult;
		}
		else
		{
            WorldManager.worldMode = WorldManager.Mode.Normal;
		}
		firstFlag = true;
	}
	
#region イベント

	/// <summary>
	/// The day-of-week setters and SetEvent1World only switch the mode and reset firstFlag. Unlike
	/// the page-turn methods, they leave the world buttons' colliders in place.
	/// </summary>
	void SetSundayWorld()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Saturday_Sunday;
		firstFlag = true;
	}
	
	void SetMondayWorld ()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Monday;
		firstFlag = true;
	}
	
	void SetTuesdayWorld ()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Tuesday;
		firstFlag = true;
	}
	
	void SetWednesdayWorld ()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Wednesday;
		firstFlag = true;
	}
	
	void SetThursdayWorld ()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Thursday;
		firstFlag = true;
	}
	
	void SetFridayWorld ()
	{
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Friday;
		firstFlag = true;
	}
#endregion

#region クリスマス

	void SetEvent1World () {
		if (!animeFilter.activeSelf) animeFilter.SetActive(true);
		WorldManager.worldMode = WorldManager.Mode.Event1;
		firstFlag = true;
	}
#endregion

#endregion


	/// <summary>
	/// Fills and opens the ready window for one of four sources: a user-created stage (userStage
	/// set), a map stage icon, a weekly event, or another event when both arguments are null. On
	/// every open the earned star count drives the star sprites, the treasure and the cat
	/// description, and the item locks and play lock are recomputed.
	/// </summary>
	public void OpenReadyWindow(StageIcon stageIcon, UserStage userStage = null) {
		if (stageIcon != null)
		{
			// With an icon, the star sprites are re-enabled and the weekly badge hidden, undoing
			// what PlayEndlessEvent sets up for time-attack events.
			stageIcon.SetStageData();
			for (int i=0; i<readyStars.Count; i++)
			{
				readyStars[i].gameObject.SetActive(true);
			}
			weekly.SetActive(false);
		}


		readyWindow.openFlag = true;
		int starNum = 0;
		int stageNumber = WorldManager.GetStageNumber();
		// A created stage takes its stars from the locally stored record for its id, or 0 when
		// there is none, and shows the creator's name on the label.
		if (userStage != null)
		{
			StageModeManager.CreateFlag = true;
			StageModeManager.ProducerName = userStage.userName;
			StageModeManager.Psid = userStage.id.ToString();
			
			Tbl_Stage stage = SaveData.instance.oRMAccess.LoadStageCreate(userStage.id);
			StageData.SetCreateStageData(userStage.data);
			
			if (stage != null)
			{
				starNum = stage.Stage_Data;
			}
			else
			{
				starNum = 0;
			}
			tapjoystageStarNum = starNum;
			stageNumLabel.text = "CREATE:" + userStage.userName;

		}
		else if (stageIcon != null)
		{
			List<int> stageStars = WorldManager.GetStageStars();
			// stageStars is indexed from 0 while stage numbers start at 1, so stage 5 reads index
			// 4. A shorter list, meaning the stage has no entry yet, leaves starNum at 0.
			if( stageStars != null && stageStars.Count > stageNumber - 1 ) {
				starNum = stageStars[stageNumber - 1];
			}
			tapjoystageStarNum = starNum;
			stageNumLabel.text = "Stage:" + stageNumber;
			// Choosing a map stage clears the weekly and battle modes.
			StageModeManager.WeeklyEvent=false;
			StageModeManager.BattleFlag=false;
		}
		else if (StageModeManager.WeeklyEvent)
		{
			stageNumLabel.text = LocalizationCustom.Get("651", LocalizationCustom.LocalizeType.Normal);
		}
		else
		{
			stageNumLabel.text = "Stage";
		}

		for (int i=0, n=readyStars.Count; i<n; ++i)
		{
			if (readyStars[i] == null)
			{
				continue;
			}

			// With 2 stars, indices 0 and 1 get the filled 110-pixel sprite and index 2 the empty
			// 100-pixel one.
			if (starNum > i)
			{
				readyStars[i].spriteName = "result_star_1";
				readyStars[i].SetDimensions(110, 110);
			}
			else
			{
				readyStars[i].spriteName = "result_star_2";
				readyStars[i].SetDimensions(100, 100);
			}
		}

		// The help text of the last item the player toggled is kept across opens.
		if( currentItemType != BuyDiamondButton.ItemType.Max ) {
			itemHelpLabel.text = BuyDiamondButton.GetDescriptionTextNonNewLine(currentItemType);
		} else {
			itemHelpLabel.text = this.ItemHelpLabel;
		}

		// A locked item is also removed from the start list, so an item picked while it was
		// unlocked cannot carry into a stage where it is locked.
		this.checkItemLock(rainbowBlock, UNLOCK_RAINBOW_BLOCK, SaveData.instance.data.rainbowPoint, BlockManager.Type.SameColorRelease);
		this.checkItemLock(bombBlock, UNLOCK_BOMB_BLOCK, SaveData.instance.data.bombPoint, BlockManager.Type.Bomb);
		this.checkItemLock(crossBlock, UNLOCK_CROSS_BLOCK, SaveData.instance.data.crossPoint, BlockManager.Type.CrossRelease);
		this.checkItemLock(movePlus, UNLOCK_MOVE_PLUS, SaveData.instance.data.movePlus, BlockManager.Type.AddTime);

		// Only normal-mode map stages at or beyond the saved lock stage are locked. Created stages
		// and other modes never are.
		bool playLock = stageNumber >= SaveData.instance.data.playLockStage
			&& (WorldManager.worldMode == WorldManager.Mode.Normal)
				&& userStage == null;
		if( playLock ) {
			stageMin = SaveData.instance.CheckPlayLockStageMinNum();
			// stageMax is inclusive: a minimum of 31 with a range of 10 gives 31–40.
			stageMax = stageMin + SaveData.instance.CheckPlayLockStageMaxNum() - 1;
			totalStarNum  = SaveData.instance.CalcPlayLockStageStarNum();
			needStarNum  = SaveData.instance.CalcNeedPlayLockStageStarNum();
			// A playLockTimer of -1 or below means no countdown is running. The countdown is
			// started once and saved immediately.
			if(SaveData.instance.data.playLockTimer<=-1f && !playLockTimerflg){
				SaveData.instance.data.playLockTimer = SaveData.instance.GetPlayLockTime();
				playLockTimerflg = true;
				SaveData.instance.Save();
			}
		}

		this.playLock.gameObject.SetActive(playLock);
		// UpdatePlayLock reads SaveData.playLockFlag every frame. It switches the play button
		// collider off and the unlock button on while the flag is set.
		SaveData.instance.playLockFlag = playLock;

		#region お宝
		// The reward is queued only while the stage has 0 stars. Once the stage is cleared, the
		// check mark shows and no reward is queued. Decoration treasures pick their sprite by id,
		// while other categories use variant 1. On cat stages the window is hidden, but the reward
		// is still queued the same way.
		if( stageIcon && stageIcon.treasureFlag ) {

			if( !stageIcon.catFlag ) {
				//猫ステージじゃなかったら
				treasureWindow.SetActive(true);

				if( stageIcon.treasureCategory != BuyDiamondWindow.Category.Decoration ) {
					BuyDiamondWindow.SetSpriteName(treasureItem, stageIcon.treasureCategory, 1, false);
				} else {
					BuyDiamondWindow.SetSpriteName(treasureItem, stageIcon.treasureCategory, stageIcon.treasureId, false);
				}

				treasureNum.text = "x" + stageIcon.treasureNum;
			}
			else {
				//猫ステージだったら無効
				treasureWindow.SetActive(false);
			}

			if( starNum > 0 ) {
				treasureCheck.gameObject.SetActive(true);
				StageModeManager.stageTreasureItem = null;
			} else {
				treasureCheck.gameObject.SetActive(false);
				StageModeManager.stageTreasureItem = new StageModeManager.StageTreasureItem(
					stageIcon.treasureCategory,
					stageIcon.treasureId,
					stageIcon.treasureNum
				);
			}
		} else {
			StageModeManager.stageTreasureItem = null;
			treasureWindow.SetActive(false);
		}
		#endregion
		#region 猫
		// The cat sprite's local position is restored after the sprite change so it stays where it
		// was. A cat that is not yet open is drawn black unless its stage index is 1. On the old
		// event map an open cat keeps its own description until the stage has stars. On normal
		// maps an open cat always shows the fixed text.
		if( stageIcon && stageIcon.catFlag ) {
			pos = catSprite.transform.localPosition;
			BuyDiamondWindow.SetSpriteName(catSprite, BuyDiamondWindow.Category.Cat, stageIcon.catNo, false);
			catSprite.transform.localPosition = pos;

			// | 説明 |
			if( StageData.OldMapEventFlag ) {
				//お宝ステージ(解放ステージ)

				if( !stageIcon.openFlag ) {
					descriptionLabel.text = stageIcon.GetDescriptionText();
					if( stageIcon.stageIndex != 1 ) {
						catSprite.color = Color.black;
					}
				}
				else {
					if( starNum > 0 ) {
						descriptionLabel.text = LocalizationCustom.Get("636", LocalizationCustom.LocalizeType.Normal);
						catSprite.color = Color.white;
					}
					else {
						descriptionLabel.text = stageIcon.GetDescriptionText();
						catSprite.color = Color.white;
					}
				}
			}
			else {
				//通常ステージ
				if( !stageIcon.openFlag ) {
					descriptionLabel.text = stageIcon.GetDescriptionText();
					if( stageIcon.stageIndex != 1 ) {
						catSprite.color = Color.black;
					}
				}
				else {
					descriptionLabel.text = LocalizationCustom.Get("636", LocalizationCustom.LocalizeType.Normal);
					catSprite.color = Color.white;
				}
			}

			// The description is never shown on stage 1.
			descriptionWindow.SetActive(stageNumber != 1);
		} else {
			descriptionWindow.SetActive(false);
		}
		#endregion
	}

	/// <summary>
	/// An item is usable when the next stage number reaches its threshold (or the mode is not
	/// normal) and MovePlusCheck passes; its count is then shown at full opacity. Otherwise it is
	/// greyed to 0.3 alpha, shows the lock, leaves the start list and is unchecked.
	/// </summary>
	private void checkItemLock(StageItem stageItem, int unlockStageNum, int itemNum, BlockManager.Type itemNo) {
		if( ( SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum
			|| WorldManager.worldMode != WorldManager.Mode.Normal )
				&& this.MovePlusCheck(stageItem) ) {
			stageItem.numLabel.text = "x" + itemNum;
			stageItem.itemSprite.alpha = 1f;
			if( stageItem.lockSprite.gameObject.activeSelf ) {
				stageItem.lockSprite.gameObject.SetActive(false);
			}
		} else {
			stageItem.numLabel.text = " ";
			stageItem.itemSprite.alpha = 0.3f;
			if( !stageItem.lockSprite.gameObject.activeSelf ) {
				stageItem.lockSprite.gameObject.SetActive(true);
			}
			BlockManager.startCreateBlocks.Remove(itemNo);
			if( stageItem.checkSprite.gameObject.activeSelf ) {
				stageItem.checkSprite.gameObject.SetActive(false);
			}
		}
		// If ItemDefaultUseNo names this item, it is applied once and cleared to Total. UseItem
		// still sees the request set when it runs, so it forces the item on instead of toggling
		// it.
		if( StageSelectManager.ItemDefaultUseNo == itemNo ) {
			this.UseItem(StageSelectManager.ItemDefaultUseNo.ToString());
			StageSelectManager.ItemDefaultUseNo = BlockManager.Type.Total;
		}

	}

	/// <summary>
	/// A null item counts as unusable. Only the move-plus item has an extra rule: it is refused
	/// during events and when the TouchTotal data for GetStageNumber() - 1 is 0 or less. int.Parse
	/// throws if that data is not a number.
	/// </summary>
	private bool MovePlusCheck(StageItem stageItem) {
		if( stageItem == null ) {
			return false;
		}
		bool check = true;
		if( stageItem.itemType == BuyDiamondButton.ItemType.MovePlus ) {
			if( StageModeManager.CheckEvent() ) {
				return false;
			}
			int cnt = int.Parse(WorldManager.GetStageData(WorldManager.GetStageNumber() - 1, StageData.DataOffset.TouchTotal));
			if( cnt <= 0 ) {
				check = false;
			}
		}
		return check;
	}

	#region ボタン処理(PlayButtonなど)

	private string ItemHelpLabel {
		get {
			return LocalizationCustom.Get("414", LocalizationCustom.LocalizeType.Normal);
		}
	}

	/// <summary>
	/// Play goes ahead when there is a life point or the play is free. Play is free in
	/// difficult-free mode or while stageFreeTimer runs, and the timer also sets StageFreePlay.
	/// </summary>
	private void Play() {
		bool heartFree = false;
		if( WorldManager.worldMode == WorldManager.Mode.Difficult && DiamondShop.DifficultStageFree ) {
			heartFree = true;
		}

		if( SaveData.instance.data.stageFreeTimer > 0f ) {
			heartFree = true;
			SaveData.StageFreePlay = true;
		}

		if( SaveData.instance.data.chancePoint > 0 || heartFree ){
			if( StageData.EndlessEventFlag ) {
				heart.PlayAnimation(gameObject, "PlayStage", this.playButton, heartFree);
			}
			else {
				heart.PlayAnimation(gameObject, "PlayStage", this.playButton, heartFree);
			}

			// Checked items with a count of 0 or less are paid for now. Each price is taken from
			// diamondPoint and added to stampPoint, and the item's buy button records the
			// purchase.
			readyWindow.endMyFillter.SetActive(true);
			animeFilter.SetActive(true);

			//レインボー
			if( rainbowBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.rainbowPoint <= 0 ){
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( rainbowBlock.buyButton.itemType );
				SaveData.instance.data.stampPoint += BuyDiamondButton.GetPriceButton( rainbowBlock.buyButton.itemType );
				rainbowBlock.buyButton.BuySccessItem();
			}
			//爆弾
			if( bombBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.bombPoint <= 0 ) {
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( bombBlock.buyButton.itemType );
				SaveData.instance.data.stampPoint += BuyDiamondButton.GetPriceButton( bombBlock.buyButton.itemType );
				bombBlock.buyButton.BuySccessItem();
			}
			//十字架
			if( crossBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.crossPoint <= 0 ){
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( crossBlock.buyButton.itemType );
				SaveData.instance.data.stampPoint += BuyDiamondButton.GetPriceButton( crossBlock.buyButton.itemType );
				crossBlock.buyButton.BuySccessItem();
			}
			//スロー
			if( slowBlock.checkSprite.gameObject.activeSelf && SaveData.instance.data.slowPoint <= 0 ){
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( slowBlock.buyButton.itemType );
				SaveData.instance.data.stampPoint += BuyDiamondButton.GetPriceButton( slowBlock.buyButton.itemType );
				slowBlock.buyButton.BuySccessItem();
			}

			//時間延長
			if( movePlus.checkSprite.gameObject.activeSelf && SaveData.instance.data.movePlus <= 0 ){
				SaveData.instance.data.diamondPoint -= BuyDiamondButton.GetPriceButton( movePlus.buyButton.itemType );
				SaveData.instance.data.stampPoint += BuyDiamondButton.GetPriceButton( movePlus.buyButton.itemType );
				movePlus.buyButton.BuySccessItem();
			}

			// The header's pending diamond counters are zeroed because the committed cost has just
			// been charged. The item panels then stop updating.
			header.diamondDummy = 0;
			header.diamondDummyNow = 0;

			rainbowBlock.update = false;
			bombBlock.update = false;
			crossBlock.update = false;
			slowBlock.update = false;
			movePlus.update = false;

		} else if( this.lifePointBuyButton.gameObject.activeInHierarchy ) {
			lifePointBuyButton.OpenBuyWindow();
		}
	}

	/// <summary>
	/// Picks the analytics label and the mode: the event map switch, battle, guild, or time attack.
	/// Non-accumulation time attack hides the star sprites and shows the weekly badge before
	/// OpenReadyWindow(null, null), which touches those only when it is given an icon. The
	/// analytics event is sent in every branch after the label is set.
	/// </summary>
	private void PlayEndlessEvent() {
		if( StageEventFlag )
		{
			playAnalyticsButton.label = "StageSelect_EventMap";
			this.SetEventMap();
		}
		else if(StageModeManager.BattleFlag==true)
		{
			playAnalyticsButton.label = "StageSelect_BattleEvent";
			StageData.EndlessEventFlag = true;
			this.OpenReadyWindow(null, null);
		}
		else if(StageModeManager.GuildFlag==true)
		{
			playAnalyticsButton.label = "StageSelect_GuildEvent";
			StageData.EndlessEventFlag = true;
			this.OpenReadyWindow(null, null);
		}
		else 
		{
			if (StageModeManager.AccumulationEventFlag)
			{
				playAnalyticsButton.label = "StageSelect_TimeAttackEvent2";
			}
			else
			{
				playAnalyticsButton.label = "StageSelect_TimeAttackEvent";
				for (int i=0; i<readyStars.Count; i++)
				{
					readyStars[i].gameObject.SetActive(false);
				}
				weekly.SetActive(true);
			}
			StageData.EndlessEventFlag = true;
			this.OpenReadyWindow(null, null);			
		}
		AnalyticsManager.SendEvent(playAnalyticsButton.category, playAnalyticsButton.action,playAnalyticsButton.label);
	}
	/// <summary>
	/// A first-play tracking event is sent only for never-starred normal stages 1, 2, 3 and 10. The
	/// Stage scene is loaded in every case.
	/// </summary>
	private void PlayStage() {

		if (tapjoystageStarNum == 0 && WorldManager.GetStageNumber() == 1 && WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			Tapjoy.TrackEvent("Stage1Play", 0);
		}
		else if (tapjoystageStarNum == 0 && WorldManager.GetStageNumber() == 2 && WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			Tapjoy.TrackEvent("Stage2Play", 0);
		}
		else if (tapjoystageStarNum == 0 && WorldManager.GetStageNumber() == 3 && WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			Tapjoy.TrackEvent("Stage3Play", 0);
		}
		else if (tapjoystageStarNum == 0 && WorldManager.GetStageNumber() == 10 && WorldManager.worldMode == WorldManager.Mode.Normal)
		{
			Tapjoy.TrackEvent("Stage10Play", 0);
		}

		SceneManager2.instance.Load("Stage");
	}

	#endregion

	#region アイテム系
	//UIButtonはコードから直呼びだとボタンプレハブにこれを追加できない。（UIを対象にしてるので、UIがない状態だと動かない）
	//Triggerを作り、中からUIButtonを呼ぶ必要がある
	private void UseItem(string itemName) {
		// Maps the name back to a BlockManager.Type by comparing the names of enum values 0 to 53,
		// so an unmatched name is handled as type 0. Each known item checks its unlock rule, picks
		// its saved count and panel, then jumps to default, which handles every item the same way.
		// Any other type reaches default with a null panel and returns.
		int itemNo = 0;
		int point = 0;

		for( int i = 0; i < 54; ++i ) {
			if( ((BlockManager.Type)i).ToString() == itemName ) {
				itemNo = i;
				break;
			}
		}

		StageItem stageItem = null;

		switch( (BlockManager.Type)itemNo ) {

			// | 虹 |
		case BlockManager.Type.SameColorRelease:

			#region リセット
			if( SaveData.instance.data.stageStars.Count + 1 < UNLOCK_RAINBOW_BLOCK
				&& WorldManager.worldMode == WorldManager.Mode.Normal ) {
				return; //まだ解放されてない物だったら使用不可
			}

			point = SaveData.instance.data.rainbowPoint;
			stageItem = this.rainbowBlock;
			#endregion
			goto default;
			// | スロー |
		case BlockManager.Type.Slow:

			#region リセット
			if( SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SLOW_BLOCK
				&& WorldManager.worldMode == WorldManager.Mode.Normal ) {
				return; //まだ解放されてない物だったら使用不可
			}

			point = SaveData.instance.data.slowPoint;
			stageItem = this.slowBlock;
			#endregion
			goto default;
			// | ボム |
		case BlockManager.Type.Bomb:

			#region リセット
			if( SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BLOCK
				&& WorldManager.worldMode == WorldManager.Mode.Normal ) {
				return; //まだ解放されてない物だったら使用不可
			}

			point = SaveData.instance.data.bombPoint;
			stageItem = this.bombBlock;
			#endregion
			goto default;
			// | クロス |
		case BlockManager.Type.CrossRelease:

			#region リセット
			if( SaveData.instance.data.stageStars.Count + 1 < UNLOCK_CROSS_BLOCK
				&& WorldManager.worldMode == WorldManager.Mode.Normal ) {
				return; //まだ解放されてない物だったら使用不可
			}

			point = SaveData.instance.data.crossPoint;
			stageItem = this.crossBlock;
			#endregion
			goto default;
			// | 時間延長 |
		case BlockManager.Type.AddTime:

			#region リセット
			if( SaveData.instance.data.stageStars.Count + 1 < UNLOCK_MOVE_PLUS
				&& WorldManager.worldMode == WorldManager.Mode.Normal ) {
				return; //まだ解放されてない物だったら使用不可
			}

			if( !this.MovePlusCheck(this.movePlus) ) {
				return;
			}

			point = SaveData.instance.data.movePlus;
			stageItem = this.movePlus;
			#endregion
			goto default;
			// | その他 |
		default:

			#region リセット
			if( stageItem == null ) {
				return;
			}

			int price = BuyDiamondButton.GetPriceButton( stageItem.buyButton.itemType );
			this.itemHelpLabel.text = BuyDiamondButton.GetDescriptionTextNonNewLine( stageItem.buyButton.itemType );
			this.currentItemType = stageItem.buyButton.itemType;

			// With none of the item owned and no life, the life purchase window opens instead.
			if( point <= 0 && SaveData.instance.data.chancePoint <= 0 && this.lifePointBuyButton.gameObject.activeInHierarchy ) {
				lifePointBuyButton.OpenBuyWindow();
				return;
			}

			// OFF->ONの瞬間か、アイテム数が1個以上ある場合はONの表記をする
			// ダイヤが不足していて、アイテム数が0個でチップの表示がONだったらOFFにする
			if( point <= 0 && SaveData.instance.data.diamondPoint - this.header.diamondDummy < price && !stageItem.checkSprite.gameObject.activeSelf ) {
				if( this.buyCheckWindow != null ) {
					this.buyCheckWindow.SetCurrencyType( BuyDiamondButton.GetCurrencyType( stageItem.buyButton.itemType ) );
					this.buyCheckWindow.messageWindow.openFlag = true;
				}
			} else {
				// The type is removed first so the start list never holds it twice. It is added
				// back only when the item is turned on.
				BlockManager.startCreateBlocks.Remove((BlockManager.Type)itemNo);

				// While a default item request is pending, the item is forced on rather than
				// toggled.
				if (!stageItem.checkSprite.gameObject.activeSelf || (StageSelectManager.ItemDefaultUseNo != BlockManager.Type.Total))
				{
					stageItem.checkSprite.gameObject.SetActive(true);
					BlockManager.startCreateBlocks.Add((BlockManager.Type)itemNo);
				}
				else
				{
					stageItem.checkSprite.gameObject.SetActive(false);
				}
				// Only unowned items change the committed total: turning one on adds its price and
				// turning it off subtracts it. Play later charges that total for real.
				if (point <= 0)
				{
					if( stageItem.checkSprite.gameObject.activeSelf )
					{
						this.header.diamondDummy += price;
					}
					else
					{
						this.header.diamondDummy -= price;
					}
				}
			}

			

			#endregion
			break;
		}

	}
	#endregion

	/// <summary>
	/// When the map opens the next stage automatically, the filter is raised here.
	/// SetNextStageReadyWindow is what lowers it again.
	/// </summary>
	private void InitNextStageMotion() {
		if( !StageMapManager.autoNextStageOpen ) {
			return;
		}

		if( !animeFilter.activeSelf ) {
			animeFilter.SetActive(true);
		}
	}

	/// <summary>
	/// Lowers the filter, runs the unlock check and shows a pending sale window. It then opens the
	/// ready window for the stageIcon field, not targetStageIcon.
	/// </summary>
	private void SetNextStageReadyWindow() {
		if( animeFilter.activeSelf ) {
			animeFilter.SetActive(false);
		}

		unlockManager.CheckUnlockItem();

		if( header.saleWindowOpenFlag ) {
			header.saleWindow.Open();
		}

		OpenReadyWindow(this.stageIcon);
	}

	private void InitStageStarNum() {
		stageStarNum.text = WorldManager.getStageStarsNum().ToString();
	}

	#region 進行制限
	/// <summary>
	/// The stroke target for the next unlock comes from the 31-entry table and then grows by 50000
	/// per unlock. With unlockStroke 31 the target is 1200000 + 50000 × 1 = 1250000, which
	/// continues the table's step.
	/// </summary>
	private void InitPlayLock() {
		if(SaveData.instance.data.unlockStroke<unlockstrokeNum.Length){
			unlockStrokeTarget = unlockstrokeNum[SaveData.instance.data.unlockStroke];
		}
		else{
			unlockStrokeTarget = unlockstrokeNum[unlockstrokeNum.Length-1] +50000*(SaveData.instance.data.unlockStroke-unlockstrokeNum.Length+1);
		}

		// Without the Facebook route, the unlock rows are laid out again. With diamond unlock
		// enabled there are three rows at 80, -45 and -180. Without it there are two rows at 65
		// and -115, and the diamond row is hidden.
		if( this.unlockFacebookFlag && DiamondShop.FacebookFlag ) {
			//新規でFacebookフラグオン
			this.unlockFacebookObject.SetActive(true);
		} else {
			if( DiamondShop.StageUnlockDiamond ) {
				this.unlockDiamondObject.transform.localPosition = new Vector3(0,80,0);
				this.unlockStarObject.transform.localPosition = new Vector3(0,-45,0);
				this.unlockStrokeObject.transform.localPosition = new Vector3(0,-180,0);
			} else {
				this.unlockStarObject.transform.localPosition = new Vector3(0,65,0);
				this.unlockStrokeObject.transform.localPosition = new Vector3(0,-115,0);
			}

			this.unlockFacebookObject.SetActive(false);
			this.unlockDiamondObject.SetActive(DiamondShop.StageUnlockDiamond);
		}
	}

	/// <summary>
	/// While the unlock window is open, every label is rewritten each frame. The time text is
	/// hours:minutes:seconds from playLockTimer, clamped at 0; 3725 seconds gives 01:02:05, and
	/// hours wrap at 60.
	/// </summary>
	private void UpdatePlayLock() {
		if( this.playLockWindow.openFlag ) {
			float timer = 0f;
			string timeText = string.Empty;
			if( unlockTimeFlag ) {
				timer = SaveData.instance.data.playLockTimer;
				if( timer < 0f ) {
					timer = 0f;
				}
				timeText = ( ( (int)( timer / 60f / 60f ) ) % 60 ).ToString("00") + ":" + ( ( (int)( timer / 60f ) ) % 60 ).ToString("00") + ":" + ( (int)timer % 60 ).ToString("00");
			}
			
			if( LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ) {
				this.unlockTicketLabel.text = "￥99";
			}
			else {
				this.unlockTicketLabel.text = "＄0.99";
			}
			this.unlockTitleLabel.text = LocalizationCustom.Get("415", LocalizationCustom.LocalizeType.Normal);
			this.unlockTimeTitleLabel.text = LocalizationCustom.Get("635", LocalizationCustom.LocalizeType.Normal);
			this.unlockTimeLabel.text = timeText;
			this.unlockDiamondTitleLabel.text = LocalizationCustom.Get("416", LocalizationCustom.LocalizeType.Normal);
			this.unlockDiamondLabel.text = "x" + DiamondShop.StageUnlockDiamondNum;
			this.unlockStarTitleLabel.text = LocalizationCustom.Get("417", LocalizationCustom.LocalizeType.Normal) + stageMin + "～" + stageMax + LocalizationCustom.Get("418", LocalizationCustom.LocalizeType.Normal);

			// The star row shows how many stars are still missing; needing 30 with 24 collected
			// shows 6. Otherwise it shows the text for a met condition.
			if( needStarNum > totalStarNum ) {
				this.unlockStarLabel.text = LocalizationCustom.Get("802", LocalizationCustom.LocalizeType.Normal) + "\n" + (needStarNum - totalStarNum).ToString() + LocalizationCustom.Get("803", LocalizationCustom.LocalizeType.Normal);
			}
			else {
				this.unlockStarLabel.text = LocalizationCustom.Get("801", LocalizationCustom.LocalizeType.Normal);
			}
			this.unlockStrokeTitleLabel.text = LocalizationCustom.Get("419", LocalizationCustom.LocalizeType.Normal);
			// The stroke row works the same way against CatManager.StrokeNum.
			if( unlockStrokeTarget > CatManager.StrokeNum ) {
				this.unlockStrokeLabel.text = LocalizationCustom.Get("802", LocalizationCustom.LocalizeType.Normal) +"\n"+ ( unlockStrokeTarget - CatManager.StrokeNum ).ToString() + LocalizationCustom.Get("712", LocalizationCustom.LocalizeType.Normal);
			}
			else {
				this.unlockStrokeLabel.text = LocalizationCustom.Get("801", LocalizationCustom.LocalizeType.Normal);
			}

			// When playUnlockFlag is set and the timer is at 0 or less, the lock is lifted: a
			// sound plays, the lock is hidden, the window closes, both flags clear and the shop
			// windows close.
			if( SaveData.instance.playUnlockFlag ) {
				if( SaveData.instance.data.playLockTimer <= 0f ) {
					MainManager.instance.PlaySound(MainManager.SoundType.StageLockOpen);
					if( this.playLock.gameObject.activeSelf ) {
						this.playLock.gameObject.SetActive(false);
					}
					if( this.playLockWindow.openFlag ) {
						this.playLockWindow.openFlag = false;
						
					}
					SaveData.instance.playLockFlag = false;
					SaveData.instance.playUnlockFlag = false;
					this.diamondItemInfoWindow.Close();
					this.diamondShopWindow.Close();
				}
			}

			if( this.unlockDiamondSaleAnime != null ) {
				this.unlockDiamondSaleAnime.SetActive(DiamondShop.StageUnlockSale);
			}
		}
		// Runs every frame, whether or not the window is open, so the unlock button and the play
		// button colliders are never enabled together.
		this.buyLockStageButton.enabled = SaveData.instance.playLockFlag;
		this.playButtonCollider.enabled = !SaveData.instance.playLockFlag;
	}

	private void StageUnlockStarButton() {
		// Unlocks only when the stars collected in stageMin–stageMax reach the requirement.
		// Otherwise the text window explains why.
		if( this.totalStarNum >= this.needStarNum ) {
			SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Star);
			this.unlocksuccseccWindow.Open();
		}
		else {
			this.playLockTextWindow.text = LocalizationCustom.Get("420", LocalizationCustom.LocalizeType.Normal);
			this.playLockTextWindow.Open();
		}
	}

	private void StageUnlockStrokeButton() {
		// Compares the live stroke count with the target that InitPlayLock computed on Start.
		if( CatManager.StrokeNum >= this.unlockStrokeTarget ) {
            SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Stroke);
            this.unlocksuccseccWindow.Open();
        } else {
            this.playLockTextWindow.text = LocalizationCustom.Get("421", LocalizationCustom.LocalizeType.Normal);
            this.playLockTextWindow.Open();
        }
	}

	private void StageUnlockTimeButton() {
		// The time route opens once the countdown has reached 0 or gone below.
		if( SaveData.instance.data.playLockTimer <= 0f ) {
			SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Time);
			this.unlocksuccseccWindow.Open();
		}
		else {
            this.playLockTextWindow.text = LocalizationCustom.Get("634", LocalizationCustom.LocalizeType.Normal);
			this.playLockTextWindow.Open();
		}
	}

	private void StageUnlockDiamondButton() {
		// Charges StageUnlockDiamondNum and adds it to stampPoint. Unlike the other routes, it
		// opens no success window here. On a shortage it prefers the buy-check window and falls
		// back to the shop.
		if( SaveData.instance.data.diamondPoint >= DiamondShop.StageUnlockDiamondNum ) {
			SaveData.instance.data.diamondPoint -= DiamondShop.StageUnlockDiamondNum;
			SaveData.instance.data.stampPoint += DiamondShop.StageUnlockDiamondNum;
			SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Diamond);
		}
		else {
			if( this.buyCheckWindow != null ) {
				this.buyCheckWindow.SetCurrencyType(BuyDiamondButton.CurrencyType.Diamond);
				this.buyCheckWindow.messageWindow.openFlag = true;
			} else {
				this.diamondShopWindow.OpenOrConnect();
			}
		}
	}

	private void StageUnlockFacebookButton() {
	}
	#endregion

	/// <summary>
	/// Clears the try and created-stage flags so the next stage played from the map is a normal
	/// one.
	/// </summary>
	void ClosePlayerStage() {
		StageModeManager.TryFlag = false;
		StageModeManager.CreateFlag = false;
	}

	void CountStartFirstLogin() {
		SaveData.instance.data.firstPlayTimer = DiamondShop.FirstSaleTimer;
	}

	/// <summary>
	/// A static request to preselect an item, where Total means none. checkItemLock applies it the
	/// next time the matching item's panel is checked and then resets it to Total.
	/// </summary>
	public static BlockManager.Type ItemDefaultUseNo = BlockManager.Type.Total;
}
