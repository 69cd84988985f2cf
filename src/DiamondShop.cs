// Own code: DiamondShop, the diamond shop window and the server-fed shop settings (user/loadProductInfo, user/loadSaleProductInfo) that the rest of the game reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using LitJson;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// The diamond shop: a row per diamond pack on sale (bought through the store by the row's
/// BillingControllerCustom) and, while a sale runs, the sale packs of the current group. Its
/// statics are the shop's settings: the values below until LoadProductInfo brings the server's
/// (diamond packs, sale packs, login bonus, offer walls, and each setting by its field's name).
/// </summary>
public class DiamondShop : MonoBehaviour
{
	public static DiamondShop instance;

	#region 型
	/// <summary>Where an offer wall button sits; the index into TapjoyAndCARewardList.</summary>
	public enum TapjoyPlace
	{
		NoLife,
		Shop,
		StageSelect,
		FurnitureShop,
		NormalShop,
		CoinShop,
	}

	/// <summary>A pack of the diamond shop (or of the coin exchange, CoinShop).</summary>
	public class DiamondInfo
	{
		public string productId;		// ストアの商品ID (Cross.Android.BillingProductId)
		public int num;					// もらえる数
		public string valueEN;			// 日本以外で表示する価格
		public int valueJP;				// 価格（円、コイン交換はダイヤ）
		public string descriptionJP;
		public string descriptionEN;
		public string itemSpriteName;
		public int index;
		public string productIdiOS;
		public bool saleFlag;
		public int saleNum;

		public DiamondInfo(string productId, int valueJP, string valueEN, int num, string descriptionJP, string descriptionEN,
			string itemSpriteName, int index, string productIdiOS, bool saleFlag, int saleNum)
		{
			this.productId = productId;
			this.num = num;
			this.valueEN = valueEN;
			this.valueJP = valueJP;
			this.descriptionJP = descriptionJP;
			this.descriptionEN = descriptionEN;
			this.itemSpriteName = itemSpriteName;
			this.index = index;
			this.productIdiOS = productIdiOS;
			this.saleFlag = saleFlag;
			this.saleNum = saleNum;
		}
	}

	/// <summary>A sale pack: what it gives, its store product and its sprite set.</summary>
	public class SaleInfo
	{
		public int id;
		public int groupId;				// SaveData.data.saleid + 1 while it is on sale
		public string productId;
		public int diamond;
		public int coin;
		public int cross;
		public int rainbow;
		public int hammer;
		public int bomb;
		public int colorhammer;
		public int continueticket;
		public int priceJp;
		public string spriteName;
	}

	/// <summary>One day of the login bonus: diamonds or coins.</summary>
	public class LoginBonusItem
	{
		public bool diamond;
		public int itemNum;
		public string des;
		public string desEn;

		public LoginBonusItem()
		{
		}

		public LoginBonusItem(bool diamond, int itemNum, string des, string desEn)
		{
			this.diamond = diamond;
			this.itemNum = itemNum;
			this.des = des;
			this.desEn = desEn;
		}
	}

	/// <summary>An offer wall place: shown or not, and the chance (%) of the CA Reward wall.</summary>
	public class TapjoyAndCAReward
	{
		public int caRewardPercentage;
		public bool show;
	}

	public class ExpAndCoin
	{
		public int exp;
		public int coin;

		public ExpAndCoin(int exp, int coin)
		{
			this.exp = exp;
			this.coin = coin;
		}
	}

	// user/loadProductInfo の返答
	class ProductInfo
	{
		public List<DiamondList> diamond_list;
		public List<SaleInfo> sale_list;
		public int sale_group;			// the sale the server runs: its group, and its time in hours
		public int sale_time;
		public List<LoginBonusItem> login_bonus_list;
		public List<TapjoyAndCAReward> tapjoy_ca_reward_list;
	}

	class DiamondList
	{
		public string product_id;
		public int num;
		public int price_jp;
		public string price_en;
		public string des_jp;
		public string des_en;
		public string sprite;
		public int sale_flag;
	}

