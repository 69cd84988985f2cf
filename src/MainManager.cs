using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// The hub that stays loaded across scenes (DontDestroyOnLoad): sound effects, bird chirps and BGM,
/// the touch filter, the shared dialogs, the ad settings from the server, the player's status kept
/// on the server, and the helpers that give a new bird its identity number and size.
/// </summary>
public class MainManager : MonoBehaviour {

	public static MainManager instance;

	#region 型

	/// <summary>
	/// Sound effects; soundList holds the clip of each at its number. PlaySound components parse
	/// these names from the inspector, and take the value 0 (None) for no sound.
	/// </summary>
	public enum SoundType {
		None,
		TouchSound,
		BookFlip,
		ChangeShopCategory,
		CashExchange,
		Screenshot,
		LevelUp,
		TrainingLevelUp,
		Mission,
		TimeCountDown,
		StageOpen,
		StageLockOpen,
		HeatSound,
		Stroke,
		Cry,
		WakeUp,
		EatFood,
		DrinkWater,
		AnimalCatch,
		AnimalRelease,
		FatHouse,
		Wheel,
		Ball,
		Hurdle,
		Slide,
		SwingStart,
	}

	/// <summary>
	/// Bird calls; chirpList holds the clip of each at its number. CatManager picks one by bird.
	/// </summary>
	public enum ChirpType {
		Chirp1, Chirp2, Chirp3, Chirp4, Chirp5, Chirp6, Chirp7, Chirp8, Chirp9, Chirp10,
		Chirp11, Chirp12, Chirp13, Chirp14, Chirp15, Chirp16, Chirp17, Chirp18, Chirp19, Chirp20,
		Chirp21, Chirp22, Chirp23, Chirp24, Chirp25, Chirp26, Chirp27, Chirp28, Chirp29, Chirp30,
		Chirp31, Chirp32, Chirp33, Chirp34, Chirp35, Chirp36, Chirp37, Chirp38, Chirp39, Chirp40,
	}

	/// <summary>
	/// Background music by scene; bgmList holds the clip of each at its number.
	/// </summary>
	public enum BgmType {
		BgmMap,
		BgmCage,
	}

	/// <summary>
	/// Notices shown in informationDialog; informationTextList holds the text key of each at its
	/// number (callers also pass a bare number).
	/// </summary>
	public enum InformationDialogType {
		GachaFever,
	}

	/// <summary>
	/// 広告設定（サーバーの user/loadAdStatus）
	/// </summary>
	public class AdList {
		public class Ad {
			public int id;
			public int flag;			// 0 = off
			public int percentage;		// chance in percent that the place shows its ad
		}
		public List<Ad> ad_list;
	}

	/// <summary>
	/// The server's copy of the player (user/updateUserStatus and user/loadUserStatusJoin answer it).
	/// </summary>
	private class UserStatus {
		public int user_id;
		public string registered_id;
		public string user_name;
		public int user_state01;		// stages cleared
		public int user_state04;		// stars
		public int user_state05;		// level
		public int user_state08;		// event id
		public int user_state10;		// diamonds
		public int user_state11;		// coins
		public int user_state12;		// training level
		public int user_state13;		// strokes
		public int user_state14;		// meals
		public int user_state15;		// item pack
		public string user_achieve;
		public string user_event;
		public string user_difficult;
		public string user_items;
	}

	#endregion

	#region インスペクタ設定項目

	public CatAtlasList catAtlasList;				// 鳥のアトラス
	public bool catFlag = true;						// 鳥（ケージ）の機能が有効
	public GameObject fillter;						// 画面全体のタッチ防止フィルター
	public MessageWindow informationDialog;			// お知らせ
	public MessageWindow reviewWindow;				// レビューのお願い
	public MessageWindow getWindow;					// アイテム獲得
	public MessageWindow tapJoyMessageWindow;		// Tapjoyでダイヤ獲得
	public List<string> informationTextList = new List<string>();	// お知らせの文言キー（InformationDialogTypeの番号順）
	public List<AudioClip> soundList = new List<AudioClip>();		// SoundTypeの番号順
	public List<AudioClip> chirpList = new List<AudioClip>();		// ChirpTypeの番号順
	public List<AudioClip> bgmList = new List<AudioClip>();			// BgmTypeの番号順
	public List<Cross.Android.Ad.AdController> specialAdList = new List<Cross.Android.Ad.AdController>();	// 全画面広告
	public GameObject iosBanner;					// iOSのバナー

