// Own code: SaveData, the player's data and the countdowns nothing else runs, kept in the user database through ORMAccess.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// セーブデータ: the player's data, one per process (DontDestroyOnLoad). data holds the scalar
/// fields, kept as key-value rows in the user database (Tbl_Data_Int for int/bool, Tbl_Data_Str for
/// float/double/string; the row id is the field's position in PlayerData, so new fields go at the end).
/// Stage stars live in Tbl_Stage, birds in Tbl_User_Item. SaveData also runs the countdowns that
/// nothing else runs: each frame by Time.deltaTime, and on load by the real time passed since the
/// last Save.
/// </summary>
public class SaveData : MonoBehaviour
{
	public static SaveData instance;

	#region 定数
	/// <summary>Seconds per training-stamina point.</summary>
	public const int StaminaTime = 300;
	/// <summary>Seconds a coupling (breeding) takes.</summary>
	public const int CouplingTime = 10800;
	/// <summary>Raised by the stage select when a play starts free because stageFreeTimer runs.</summary>
	public static bool StageFreePlay = false;

	private const int LifeMax = 5;                  // ライフ最大(これ未満の間だけ回復する)
	private const float LifeRecoveryTime = 1800f;   // ライフ1つの回復時間(秒)
	private const int FeelingTime = 3600;           // 欲求が出るまでの時間(秒)
	private const int DiseasePercent = 10;          // 欲求が病気になる確率(%)
	private const int BabyScaleMax = 90;            // state04 1..89 is a baby
	private const int PlayLockFirstStage = 20;      // 最初の進行制限ステージ
	private const float PlayLockTime = 86400f;      // 時間で解除するまでの秒数
	private const int PlayLockNeedStarPerStage = 2;

	// Tbl_Stage.Game_Mode of each stars list
	private const int StageModeNormal = 0;
	private const int StageModeDifficult = 1;
	private const int StageModeEvent1 = 2;

	// Tbl_Data_Str ids of the values kept outside PlayerData
	private const int KeySaveTime = 1001;
	private const int KeyStampGetList = 1002;
	private const int KeySaleRestTime = 1003;
	#endregion

	#region 型
	/// <summary>A bird's need; 1..4 pick the balloon sprite ham_feeling_N.</summary>
	public enum FeelingType
	{
		None = 0,
		Food = 1,
		Water = 2,
		Wheel = 3,
		Disease = 4,
	}

	/// <summary>How a play lock was lifted.</summary>
	public enum PlayUnlockType
	{
		Ticket,
		Star,
		Stroke,
		Time,
		Diamond,
	}

	/// <summary>The player's fields. Timers are seconds.</summary>
	[Serializable]
	public class PlayerData
	{
		public int level = 1;
		public int newUser = 1;
		public int user_id = 0;
		public string userName = string.Empty;
		public string resisteredId = string.Empty;
		// 通貨・アイテム
		public int coinNum = 0;
		public int diamondPoint = 0;
		public int stampPoint = 0;
		public int stampCardEndNum = 0;
		public int tapJoyPoints = 0;
		public int collectionTicket = 0;
		public int rainbowPoint = 0;
		public int bombPoint = 0;
		public int crossPoint = 0;
		public int slowPoint = 0;
		public int movePlus = 0;
		public int hammerPoint = 0;
		public int colorhammerPoint = 0;
		public int continuePoint = 0;
		public int eventContinueTicket = 0;
		// ライフ
		public int chancePoint = LifeMax;
		public float addChanceTimer = LifeRecoveryTime;
		public float stageFreeTimer = 0f;
		// 進行制限
		public int playLockStage = PlayLockFirstStage;
		public float playLockTimer = -1f;
		public int unlockStroke = 0;
		public List<int> stageStars = new List<int>();
		// ケージ
		public int cagesize = 0;
		public int cageExtension = 0;
		public bool zoomPortlate = false;
		public bool cageStartFlag = false;
		public int catCapacityCurrent = 3;
		public int catTypecapacityCurrent = 3;
		public int babyCatCapacityCurrent = 3;
		public int dressCapacity = 3;
		public int couplingFree = 0;
		public int couplingTime = 0;
		public int bornPercent = 100;
		public int gachaFree = 0;
		public int dustNum = 0;
		public float dustTimer = 0f;
		// トレーニング
		public int trainingExp = 0;
		public float trainingStaminaTimer = 0f;
		public float strokeFreeTimer = 0f;
		// セール・パッケージ
		public int itemPack = 0;
		public int isPurchase = 0;
		public int saleid = 0;
		public int packageFirst = 1;
		public float firstPlayTimer = 0f;
		public float saleTimer = 0f;
		public float packageTimer = 0f;
		public string collectionNum = string.Empty;
		// ログイン
		public int loginTotal = 0;
		public int totalLoginDay = 0;
		public int totalLoginDayCat = 0;
		public int continueLoginTotal = 0;
		public int continueLoginTotalCat = 0;
		public int specialLoginId = 0;
		public int specialLoginDay = 0;
		public int friendStrokeGetNum = 0;
		public int facebookInviteNum = 0;
		public int raceDaily = 0;
		public bool inviteCodeFlag = false;
		// イベント
		public int eventId = 0;
		public int eventScore = 0;
		public int weeklyEventId = 0;
		public int weeklyEventScore = 0;
		public int endressScore = 0;
		// 記録・アチーブメント
		public double playTime = 0.0;
		public int stageClearTotal = 0;
		public int stageGameOverTotal = 0;
		public int itemUseTotal = 0;
		public int badgeNum = 0;
		public int strokeAchieveId = 0;
		public int eatAchieveId = 0;
		public int loveAchieveId = 0;
		public int loginDayAchieveId = 0;
		public int catNumAchieveId = 0;
		public int stageNumAchieveId = 0;
		public int stageClearAchieveId = 0;
		public int stageGameOverAchieveId = 0;
		public int itemUseAchieveId = 0;
		public int levelAchieveId = 0;
		public int playTimeAchieveId = 0;
		public int badgeAchieveId = 0;
	}