	// user/loadSaleProductInfo の返答
	class SaleProductInfo
	{
		public int sale_flag;
		public int coin_sale_flag;
		public int heart_sale;
	}
	#endregion

	#region 設定（サーバーの settings が同じ名前のフィールドに入る）
	public static bool BannerDisp = true;
	public static int AdDispStage = 5;
	public static int ItemPackNum = 3;
	public static int ItemPackPriceJp = 360;
	public static bool ItemPackFlag = true;
	public static string ItemPackDesJp = "ハンマー・ボム・クロス・レインボー各3個とダイヤ25個";
	public static string ItemPackDesEn = "3 each of hammer, bomb, cross and rainbow, and 25 diamonds";
	public static int ABTest_Starter_Flag = 0;
	public static int ABTest_Starter_A = 0;
	public static int ABTest_Starter_B = 1;
	public static int FirstSaleStage = 10;
	public static float FirstSaleTimer = 86400f;
	public static bool SaleFlag = false;
	public static bool CoinSaleFlag = false;
	public static bool HeartSale = false;
	public static bool EventButtonActive = true;
	public static bool WeeklyEventButtonActive = true;
	public static bool BattleEventButtonActive = true;
	public static bool RaceButtonActive = true;
	public static bool VisitButtonActive = true;
	public static bool InviteButtonFlag = true;
	public static bool DifficultStageButtonActive = true;
	public static bool DifficultStageFree = false;
	public static bool FacebookFlag = false;
	public static bool StageUnlockDiamond = true;
	public static int StageUnlockDiamondNum = 10;
	public static bool StageUnlockSale = false;
	public static int CageSizePrice = 100;
	public static int StaminaPlusSec = 600;
	public static bool RecoveryStaminaFlag = true;
	public static int RecoveryStaminaPrice = 5;
	public static int RecoveryStaminaVideoValue = 1;
	public static bool StrokeCoinFlag = true;
	public static int MedicinePrice = 5;
	public static bool MedicinePriceTypeDiamond = true;
	public static int DressUpUnlockLevel = 5;
	public static int ReviewOpenID = 0;
	public static int ReviewEndID = 0;
	public static int ReviewOpenFirsttimes = 5;
	public static int ReviewOpenEverytimes = 5;
	public static float RouletTimer1 = 3600f;
	public static float RouletTimer2 = 7200f;
	public static float RouletTimer3 = 10800f;
	public static string ResultSocialURL = string.Empty;
	public static string ResultSocialURLiOS = string.Empty;
	public static ExpAndCoin FeelingExpAndCoin = new ExpAndCoin(5, 30);

	public static List<DiamondInfo> diamondInfoList = new List<DiamondInfo>();
	public static List<SaleInfo> saleList = new List<SaleInfo>();
	public static List<LoginBonusItem> LoginBonusItemList = DefaultLoginBonusList();
	/// <summary>One entry per TapjoyPlace; the server's list replaces them from the first.</summary>
	public static List<TapjoyAndCAReward> TapjoyAndCARewardList = DefaultTapjoyList();
	#endregion

	private const string UnityAdsDailyKey = "UnityAdsDailyKey_";
	/// <summary>The rewarded-video places: the roulette, the collection gacha, the stamina refill.</summary>
	private const int UnityAdsPlaceNum = 3;

	private static bool productInfoLoaded;
	private static List<LoginBonusItem> serverLoginBonusList;

	public MessageWindow window;				// ダイヤショップ
	public MessageWindow connectFailedWindow;	// 通信失敗
	public DiamondShopItem diamondItemBase;		// ダイヤパックの行（テンプレート）
	public DiamondShopItem salePackBase;		// セールパックの行（テンプレート）
	public const float DistanceY = -130f;