	#endregion

	/// <summary>
	/// Raised when a bird or a piece of furniture in the own cage has moved; Update then sends the
	/// cage to the server (friend/updateUserOuchiInfo) for visitors and clears it.
	/// </summary>
	[HideInInspector]
	public bool updateUserOuchiInfo;

	private const string FirstUserFlagKey = "FirstUserFlagKey";
	private const string NewsLaterDayKey = "NewsLaterDayKey";
	private const int AdultScaleSpread = 5;			// an adult's size varies by this many percent either way
	private const int AdultScaleMin = 90;			// state04 1..89 shows as a baby
	private const int BabyScaleMax = 80;			// up to 80 a bird is too young to pair (CatIcon)
	private const float BabyScaleMinRate = 0.5f;	// a baby is 50..80% of its adult size
	private const float BabyScaleRateStep = 0.1f;
	private const int BabyScaleSteps = 4;
	private const string TransferFailedTextId = "350";
	private const string ConnectionFailedTextId = "304";

	// SaveData.PlayerData fields sent as user_achieve and user_items, in this order
	private static readonly string[] AchieveFields = {
		"strokeAchieveId", "eatAchieveId", "loveAchieveId", "loginDayAchieveId", "catNumAchieveId", "stageNumAchieveId",
		"stageClearAchieveId", "stageGameOverAchieveId", "itemUseAchieveId", "levelAchieveId", "playTimeAchieveId", "badgeAchieveId",
	};
	private static readonly string[] ItemFields = {
		"hammerPoint", "crossPoint", "bombPoint", "rainbowPoint", "colorhammerPoint", "slowPoint", "movePlus",
		"continuePoint", "eventContinueTicket", "collectionTicket",
	};
	// Furniture sent with the cage, each as the row in use
	private static readonly ORMAccess.CategoryType[] OuchiFurniture = {
		ORMAccess.CategoryType.Bed, ORMAccess.CategoryType.Bowl, ORMAccess.CategoryType.Pool, ORMAccess.CategoryType.Ground,
		ORMAccess.CategoryType.Food, ORMAccess.CategoryType.BackGround, ORMAccess.CategoryType.Fence, ORMAccess.CategoryType.Hurdle,
		ORMAccess.CategoryType.Wheel, ORMAccess.CategoryType.Slide, ORMAccess.CategoryType.Swing, ORMAccess.CategoryType.Perch,
	};

	private bool displayFillter;
	private AdList adList;
	private Dictionary<SoundType, AudioSource> soundSources = new Dictionary<SoundType, AudioSource>();
	private AudioSource chirpSource;
	private AudioSource bgmSource;