	/// <summary>Stars per stage of the other modes (index = stage number - 1).</summary>
	[Serializable]
	public class StageStarsData
	{
		public List<int> difficult = new List<int>();
		public List<int> eventStage1 = new List<int>();
	}

	/// <summary>A sale's own countdown; a negative restTime means it ran out.</summary>
	[Serializable]
	public class SaleRestTime
	{
		public int id;
		public float restTime;

		public SaleRestTime(int id, float restTime)
		{
			this.id = id;
			this.restTime = restTime;
		}
	}
	#endregion

	#region フィールド
	public ORMAccess oRMAccess;
	public ORMAccessMst oRMAccessMst;

	/// <summary>Null until loaded.</summary>
	public PlayerData data;
	public StageStarsData stageStarsData = new StageStarsData();
	/// <summary>The older app's user, null when there is none to take over.</summary>
	public tbl_user oldUser;

	// マスタ
	public List<Mst_Cat> mst_catList = new List<Mst_Cat>();
	public List<Mst_Training> trainingList = new List<Mst_Training>();
	public List<Mst_Skill> skillList = new List<Mst_Skill>();
	public Mst_Level currentLevel;
	public Mst_Level nextLevel;
	public bool levelMax;

	/// <summary>The owned birds (sold ones left out); rows of Tbl_User_Item.</summary>
	public List<Tbl_User_Item> tbl_user_catList = new List<Tbl_User_Item>();
	/// <summary>Index = item id - 1; the number owned, negative while one of them is worn.</summary>
	public List<int> headDressList = new List<int>();
	public List<int> clothesDressList = new List<int>();
	public List<int> faceDressList = new List<int>();
	/// <summary>Index = collection id - 1; the number owned. Kept in data.collectionNum.</summary>
	public List<int> collectionNumList = new List<int>();
	/// <summary>Index = stamp-card bird - 1; 1 once taken.</summary>
	public List<int> StampGetList = new List<int>();

	// サーバーのセール情報
	public List<Mst_Sale> mstSaleList = new List<Mst_Sale>();
	public DateTime serverNowTime;
	public DateTime userInsertTime;
	/// <summary>Seconds since serverNowTime was set.</summary>
	public double minusTime;

	public bool playLockFlag;
	public bool playUnlockFlag;
	/// <summary>A coupling has finished (a bird at CouplingEnd).</summary>
	public bool couplingFinish;
	/// <summary>Strokes and meals since this launch.</summary>
	public int loginStrokeNum;
	public int loginEatNum;