	private List<DiamondShopItem> diamondItemList = new List<DiamondShopItem>();
	private List<DiamondShopItem> salePackList = new List<DiamondShopItem>();
	private bool connecting;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (!window.openFlag || SaveData.instance.data.saleTimer <= 0f) {
			return;
		}
		float timer = SaveData.instance.data.saleTimer;
		string timeLabel = ((int)(timer / 60 / 60) % 60).ToString("00") + ":" + ((int)(timer / 60) % 60).ToString("00") + ":" + ((int)timer % 60).ToString("00");
		for (int i = 0; i < salePackList.Count; i++) {
			salePackList[i].packageTimeLabel.text = salePackList[i].packageButtoncollider.enabled ? timeLabel : "00:00:00";
		}
	}

	#region ウィンドウ
	/// <summary>Opens the shop once the shop's products are loaded; loads them first (touches blocked) when not.</summary>
	public void OpenOrConnect()
	{
		if (productInfoLoaded) {
			Open();
			return;
		}
		connecting = true;
		MainManager.instance.DisplayFillter = true;
		LoadProductInfo();
	}

	public void Close()
	{
		window.Close();
	}

	private void ConnectFinish(bool success)
	{
		connecting = false;
		MainManager.instance.DisplayFillter = false;
		if (success) {
			Open();
		}
		else if (connectFailedWindow != null) {
			connectFailedWindow.text = LocalizationCustom.Get("304", LocalizationCustom.LocalizeType.Normal);
			connectFailedWindow.Open();
		}
	}

	private void Open()
	{
		CreateItemList();
		window.Open();
	}

	/// <summary>Rebuilds the rows: each diamond pack the store sells, then the current sale's packs.</summary>
	private void CreateItemList()
	{
		for (int i = 0; i < diamondItemList.Count; i++) {
			Destroy(diamondItemList[i].gameObject);
		}
		for (int i = 0; i < salePackList.Count; i++) {
			Destroy(salePackList[i].gameObject);
		}
		diamondItemList.Clear();
		salePackList.Clear();
		bool japan = Global.country == "JP";

		if (diamondItemBase != null) {
			diamondItemBase.gameObject.SetActive(true);
			for (int i = 0; i < diamondInfoList.Count; i++) {
				DiamondInfo info = diamondInfoList[i];
				Cross.Android.BillingProductId productId;
				if (!Enum.TryParse(info.productId, out productId)) {
					Debug.Log("DiamondShop: no store product " + info.productId);
					continue;
				}
				DiamondShopItem item = CloneRow(diamondItemBase, diamondItemList.Count);
				item.index = info.index;
				item.diamondInfo = info;
				item.itemSprite.spriteName = info.itemSpriteName;
				item.saleSprite.gameObject.SetActive(info.saleFlag);
				item.addNumLabel.text = "x" + info.num;
				item.velueLabel.text = japan ? "¥" + info.valueJP.ToString("#,0") : info.valueEN;
				string description = japan ? info.descriptionJP : info.descriptionEN;
				item.description.SetActive(!string.IsNullOrEmpty(description));
				item.descriptionLabel.text = description ?? string.Empty;
				item.billingControllerCustom.BillingProductId = productId;
				diamondItemList.Add(item);
			}
			diamondItemBase.gameObject.SetActive(false);
		}

		if (salePackBase != null) {
			salePackBase.gameObject.SetActive(true);
			for (int i = 0; SaveData.instance.data.saleTimer > 0f && i < saleList.Count; i++) {
				SaleInfo sale = saleList[i];
				if (sale.groupId != SaveData.instance.data.saleid + 1 || !GetBuySaleData(sale.id)) {
					continue;
				}
				DiamondShopItem item = CloneRow(salePackBase, salePackList.Count);
				item.packageItem1Label.text = sale.coin.ToString("#,0");
				item.packageItem2Label.text = sale.diamond.ToString("#,0");
				item.packageOffSprite.spriteName = "package_off_" + sale.spriteName;
				item.packagePriceSprite.spriteName = (japan ? "package_price_jp_" : "package_price_") + sale.spriteName;
				item.packageTimeBackGroundSprite.spriteName = "package_timerback_" + sale.spriteName;
				item.packageBackGroundSprite.spriteName = "package_frame_" + sale.spriteName;
				item.billingControllerCustom.BillingProductId = (Cross.Android.BillingProductId)Enum.Parse(typeof(Cross.Android.BillingProductId), sale.productId);
				item.packageId = sale.id;
				salePackList.Add(item);
			}
			salePackBase.gameObject.SetActive(false);
			UpdatePackage();
		}
	}

	private static DiamondShopItem CloneRow(DiamondShopItem template, int row)
	{
		DiamondShopItem item = Instantiate(template);
		item.transform.parent = template.transform.parent;
		item.transform.localScale = template.transform.localScale;
		item.transform.localEulerAngles = template.transform.localEulerAngles;
		Vector3 position = template.transform.localPosition;
		position.y += DistanceY * row;
		item.transform.localPosition = position;
		return item;
	}

	/// <summary>Marks the sale packs bought (PlayerPrefs PackageBuyKey_id) sold out.</summary>
	public void UpdatePackage()
	{
		for (int i = 0; i < salePackList.Count; i++) {
			if (PlayerPrefs.GetInt(PackageWindow.PackageBuyKey + salePackList[i].packageId, 0) != 0) {
				salePackList[i].packagePriceSprite.spriteName = "sold_out_stamp";
				salePackList[i].packageButtonSprite.color = Color.gray;
				salePackList[i].packageButtoncollider.enabled = false;
			}
		}
	}
	#endregion

	#region 商品情報
	public static DiamondInfo GetDiamondInfo(string productId)
	{
		for (int i = 0; i < diamondInfoList.Count; i++) {
			if (diamondInfoList[i].productId == productId) {
				return diamondInfoList[i];
			}
		}
		return null;
	}

	/// <summary>True when sale pack id is in the sale list with a product the store sells.</summary>
	public static bool GetBuySaleData(int id)
	{
		Cross.Android.BillingProductId productId;
		for (int i = 0; i < saleList.Count; i++) {
			if (saleList[i].id == id) {
				return Enum.TryParse(saleList[i].productId, out productId);
			}
		}
		return false;
	}

	/// <summary>The login bonus days: the server's when it sent them, else the built-in week.</summary>
	public static void SetLoginBonusList()
	{
		LoginBonusItemList = serverLoginBonusList != null ? new List<LoginBonusItem>(serverLoginBonusList) : DefaultLoginBonusList();
	}

	/// <summary>A new login day: the rewarded videos watched today count from 0 again (PlayerPrefs).</summary>
	public static void InitUnityAdsDailyAll()
	{
		for (int i = 0; i < UnityAdsPlaceNum; i++) {
			PlayerPrefs.SetInt(UnityAdsDailyKey + i, 0);
		}
	}

	/// <summary>
	/// Asks the server for the shop's products and settings, then for the sale flags. A shop
	/// waiting in OpenOrConnect opens when they come, or shows the failure.
	/// </summary>
	public static void LoadProductInfo()
	{
		JsonOperation jo = JsonManager.Create(URL.LoadProductInfo, LoadProductInfoSuccess, LoadProductInfoFailure, null,
			"device_id", Global.deviceId,
			"app_ver", "1");
		if (jo == null) {
			LoadProductInfoFailure(null);
			return;
		}
		jo.Start();
	}

	private static void LoadProductInfoSuccess(JsonOperation jo)
	{
		ProductInfo info = jo.GetJson<ProductInfo>();
		if (info == null) {
			LoadProductInfoFailure(jo);
			return;
		}
		if (info.diamond_list != null) {
			diamondInfoList = new List<DiamondInfo>();
			for (int i = 0; i < info.diamond_list.Count; i++) {
				DiamondList d = info.diamond_list[i];
				diamondInfoList.Add(new DiamondInfo(d.product_id, d.price_jp, d.price_en ?? string.Empty, d.num, d.des_jp, d.des_en,
					d.sprite, i, string.Empty, d.sale_flag != 0, 0));
			}
		}
		if (info.sale_list != null) {
			saleList = info.sale_list;
		}
		// As the login bonus starts its package: only when no sale runs, so a live one is never replaced.
		if (info.sale_time > 0 && SaveData.instance.data.saleTimer <= 0f) {
			SaveData.instance.data.saleid = info.sale_group - 1;
			SaveData.instance.data.saleTimer = 3600 * info.sale_time;
		}
		if (info.login_bonus_list != null && info.login_bonus_list.Count > 0) {
			serverLoginBonusList = info.login_bonus_list;
		}
		if (info.tapjoy_ca_reward_list != null) {
			for (int i = 0; i < info.tapjoy_ca_reward_list.Count; i++) {
				if (i < TapjoyAndCARewardList.Count) {
					TapjoyAndCARewardList[i] = info.tapjoy_ca_reward_list[i];
				}
				else {
					TapjoyAndCARewardList.Add(info.tapjoy_ca_reward_list[i]);
				}
			}
		}
		JsonData root = JsonMapper.ToObject(jo.www.text);
		if (root.ContainsKey("settings")) {
			SetSettings(root["settings"]);
		}
		productInfoLoaded = true;

		JsonOperation sale = JsonManager.Create(URL.loadSaleProductInfo, LoadSaleProductInfoSuccess, null, (Action<JsonOperation>)null,
			"device_id", Global.deviceId,
			"app_ver", "1");
		if (sale != null) {
			sale.Start();
		}
		if (instance != null && instance.connecting) {
			instance.ConnectFinish(true);
		}
	}

	private static void LoadProductInfoFailure(JsonOperation jo)
	{
		Debug.Log("DiamondShop: product info not loaded");
		if (instance != null && instance.connecting) {
			instance.ConnectFinish(false);
		}
	}

	private static void LoadSaleProductInfoSuccess(JsonOperation jo)
	{
		SaleProductInfo info = jo.GetJson<SaleProductInfo>();
		if (info == null) {
			return;
		}
		SaleFlag = info.sale_flag != 0;
		CoinSaleFlag = info.coin_sale_flag != 0;
		HeartSale = info.heart_sale != 0;
	}

	/// <summary>Each server setting into the static field of its name (bool, int, float or string).</summary>
	private static void SetSettings(JsonData settings)
	{
		foreach (string key in settings.Keys) {
			FieldInfo field = typeof(DiamondShop).GetField(key, BindingFlags.Public | BindingFlags.Static);
			JsonData value = settings[key];
			if (field == null || value == null) {
				Debug.Log("DiamondShop: no setting " + key);
				continue;
			}
			if (field.FieldType == typeof(string)) {
				field.SetValue(null, value.IsString ? (string)value : value.ToString());
				continue;
			}
			double number = value.IsBoolean ? ((bool)value ? 1 : 0)
				: value.IsInt ? (int)value
				: value.IsLong ? (long)value
				: value.IsDouble ? (double)value
				: double.Parse(value.ToString(), CultureInfo.InvariantCulture);
			if (field.FieldType == typeof(bool)) {
				field.SetValue(null, number != 0);
			}
			else if (field.FieldType == typeof(int)) {
				field.SetValue(null, (int)number);
			}
			else if (field.FieldType == typeof(float)) {
				field.SetValue(null, (float)number);
			}
		}
	}
	#endregion

	#region 初期値
	private static List<LoginBonusItem> DefaultLoginBonusList()
	{
		return new List<LoginBonusItem>() {
			new LoginBonusItem(false, 100, "コイン100枚", "100 coins"),
			new LoginBonusItem(false, 200, "コイン200枚", "200 coins"),
			new LoginBonusItem(true, 1, "ダイヤ1個", "1 diamond"),
			new LoginBonusItem(false, 300, "コイン300枚", "300 coins"),
			new LoginBonusItem(false, 400, "コイン400枚", "400 coins"),
			new LoginBonusItem(true, 2, "ダイヤ2個", "2 diamonds"),
			new LoginBonusItem(true, 5, "ダイヤ5個", "5 diamonds"),
		};
	}

	private static List<TapjoyAndCAReward> DefaultTapjoyList()
	{
		List<TapjoyAndCAReward> list = new List<TapjoyAndCAReward>();
		for (int i = 0; i <= (int)TapjoyPlace.CoinShop; i++) {
			list.Add(new TapjoyAndCAReward());
		}
		return list;
	}
	#endregion
}