	#region 初期化

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// The device's identity, which every request to the server sends.
		Global.deviceId = Utility.DeviceId;
		Global.country = Utility.CountryCode;
		if (fillter != null) {
			fillter.SetActive(displayFillter);
		}
	}

	void Start() {
		if (instance != this) {
			return;
		}
		LoadAdStatus();
	}

	void Update() {
		if (updateUserOuchiInfo) {
			updateUserOuchiInfo = false;
			SendUserOuchiInfo();
		}
	}

	#endregion

	#region 静的な値

	/// <summary>
	/// True until the first-run wallpaper has been shown; kept in PlayerPrefs.
	/// </summary>
	public static bool FirstUserFlag {
		get {
			return PlayerPrefs.GetInt(FirstUserFlagKey, 1) == 1;
		}
		set {
			PlayerPrefs.SetInt(FirstUserFlagKey, value ? 1 : 0);
		}
	}

	/// <summary>
	/// Days left before the news is shown again; LoginBonus takes one off per bonus day. Kept in
	/// PlayerPrefs.
	/// </summary>
	public static int NewsLaterDay {
		get {
			return PlayerPrefs.GetInt(NewsLaterDayKey, 0);
		}
		set {
			PlayerPrefs.SetInt(NewsLaterDayKey, value);
		}
	}

	/// <summary>
	/// state04 of a new adult bird: its adult size in percent (mst_cat.size, 100 when unset), varied
	/// by up to AdultScaleSpread either way and never small enough to count as a baby.
	/// </summary>
	public static int NewHamsterScale(int size) {
		if (size <= 0) {
			size = 100;
		}
		int scale = size + UnityEngine.Random.Range(-AdultScaleSpread, AdultScaleSpread + 1);
		return Mathf.Max(scale, AdultScaleMin);
	}

	/// <summary>
	/// state04 of a newborn: 50, 60, 70 or 80% of its adult size (mst_cat.size), at most
	/// BabyScaleMax so that it is a baby by every rule, and at least 1.
	/// </summary>
	public static int NewHamsterBabyScale(int size) {
		if (size <= 0) {
			size = 100;
		}
		float rate = BabyScaleMinRate + BabyScaleRateStep * UnityEngine.Random.Range(0, BabyScaleSteps);
		int scale = Mathf.RoundToInt(size * rate);
		return Mathf.Clamp(scale, 1, BabyScaleMax);
	}

	/// <summary>
	/// The identity number (state03) for one more item of this kind: one past the highest it has,
	/// sold ones included, or 0 for the first.
	/// </summary>
	public int GetIdentityNo(ORMAccess.CategoryType categoryType, int itemNo) {
		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(categoryType, itemNo);
		int identityNo = 0;
		if (list != null) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i] != null && list[i].state03 >= identityNo) {
					identityNo = list[i].state03 + 1;
				}
			}
		}
		return identityNo;
	}

	/// <summary>
	/// 総プレイ時間（秒）。SaveData counts it every frame.
	/// </summary>
	public double playTimeTotal {
		get {
			return SaveData.instance.data.playTime;
		}
	}

	/// <summary>
	/// The full-screen filter that blocks touches while true (scene changes, a pending request).
	/// </summary>
	public bool DisplayFillter {
		get {
			return displayFillter;
		}
		set {
			displayFillter = value;
			if (fillter != null) {
				fillter.SetActive(value);
			}
		}
	}

	#endregion

	#region サウンド

	public void PlaySound(SoundType type) {
		PlaySound(type, false);
	}

	/// <summary>
	/// Plays the effect from its start. With checkIsPlay, an effect still playing goes on instead.
	/// </summary>
	public void PlaySound(SoundType type, bool checkIsPlay) {
		AudioClip clip = GetClip(soundList, (int)type);
		if (clip == null) {
			return;
		}
		AudioSource source;
		if (!soundSources.TryGetValue(type, out source)) {
			source = gameObject.AddComponent<AudioSource>();
			soundSources[type] = source;
		}
		if (checkIsPlay && source.isPlaying) {
			return;
		}
		source.clip = clip;
		source.Play();
	}

	public void StopSound(SoundType type) {
		AudioSource source;
		if (soundSources.TryGetValue(type, out source)) {
			source.Stop();
		}
	}

	/// <summary>
	/// A bird's call; a new call cuts the one before.
	/// </summary>
	public void PlayChirp(ChirpType type) {
		AudioClip clip = GetClip(chirpList, (int)type);
		if (clip == null) {
			return;
		}
		if (chirpSource == null) {
			chirpSource = gameObject.AddComponent<AudioSource>();
		}
		chirpSource.clip = clip;
		chirpSource.Play();
	}

	/// <summary>
	/// Loops the scene's music; the same music already playing goes on across the scene change.
	/// </summary>
	public void SetBGM(BgmType type) {
		AudioClip clip = GetClip(bgmList, (int)type);
		if (bgmSource == null) {
			bgmSource = gameObject.AddComponent<AudioSource>();
			bgmSource.loop = true;
		}
		if (clip == null) {
			bgmSource.Stop();
			return;
		}
		if (bgmSource.clip == clip && bgmSource.isPlaying) {
			return;
		}
		bgmSource.clip = clip;
		bgmSource.Play();
	}

	private static AudioClip GetClip(List<AudioClip> list, int index) {
		if (list == null || index < 0 || index >= list.Count) {
			return null;
		}
		return list[index];
	}

	#endregion

	#region ダイアログ

	public void OpenInformationDialog(InformationDialogType type) {
		OpenInformationDialog((int)type);
	}

	/// <summary>
	/// Shows the notice of this number in informationDialog; a number without a text shows nothing.
	/// </summary>
	public void OpenInformationDialog(int type) {
		if (type < 0 || type >= informationTextList.Count || string.IsNullOrEmpty(informationTextList[type])) {
			return;
		}
		OpenMessage(informationTextList[type]);
	}

	/// <summary>
	/// Tells the player how many diamonds the offer wall gave.
	/// </summary>
	public void OpenTapJoyMessage(int diamondNum) {
		if (tapJoyMessageWindow == null) {
			return;
		}
		tapJoyMessageWindow.text = LocalizationCustom.Get("49", LocalizationCustom.LocalizeType.Normal)
			+ LocalizationCustom.Get("356", LocalizationCustom.LocalizeType.Normal)
			+ diamondNum
			+ LocalizationCustom.Get("357", LocalizationCustom.LocalizeType.Normal);
		tapJoyMessageWindow.Open();
	}

	/// <summary>
	/// ツイートボタンの文言
	/// </summary>
	public string GetTweetButtonLabel() {
		return LocalizationCustom.Get("460", LocalizationCustom.LocalizeType.Button);
	}

	private void OpenMessage(string textId) {
		if (informationDialog == null) {
			return;
		}
		informationDialog.text = LocalizationCustom.Get(textId, LocalizationCustom.LocalizeType.Normal);
		informationDialog.Open();
	}

	public void ApplicationQuit() {
		SaveData.instance.Save();
		Application.Quit();
	}

	#endregion

	#region 広告

	/// <summary>
	/// Asks the server for the ad settings; until they come, and without them, no place has one.
	/// </summary>
	private void LoadAdStatus() {
		// Without the request manager in the scene there is no server to ask.
		if (JsonManager.Instance == null) {
			return;
		}
		JsonManager.Create(URL.LoadAdStatus, LoadAdStatusSuccess).Start();
	}

	private void LoadAdStatusSuccess(JsonOperation jo) {
		adList = jo.GetJson<AdList>();
	}

	/// <summary>
	/// The server's ad setting of this place, or null when it has none or it is off.
	/// </summary>
	public AdList.Ad GetAdFlag(int id) {
		if (adList == null || adList.ad_list == null) {
			return null;
		}
		for (int i = 0; i < adList.ad_list.Count; i++) {
			AdList.Ad ad = adList.ad_list[i];
			if (ad != null && ad.id == id) {
				return ad.flag != 0 ? ad : null;
			}
		}
		return null;
	}

	/// <summary>
	/// Shows the full-screen ad of this kind, when that kind is on.
	/// </summary>
	public void PlaySpecialAd(Cross.AdSetting setting) {
		if (!Cross.Android.Ad.AdManager.AdEnabled(setting)) {
			return;
		}
		for (int i = 0; i < specialAdList.Count; i++) {
			if (specialAdList[i] != null && specialAdList[i].adSetting == setting) {
				specialAdList[i].Play();
				return;
			}
		}
	}

	/// <summary>
	/// The same by the kind's number, as a button's message passes it.
	/// </summary>
	public void PlaySpecialAd(int index) {
		PlaySpecialAd((Cross.AdSetting)index);
	}

	/// <summary>
	/// Turns every banner in the scene on or off to match DiamondShop.BannerDisp.
	/// </summary>
	public void SetBannerAdCheck() {
		UnityEngine.Object[] checks = Resources.FindObjectsOfTypeAll(typeof(BannerAdCheck));
		for (int i = 0; i < checks.Length; i++) {
			((BannerAdCheck)checks[i]).Set();
		}
	}

	/// <summary>
	/// The iOS banner shows with the banner flag, and only on iOS.
	/// </summary>
	public void SetIOSBanner(bool disp) {
		if (iosBanner != null) {
			iosBanner.SetActive(disp && Application.platform == RuntimePlatform.IPhonePlayer);
		}
	}

	#endregion

	#region ユーザー情報（サーバー）

	/// <summary>
	/// Sends the player's status to the server; the caller's success handler is expected to call
	/// SaveUserStatusFinish, its failure handler SaveUserStatusFailure.
	/// </summary>
	public void SaveUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure) {
		SendUserStatus(success, failure);
	}

	/// <summary>
	/// Sends the player's status after it changed (a new name), finishing on its own.
	/// </summary>
	public void InitUserStatus() {
		SendUserStatus(SaveUserStatusFinish, SaveUserStatusFailure);
	}

	/// <summary>
	/// Keeps the user id and registered id that the server gave and saves.
	/// </summary>
	public void SaveUserStatusFinish(JsonOperation jo) {
		UserStatus status = jo.GetJson<UserStatus>();
		if (status == null) {
			return;
		}
		SaveData.instance.data.user_id = status.user_id;
		if (!string.IsNullOrEmpty(status.registered_id)) {
			SaveData.instance.data.resisteredId = status.registered_id;
		}
		SaveData.instance.Save();
	}

	public void SaveUserStatusFailure(JsonOperation jo) {
		Debug.Log("ユーザー情報の送信失敗 : " + jo.status);
		OpenMessage(ConnectionFailedTextId);
	}

	/// <summary>
	/// After a device transfer: replaces the player with the server's copy, saves, and starts
	/// again from the title.
	/// </summary>
	public void LoadDataForcing() {
		DisplayFillter = true;
		Service.LoadUserStatusJewel12(LoadDataForcingSuccess, LoadDataForcingFailure, null, Global.deviceId);
	}

	private void LoadDataForcingSuccess(JsonOperation jo) {
		UserStatus status = jo.GetJson<UserStatus>();
		if (status == null) {
			LoadDataForcingFailure(jo);
			return;
		}
		SaveData save = SaveData.instance;
		SaveData.PlayerData data = save.data;
		data.user_id = status.user_id;
		if (!string.IsNullOrEmpty(status.registered_id)) {
			data.resisteredId = status.registered_id;
		}
		data.userName = status.user_name ?? string.Empty;
		data.level = Mathf.Max(1, status.user_state05);
		data.eventId = status.user_state08;
		data.diamondPoint = status.user_state10;
		data.coinNum = status.user_state11;
		data.trainingExp = TrainingExp(status.user_state12);
		data.itemPack = status.user_state15;
		SetFields(data, AchieveFields, status.user_achieve);
		SetFields(data, ItemFields, status.user_items);
		data.stageStars = SpreadStars(status.user_state01, status.user_state04);
		save.stageStarsData.difficult = ParseList(status.user_difficult);
		save.stageStarsData.eventStage1 = ParseList(status.user_event);
		CatManager.StrokeNum = status.user_state13;
		CatManager.EatNum = status.user_state14;
		save.LoadLevel();
		save.Save();

		// The scene change keeps the filter up and clears it once the title has faded in.
		SceneManager2.instance.Load("Title");
	}

	private void LoadDataForcingFailure(JsonOperation jo) {
		Debug.Log("引き継ぎデータの読み込み失敗");
		DisplayFillter = false;
		OpenMessage(TransferFailedTextId);
	}

	private void SendUserStatus(Action<JsonOperation> success, Action<JsonOperation> failure) {
		SaveData save = SaveData.instance;
		SaveData.PlayerData data = save.data;
		int catId = CatSkillSelectWindow.UseCat != null ? CatSkillSelectWindow.UseCat.item_id : 0;
		int bedId = save.oRMAccess.GetDataItemOneId(ORMAccess.CategoryType.Bed, ORMAccess.UseFlagType.Cage1);
		Service.UpdateUserStatus(success, failure, null,
			AndroidVersion.GetVersionCode().ToString(),
			Global.deviceId,
			Global.country,
			data.userName,
			data.stageStars.Count,
			data.playTime,
			Sum(save.stageStarsData.eventStage1),
			WorldManager.getStageStarsNumAll(),
			data.level,
			data.tapJoyPoints,
			data.eventId,
			data.diamondPoint,
			data.coinNum,
			JoinFields(data, AchieveFields),
			string.Join(",", save.stageStarsData.eventStage1),
			string.Join(",", save.stageStarsData.difficult),
			JoinFields(data, ItemFields),
			true,			// push_flag: the game has no setting to turn notices off
			string.Empty,	// comment: not sent
			catId,
			bedId,
			0,				// appUpdate: not sent
			TrainingLevelManager.ChangeLevelNum(),
			CatManager.StrokeNum,
			CatManager.EatNum);
	}

	/// <summary>
	/// The training exp at which this level starts (TrainingLevelManager.ChangeLevelNum's steps).
	/// </summary>
	private static int TrainingExp(int level) {
		List<Mst_Training> list = SaveData.instance.trainingList;
		if (level <= 1 || list == null || list.Count == 0) {
			return 0;
		}
		int index = Mathf.Min(level - 2, list.Count - 1);
		return list[index] != null ? list[index].exp : 0;
	}

	/// <summary>
	/// stageCount cleared stages sharing starNum stars as evenly as they go, each 1 to 3.
	/// </summary>
	private static List<int> SpreadStars(int stageCount, int starNum) {
		List<int> stars = new List<int>();
		for (int i = 0; i < stageCount; i++) {
			int share = starNum / stageCount + (i < starNum % stageCount ? 1 : 0);
			stars.Add(Mathf.Clamp(share, 1, 3));
		}
		return stars;
	}

	private static int Sum(List<int> list) {
		int sum = 0;
		for (int i = 0; i < list.Count; i++) {
			sum += list[i];
		}
		return sum;
	}

	private static List<int> ParseList(string text) {
		List<int> list = new List<int>();
		if (string.IsNullOrEmpty(text)) {
			return list;
		}
		string[] values = text.Split(',');
		for (int i = 0; i < values.Length; i++) {
			int value;
			list.Add(int.TryParse(values[i], out value) ? value : 0);
		}
		return list;
	}

	private static string JoinFields(SaveData.PlayerData data, string[] names) {
		string[] values = new string[names.Length];
		for (int i = 0; i < names.Length; i++) {
			values[i] = typeof(SaveData.PlayerData).GetField(names[i]).GetValue(data).ToString();
		}
		return string.Join(",", values);
	}

	private static void SetFields(SaveData.PlayerData data, string[] names, string text) {
		List<int> values = ParseList(text);
		for (int i = 0; i < names.Length && i < values.Count; i++) {
			typeof(SaveData.PlayerData).GetField(names[i]).SetValue(data, values[i]);
		}
	}

	#endregion

	#region おうち情報（サーバー）

	/// <summary>
	/// Sends the own cage for visitors: the birds in it (id, s = scale in percent), each piece of
	/// furniture in use by its category's name (id, x, y) and the placed
	/// decorations, each list as JSON text.
	/// </summary>
	private void SendUserOuchiInfo() {
		// Without the request manager in the scene there is no server to tell.
		if (JsonManager.Instance == null) {
			return;
		}
		ORMAccess access = SaveData.instance.oRMAccess;
		List<string> post = new List<string>();
		post.Add("device_id");
		post.Add(Global.deviceId);

		List<Dictionary<string, int>> cats = new List<Dictionary<string, int>>();
		List<Tbl_User_Item> list = access.GetDataItemList(ORMAccess.CategoryType.Cat, ORMAccess.UseFlagType.Cage1);
		for (int i = 0; i < list.Count; i++) {
			Dictionary<string, int> cat = new Dictionary<string, int>();
			cat["id"] = list[i].item_id;
			cat["s"] = list[i].state04;
			cats.Add(cat);
		}
		post.Add("cats");
		post.Add(LitJson.JsonMapper.ToJson(cats));

		for (int i = 0; i < OuchiFurniture.Length; i++) {
			Tbl_User_Item item = GetUseItem(access.GetDataItemList(OuchiFurniture[i]));
			if (item != null) {
				post.Add(OuchiFurniture[i].ToString().ToLower());
				post.Add(LitJson.JsonMapper.ToJson(OuchiItem(item)));
			}
		}

		List<Dictionary<string, int>> decorations = new List<Dictionary<string, int>>();
		list = access.GetDataItemList(ORMAccess.CategoryType.Decoration, ORMAccess.UseFlagType.Cage1);
		for (int i = 0; i < list.Count; i++) {
			decorations.Add(OuchiItem(list[i]));
		}
		post.Add("decoration");
		post.Add(LitJson.JsonMapper.ToJson(decorations));

		JsonManager.Create(URL.UpdateUserOuchiInfo, null, null, null, post.ToArray()).Start();
	}

	/// <summary>
	/// The row in use as FurnitureManager picks it: placed (use_flag 0), else kept as last used
	/// (state05 2).
	/// </summary>
	private static Tbl_User_Item GetUseItem(List<Tbl_User_Item> items) {
		for (int i = 0; i < items.Count; i++) {
			if (items[i] != null && items[i].use_flag == (int)ORMAccess.UseFlagType.Cage1) {
				return items[i];
			}
		}
		for (int i = 0; i < items.Count; i++) {
			if (items[i] != null && items[i].state05 == (int)ORMAccess.State05Type.LastUse) {
				return items[i];
			}
		}
		return null;
	}

	private static Dictionary<string, int> OuchiItem(Tbl_User_Item item) {
		Dictionary<string, int> json = new Dictionary<string, int>();
		json["id"] = item.item_id;
		json["x"] = item.state01;
		json["y"] = item.state02;
		return json;
	}

	#endregion
}