	private List<SaleRestTime> saleRestTimeList = new List<SaleRestTime>();
	// Values as last written, to write only what changed
	private Dictionary<int, int> savedInt = new Dictionary<int, int>();
	private Dictionary<int, string> savedStr = new Dictionary<int, string>();
	private List<int>[] savedStars = new List<int>[] { new List<int>(), new List<int>(), new List<int>() };
	// Bird rows whose timer columns changed in memory: bit (1 << stateNo)
	private Dictionary<Tbl_User_Item, int> dirtyCats = new Dictionary<Tbl_User_Item, int>();
	// Part of a second not yet taken off the birds' timers
	private float catElapsed;
	private DateTime pauseTime;
	private static FieldInfo[] dataFields;
	#endregion

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		FindAccessors();
		// The scene may wire the databases after Awake; then Start loads.
		if (oRMAccess != null && oRMAccess.dbManager != null && oRMAccessMst != null && oRMAccessMst.dbManager != null) {
			Load();
		}
	}

	void Start()
	{
		if (instance == this && data == null) {
			FindAccessors();
			Load();
		}
	}

	void Update()
	{
		if (data == null) {
			return;
		}
		float deltaTime = Time.deltaTime;
		data.playTime += deltaTime;
		minusTime += deltaTime;
		Advance(deltaTime);
	}

	void OnApplicationPause(bool pause)
	{
		if (data == null) {
			return;
		}
		if (pause) {
			Save();
			pauseTime = DateTime.UtcNow;
		}
		else if (pauseTime != default(DateTime)) {
			Advance((float)Math.Max(0.0, (DateTime.UtcNow - pauseTime).TotalSeconds));
			pauseTime = default(DateTime);
		}
	}

	void OnApplicationQuit()
	{
		Save();
	}

	#region ロード・セーブ
	private void FindAccessors()
	{
		if (oRMAccess == null) {
			oRMAccess = GetComponent<ORMAccess>();
		}
		if (oRMAccess == null) {
			oRMAccess = FindObjectOfType(typeof(ORMAccess)) as ORMAccess;
		}
		if (oRMAccessMst == null) {
			oRMAccessMst = GetComponent<ORMAccessMst>();
		}
		if (oRMAccessMst == null) {
			oRMAccessMst = FindObjectOfType(typeof(ORMAccessMst)) as ORMAccessMst;
		}
	}

	/// <summary>
	/// Reads the player from the user database (a new player when it holds none), the masters, then
	/// takes off the time passed since the last Save and writes back.
	/// </summary>
	private void Load()
	{
		data = new PlayerData();
		savedInt.Clear();
		savedStr.Clear();
		bool found = ReadDataFields();

		mst_catList = oRMAccessMst != null ? oRMAccessMst.GetMstCatAll() : new List<Mst_Cat>();
		trainingList = oRMAccessMst != null ? oRMAccessMst.GetMstTrainingAll() : new List<Mst_Training>();
		skillList = oRMAccessMst != null ? oRMAccessMst.GetMstSkillAll() : new List<Mst_Skill>();
		LoadLevel();

		data.stageStars = LoadStageStars(StageModeNormal);
		stageStarsData.difficult = LoadStageStars(StageModeDifficult);
		stageStarsData.eventStage1 = LoadStageStars(StageModeEvent1);

		collectionNumList = ParseIntList(data.collectionNum);
		int collectionNum = oRMAccessMst != null ? oRMAccessMst.GetMstCollectionAll().Count : 0;
		while (collectionNumList.Count < collectionNum) {
			collectionNumList.Add(0);
		}
		StampGetList = ParseIntList(ReadStr(KeyStampGetList));
		while (StampGetList.Count < StampManager.stampCardMax) {
			StampGetList.Add(0);
		}
		saleRestTimeList = ParseSaleRestTime(ReadStr(KeySaleRestTime));
		// The login roulette's cooldown, kept in the PlayerPrefs key LoginBonus also writes
		RouletteManager.RouletteTimer = PlayerPrefs.GetFloat(RouletteManager.RouletteTimerKey, 0f);

		tbl_user_catList = LoadCatList();
		LoadDressList();
		oldUser = LoadOldUser();

		if (!found) {
			// 新規ユーザー: a player taken over from the older app is not new
			data.newUser = oldUser == null ? 1 : 0;
			data.trainingStaminaTimer = StaminaMax();
		}
		else {
			long ticks;
			string saveTime = ReadStr(KeySaveTime);
			if (long.TryParse(saveTime, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)) {
				double passed = (DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds;
				Advance((float)Math.Max(0.0, passed));
			}
		}
		LoadCouplingCat();
		// この起動を1ログインとして数える (the records' and the header's login count)
		data.loginTotal++;
		Save();
	}

	/// <summary>
	/// Writes what changed since the last Save: data, stage stars, bird timers, stamp and sale
	/// lists, and the time of this save.
	/// </summary>
	public void Save()
	{
		if (data == null || oRMAccess == null) {
			return;
		}

		FieldInfo[] fields = DataFields();
		for (int i = 0; i < fields.Length; i++) {
			int id = i + 1;
			object value = fields[i].GetValue(data);
			if (fields[i].FieldType == typeof(int)) {
				WriteInt(id, (int)value);
			}
			else if (fields[i].FieldType == typeof(bool)) {
				WriteInt(id, (bool)value ? 1 : 0);
			}
			else if (fields[i].FieldType == typeof(float)) {
				WriteStr(id, ((float)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (fields[i].FieldType == typeof(double)) {
				WriteStr(id, ((double)value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (fields[i].FieldType == typeof(string)) {
				WriteStr(id, (string)value ?? string.Empty);
			}
		}

		SaveStageStars(StageModeNormal, data.stageStars);
		SaveStageStars(StageModeDifficult, stageStarsData.difficult);
		SaveStageStars(StageModeEvent1, stageStarsData.eventStage1);
		FlushCats();

		WriteStr(KeyStampGetList, JoinIntList(StampGetList));
		string sale = string.Empty;
		for (int i = 0; i < saleRestTimeList.Count; i++) {
			sale += saleRestTimeList[i].id.ToString(CultureInfo.InvariantCulture) + ":" + saleRestTimeList[i].restTime.ToString("R", CultureInfo.InvariantCulture) + ";";
		}
		WriteStr(KeySaleRestTime, sale);
		PlayerPrefs.SetFloat(RouletteManager.RouletteTimerKey, RouletteManager.RouletteTimer);
		WriteStr(KeySaveTime, DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
	}

	/// <summary>PlayerData's fields in declaration order; the position gives the row id.</summary>
	private static FieldInfo[] DataFields()
	{
		if (dataFields == null) {
			dataFields = typeof(PlayerData).GetFields(BindingFlags.Public | BindingFlags.Instance);
			Array.Sort(dataFields, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
		}
		return dataFields;
	}

	/// <summary>Fills data from the key-value rows; false when the database holds no player.</summary>
	private bool ReadDataFields()
	{
		if (oRMAccess == null) {
			return false;
		}
		List<Tbl_Data_Int> ints = oRMAccess.GetDataInt();
		List<Tbl_Data_Str> strs = oRMAccess.GetDataStr();
		for (int i = 0; i < ints.Count; i++) {
			savedInt[ints[i].Id] = ints[i].Data;
		}
		for (int i = 0; i < strs.Count; i++) {
			savedStr[strs[i].Id] = strs[i].Data ?? string.Empty;
		}

		FieldInfo[] fields = DataFields();
		for (int i = 0; i < fields.Length; i++) {
			int id = i + 1;
			int intValue;
			string text;
			float floatValue;
			double doubleValue;
			if (fields[i].FieldType == typeof(int) && savedInt.TryGetValue(id, out intValue)) {
				fields[i].SetValue(data, intValue);
			}
			else if (fields[i].FieldType == typeof(bool) && savedInt.TryGetValue(id, out intValue)) {
				fields[i].SetValue(data, intValue != 0);
			}
			else if (fields[i].FieldType == typeof(float) && savedStr.TryGetValue(id, out text)
				&& float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue)) {
				fields[i].SetValue(data, floatValue);
			}
			else if (fields[i].FieldType == typeof(double) && savedStr.TryGetValue(id, out text)
				&& double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue)) {
				fields[i].SetValue(data, doubleValue);
			}
			else if (fields[i].FieldType == typeof(string) && savedStr.TryGetValue(id, out text)) {
				fields[i].SetValue(data, text);
			}
		}
		return ints.Count > 0 || strs.Count > 0;
	}

	private string ReadStr(int id)
	{
		string text;
		return savedStr.TryGetValue(id, out text) ? text : string.Empty;
	}

	private void WriteInt(int id, int value)
	{
		int old;
		if (savedInt.TryGetValue(id, out old)) {
			if (old == value) {
				return;
			}
			oRMAccess.UpdateDataInt2(id, value);
		}
		else {
			oRMAccess.InsertDataInt2(id, value);
		}
		savedInt[id] = value;
	}

	private void WriteStr(int id, string value)
	{
		string old;
		if (savedStr.TryGetValue(id, out old)) {
			if (old == value) {
				return;
			}
			oRMAccess.UpdateDataStr2(id, value);
		}
		else {
			oRMAccess.InsertDataStr2(id, value);
		}
		savedStr[id] = value;
	}

	/// <summary>Stars of one Game_Mode from Tbl_Stage, index = Stage_Id - 1.</summary>
	private List<int> LoadStageStars(int mode)
	{
		List<int> stars = new List<int>();
		if (oRMAccess != null) {
			List<Tbl_Stage> rows = oRMAccess.GetStageList(mode);
			for (int i = 0; i < rows.Count; i++) {
				int index = rows[i].Stage_Id - 1;
				if (index < 0) {
					continue;
				}
				while (stars.Count <= index) {
					stars.Add(0);
				}
				stars[index] = rows[i].Stage_Data;
			}
		}
		savedStars[mode] = new List<int>(stars);
		return stars;
	}

	private void SaveStageStars(int mode, List<int> stars)
	{
		if (stars == null) {
			return;
		}
		List<int> saved = savedStars[mode];
		for (int i = 0; i < stars.Count; i++) {
			if (i >= saved.Count || saved[i] != stars[i]) {
				oRMAccess.UpdateStage(mode, i + 1, stars[i]);
			}
		}
		savedStars[mode] = new List<int>(stars);
	}

	private List<Tbl_User_Item> LoadCatList()
	{
		List<Tbl_User_Item> list = oRMAccess != null ? oRMAccess.GetCatList() : null;
		return list ?? new List<Tbl_User_Item>();
	}

	private tbl_user LoadOldUser()
	{
		ORMAccessHamster hamster = GetComponent<ORMAccessHamster>();
		if (hamster == null) {
			hamster = FindObjectOfType(typeof(ORMAccessHamster)) as ORMAccessHamster;
		}
		if (hamster == null || hamster.dbManager == null) {
			return null;
		}
		return hamster.GetUser();
	}

	private static List<int> ParseIntList(string text)
	{
		List<int> list = new List<int>();
		if (string.IsNullOrEmpty(text)) {
			return list;
		}
		string[] items = text.TrimEnd('_').Split('_');
		for (int i = 0; i < items.Length; i++) {
			int value;
			int.TryParse(items[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			list.Add(value);
		}
		return list;
	}

	/// <summary>"1_0_2_": underscore after each number.</summary>
	private static string JoinIntList(List<int> list)
	{
		string text = string.Empty;
		for (int i = 0; i < list.Count; i++) {
			text += list[i].ToString(CultureInfo.InvariantCulture) + "_";
		}
		return text;
	}

	private static List<SaleRestTime> ParseSaleRestTime(string text)
	{
		List<SaleRestTime> list = new List<SaleRestTime>();
		if (string.IsNullOrEmpty(text)) {
			return list;
		}
		string[] items = text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < items.Length; i++) {
			string[] pair = items[i].Split(':');
			int id;
			float rest;
			if (pair.Length == 2 && int.TryParse(pair[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id)
				&& float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out rest)) {
				list.Add(new SaleRestTime(id, rest));
			}
		}
		return list;
	}
	#endregion

	#region タイマー
	/// <summary>Runs every countdown by the given seconds.</summary>
	private void Advance(float seconds)
	{
		// ライフ回復: one life per LifeRecoveryTime while under LifeMax
		if (data.chancePoint < LifeMax) {
			data.addChanceTimer -= seconds;
			while (data.addChanceTimer <= 0f && data.chancePoint < LifeMax) {
				data.chancePoint++;
				data.addChanceTimer += LifeRecoveryTime;
			}
		}
		if (data.chancePoint >= LifeMax) {
			data.addChanceTimer = LifeRecoveryTime;
		}

		data.stageFreeTimer = CountDown(data.stageFreeTimer, seconds);
		data.strokeFreeTimer = CountDown(data.strokeFreeTimer, seconds);
		data.firstPlayTimer = CountDown(data.firstPlayTimer, seconds);
		data.saleTimer = CountDown(data.saleTimer, seconds);
		data.packageTimer = CountDown(data.packageTimer, seconds);
		data.dustTimer = CountDown(data.dustTimer, seconds);
		RouletteManager.RouletteTimer = CountDown(RouletteManager.RouletteTimer, seconds);
		// -1 = no countdown started; it stops at 0, which lets the lock open by time
		if (data.playLockTimer > 0f) {
			data.playLockTimer = CountDown(data.playLockTimer, seconds);
		}

		// トレーニング体力: fills up to the current training level's stamina
		float staminaMax = StaminaMax();
		if (data.trainingStaminaTimer < staminaMax) {
			data.trainingStaminaTimer = Mathf.Min(staminaMax, data.trainingStaminaTimer + seconds);
		}

		for (int i = 0; i < saleRestTimeList.Count; i++) {
			if (saleRestTimeList[i].restTime > 0f) {
				saleRestTimeList[i].restTime -= seconds;
				if (saleRestTimeList[i].restTime <= 0f) {
					saleRestTimeList[i].restTime = -1f;
				}
			}
		}

		// Birds' timers are whole seconds in Tbl_User_Item
		catElapsed += seconds;
		if (catElapsed >= 1f) {
			int passed = (int)catElapsed;
			catElapsed -= passed;
			CountDownCats(passed);
		}
	}

	private static float CountDown(float timer, float seconds)
	{
		return timer > 0f ? Mathf.Max(0f, timer - seconds) : timer;
	}

	private float StaminaMax()
	{
		if (trainingList == null || trainingList.Count == 0) {
			return 0f;
		}
		int index = Mathf.Clamp(TrainingLevelManager.ChangeLevelNum() - 1, 0, trainingList.Count - 1);
		return trainingList[index] != null ? trainingList[index].stamina * StaminaTime : 0f;
	}

	/// <summary>
	/// Coupling (state05), skill cool time (state06) and the caged birds' feeling timer (state08).
	/// state08: &gt; 0 seconds until a need, &lt; 0 the need shown (-FeelingType), 0 not started.
	/// </summary>
	private void CountDownCats(int seconds)
	{
		InitCouplingCat(seconds, false);
		for (int i = 0; i < tbl_user_catList.Count; i++) {
			Tbl_User_Item cat = tbl_user_catList[i];
			if (cat == null) {
				continue;
			}
			if (cat.state06 > 0) {
				cat.state06 = Math.Max(0, cat.state06 - seconds);
				MarkDirty(cat, 6);
			}
			if (cat.use_flag != (int)ORMAccess.UseFlagType.Cage1) {
				continue;
			}
			if (cat.state08 == 0) {
				cat.state08 = FeelingTime;
				MarkDirty(cat, 8);
			}
			else if (cat.state08 > 0) {
				cat.state08 -= seconds;
				if (cat.state08 <= 0) {
					cat.state08 = -(int)DrawFeeling();
					WriteCatState(cat, 8);
				}
				else {
					MarkDirty(cat, 8);
				}
			}
		}
	}

	private FeelingType DrawFeeling()
	{
		if (UnityEngine.Random.Range(0, 100) < DiseasePercent) {
			return FeelingType.Disease;
		}
		return (FeelingType)UnityEngine.Random.Range((int)FeelingType.Food, (int)FeelingType.Wheel + 1);
	}

	private Tbl_User_Item FindCat(int catNo, int identityNo)
	{
		for (int i = 0; i < tbl_user_catList.Count; i++) {
			if (tbl_user_catList[i] != null && tbl_user_catList[i].item_id == catNo && tbl_user_catList[i].state03 == identityNo) {
				return tbl_user_catList[i];
			}
		}
		return null;
	}

	private void MarkDirty(Tbl_User_Item cat, int stateNo)
	{
		int bits;
		dirtyCats.TryGetValue(cat, out bits);
		dirtyCats[cat] = bits | (1 << stateNo);
	}

	private void ClearDirty(Tbl_User_Item cat, int stateNo)
	{
		int bits;
		if (dirtyCats.TryGetValue(cat, out bits)) {
			dirtyCats[cat] = bits & ~(1 << stateNo);
		}
	}

	/// <summary>Writes one timer column of a bird now.</summary>
	private void WriteCatState(Tbl_User_Item cat, int stateNo)
	{
		ClearDirty(cat, stateNo);
		if (oRMAccess == null) {
			return;
		}
		int value = stateNo == 5 ? cat.state05 : stateNo == 6 ? cat.state06 : cat.state08;
		oRMAccess.UpdateDataState(ORMAccess.CategoryType.Cat, cat.item_id, cat.state03, stateNo, value);
	}

	private void FlushCats()
	{
		List<Tbl_User_Item> cats = new List<Tbl_User_Item>(dirtyCats.Keys);
		for (int i = 0; i < cats.Count; i++) {
			int bits = dirtyCats[cats[i]];
			if ((bits & (1 << 5)) != 0) { WriteCatState(cats[i], 5); }
			if ((bits & (1 << 6)) != 0) { WriteCatState(cats[i], 6); }
			if ((bits & (1 << 8)) != 0) { WriteCatState(cats[i], 8); }
		}
		dirtyCats.Clear();
	}
	#endregion

	#region マスタ・レベル
	/// <summary>currentLevel/nextLevel from mst_level for data.level; levelMax when there is no next.</summary>
	public void LoadLevel()
	{
		if (oRMAccessMst != null && oRMAccessMst.dbManager != null) {
			currentLevel = oRMAccessMst.GetMstLevel(data.level);
			nextLevel = oRMAccessMst.GetMstLevel(data.level + 1);
		}
		else {
			currentLevel = null;
			nextLevel = null;
		}
		levelMax = nextLevel == null;
	}

	public Mst_Cat SearchCat(int catNo)
	{
		for (int i = 0; i < mst_catList.Count; i++) {
			if (mst_catList[i] != null && mst_catList[i].id == catNo) {
				return mst_catList[i];
			}
		}
		return null;
	}

	/// <summary>The skill text of skillList[index] in the device's language; empty when out of range.</summary>
	public string GetSkillDescription(int index)
	{
		if (skillList == null || index < 0 || index >= skillList.Count || skillList[index] == null) {
			return string.Empty;
		}
		return LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ? skillList[index].description : skillList[index].description_en;
	}

	/// <summary>Whole stamina points: trainingStaminaTimer / StaminaTime.</summary>
	public int TrainingStamina
	{
		get { return data != null ? (int)(data.trainingStaminaTimer / StaminaTime) : 0; }
	}
	#endregion

	#region 猫
	/// <summary>Reads the owned birds again (after writing the timers kept in memory).</summary>
	public void LoadUserCat()
	{
		Save();
		dirtyCats.Clear();
		tbl_user_catList = LoadCatList();
	}

	/// <summary>couplingFinish and data.couplingTime from the birds in coupling.</summary>
	public void LoadCouplingCat()
	{
		couplingFinish = false;
		int rest = 0;
		for (int i = 0; i < tbl_user_catList.Count; i++) {
			Tbl_User_Item cat = tbl_user_catList[i];
			if (cat == null) {
				continue;
			}
			if (cat.use_flag == (int)ORMAccess.UseFlagType.CouplingEnd) {
				couplingFinish = true;
			}
			else if (cat.use_flag == (int)ORMAccess.UseFlagType.Coupling) {
				rest = Math.Max(rest, cat.state05);
			}
		}
		data.couplingTime = rest;
	}

	/// <summary>
	/// Takes passTime seconds off every coupling; one that reaches 0 turns CouplingEnd and raises
	/// couplingFinish (passing CouplingTime finishes them all). save writes the times at once.
	/// </summary>
	public void InitCouplingCat(int passTime, bool save)
	{
		int rest = 0;
		for (int i = 0; i < tbl_user_catList.Count; i++) {
			Tbl_User_Item cat = tbl_user_catList[i];
			if (cat == null || cat.use_flag != (int)ORMAccess.UseFlagType.Coupling) {
				continue;
			}
			cat.state05 = Math.Max(0, cat.state05 - passTime);
			if (cat.state05 <= 0) {
				cat.use_flag = (int)ORMAccess.UseFlagType.CouplingEnd;
				ClearDirty(cat, 5);
				if (oRMAccess != null) {
					oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, cat.item_id, cat.state03, 0, ORMAccess.UseFlagType.CouplingEnd);
				}
				couplingFinish = true;
			}
			else if (save) {
				WriteCatState(cat, 5);
			}
			else {
				MarkDirty(cat, 5);
			}
			rest = Math.Max(rest, cat.state05);
		}
		data.couplingTime = rest;
	}

	/// <summary>Birds still baby-sized (state04 1..89).</summary>
	public int GetBabyCatNum()
	{
		int num = 0;
		for (int i = 0; i < tbl_user_catList.Count; i++) {
			if (tbl_user_catList[i] != null && tbl_user_catList[i].state04 != 0 && tbl_user_catList[i].state04 < BabyScaleMax) {
				num++;
			}
		}
		return num;
	}

	/// <summary>Remaining skill cool time (state06) of one bird, in seconds.</summary>
	public float GetSkillCoolTime(int itemId, int identityNo)
	{
		Tbl_User_Item cat = FindCat(itemId, identityNo);
		if (cat == null || cat.state06 <= 0) {
			return 0f;
		}
		return Mathf.Max(0f, cat.state06 - catElapsed);
	}

	/// <summary>Writes use_flag of an item and keeps the bird list and dress lists in step.</summary>
	public void UpdateItemUseFlag(ORMAccess.CategoryType categoryType, int itemNo, int identityNo, ORMAccess.UseFlagType useFlagType)
	{
		if (oRMAccess != null) {
			oRMAccess.UpdateDataItem(categoryType, itemNo, identityNo, useFlagType);
		}
		if (categoryType == ORMAccess.CategoryType.Cat) {
			Tbl_User_Item cat = FindCat(itemNo, identityNo);
			if (cat != null) {
				if (useFlagType == ORMAccess.UseFlagType.Sell) {
					FlushCats();
					tbl_user_catList.Remove(cat);
				}
				else {
					cat.use_flag = (int)useFlagType;
				}
			}
		}
		else if (categoryType >= ORMAccess.CategoryType.Head && categoryType <= ORMAccess.CategoryType.Face) {
			LoadDressList();
		}
	}

	/// <summary>A bird put in the cage: its feeling timer starts, or goes on where it stopped.</summary>
	public void CageInFeelingTimeCat(int catNo, int identityNo)
	{
		Tbl_User_Item cat = FindCat(catNo, identityNo);
		if (cat == null) {
			return;
		}
		if (cat.state08 == 0) {
			cat.state08 = FeelingTime;
		}
		WriteCatState(cat, 8);
	}

	/// <summary>A bird taken out of the cage: its feeling timer stops and is kept as it is.</summary>
	public void CageOutFeelingTimeCat(int catNo, int identityNo)
	{
		Tbl_User_Item cat = FindCat(catNo, identityNo);
		if (cat != null) {
			WriteCatState(cat, 8);
		}
	}

	/// <summary>The need a caged bird shows now; None while its timer runs.</summary>
	public FeelingType GetFeelingType(int catNo, int identityNo)
	{
		Tbl_User_Item cat = FindCat(catNo, identityNo);
		if (cat == null || cat.use_flag != (int)ORMAccess.UseFlagType.Cage1 || cat.state08 >= 0) {
			return FeelingType.None;
		}
		return (FeelingType)Math.Min(-cat.state08, (int)FeelingType.Disease);
	}

	/// <summary>The need was met (or medicine given): no need, and the timer starts again.</summary>
	public void ResetFeelingTime(int catNo, int identityNo)
	{
		Tbl_User_Item cat = FindCat(catNo, identityNo);
		if (cat == null) {
			return;
		}
		cat.state08 = FeelingTime;
		WriteCatState(cat, 8);
	}

	/// <summary>
	/// Asks the server for a waiting bird: true when the request went out. On success the bird
	/// becomes owned (Get) and callback gets catNo; on failure callback gets -1.
	/// </summary>
	public bool SendGetCatData(int catNo, int identityNo, int scale, ORMAccess.CategoryType categoryType, Action<int> callback)
	{
		ObveZa.MonoBehaviour.WWW.Json.JsonOperation jsonOperation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
			ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction,
			(jo) => {
				UpdateItemUseFlag(categoryType, catNo, identityNo, ORMAccess.UseFlagType.Get);
				if (callback != null) {
					callback(catNo);
				}
			},
			(jo) => {
				if (callback != null) {
					callback(-1);
				}
			},
			null,
			"device_id", Global.deviceId ?? string.Empty,
			"action_category", "102",
			"action_state01", catNo.ToString(),
			"action_state02", identityNo.ToString(),
			"action_state03", scale.ToString(),
			"app_ver", "1");
		if (jsonOperation == null) {
			return false;
		}
		jsonOperation.Start();
		return true;
	}
	#endregion

	#region 着せ替え
	/// <summary>Worn dress items (Head, Clothes, Face at Cage1); refreshes the dress lists.</summary>
	public int GetDressUseNum()
	{
		return LoadDressList();
	}

	private int LoadDressList()
	{
		int worn = 0;
		headDressList = BuildDressList(ORMAccess.CategoryType.Head, ref worn);
		clothesDressList = BuildDressList(ORMAccess.CategoryType.Clothes, ref worn);
		faceDressList = BuildDressList(ORMAccess.CategoryType.Face, ref worn);
		return worn;
	}

	private List<int> BuildDressList(ORMAccess.CategoryType categoryType, ref int worn)
	{
		List<int> list = new List<int>();
		if (oRMAccess == null) {
			return list;
		}
		List<Tbl_User_Item> items = oRMAccess.GetDataItemList(categoryType);
		for (int i = 0; i < items.Count; i++) {
			int index = items[i].item_id - 1;
			if (index < 0) {
				continue;
			}
			while (list.Count <= index) {
				list.Add(0);
			}
			bool use = items[i].use_flag == (int)ORMAccess.UseFlagType.Cage1;
			int num = Math.Abs(list[index]) + 1;
			list[index] = (use || list[index] < 0) ? -num : num;
			if (use) {
				worn++;
			}
		}
		return list;
	}
	#endregion

	#region 進行制限
	private static int PlayLockAddNum(int lockStage)
	{
		// ステージ35の解除だけ25ステージ分
		return lockStage == 35 ? 25 : 15;
	}

	/// <summary>First stage of the block whose stars open the lock: the stages the last unlock opened.</summary>
	public int CheckPlayLockStageMinNum()
	{
		int start = 1;
		int stage = PlayLockFirstStage;
		while (stage < data.playLockStage) {
			start = stage;
			stage += PlayLockAddNum(stage);
		}
		return start;
	}

	/// <summary>Number of stages in that block (up to the locked stage).</summary>
	public int CheckPlayLockStageMaxNum()
	{
		return data.playLockStage - CheckPlayLockStageMinNum();
	}

	/// <summary>Stars earned on the block's stages.</summary>
	public int CalcPlayLockStageStarNum()
	{
		int num = 0;
		for (int stage = CheckPlayLockStageMinNum(); stage < data.playLockStage; stage++) {
			if (stage - 1 < data.stageStars.Count) {
				num += data.stageStars[stage - 1];
			}
		}
		return num;
	}

	public int CalcNeedPlayLockStageStarNum()
	{
		return CheckPlayLockStageMaxNum() * PlayLockNeedStarPerStage;
	}

	/// <summary>Seconds of the countdown that opens a lock by time.</summary>
	public float GetPlayLockTime()
	{
		return PlayLockTime;
	}

	/// <summary>Opens the lock: moves playLockStage on, resets the timer, raises playUnlockFlag, saves.</summary>
	public void AddPlayLockStage(PlayUnlockType type)
	{
		data.playLockStage += PlayLockAddNum(data.playLockStage);
		if (type == PlayUnlockType.Stroke) {
			data.unlockStroke++;
		}
		data.playLockTimer = -1f;
		playUnlockFlag = true;
		Save();
	}
	#endregion

	#region セール・コレクション・スタンプ
	public SaleRestTime GetSaleRestTime(int id)
	{
		for (int i = 0; i < saleRestTimeList.Count; i++) {
			if (saleRestTimeList[i].id == id) {
				return saleRestTimeList[i];
			}
		}
		return null;
	}

	/// <summary>Starts a sale's own countdown of saleTime seconds unless it has one.</summary>
	public void CheckAndAddSaleRestTime(int id, int saleTime)
	{
		if (GetSaleRestTime(id) != null) {
			return;
		}
		saleRestTimeList.Add(new SaleRestTime(id, saleTime));
		Save();
	}

	public void RemoveSaleRestTime(int id)
	{
		saleRestTimeList.RemoveAll(s => s.id == id);
		Save();
	}

	/// <summary>collectionNumList into data.collectionNum ("n_n_..._"), then Save.</summary>
	public void SaveCollectionNumList()
	{
		data.collectionNum = JoinIntList(collectionNumList);
		Save();
	}

	public void SaveStampGetList()
	{
		Save();
	}
	#endregion
}
