using System.Linq;
using System.Reflection;
using Cross.Android.Ad;
using Firebase.Analytics;
using TapjoyUnity;
using UnityEngine;
using Xunit;

/// <summary>Ads (banner layout, title ad, the Tapjoy and CA Reward offer walls); analytics.</summary>
public class AdTests : TestHost
{

	/// <summary>
	/// Static fields outlive a test, so each field a test sets or reads is reset here; without this
	/// one test's callbacks, counters or placements would carry into the next test.
	/// </summary>
	public AdTests()
	{
		// The SDKs' state of a new process.
		Tapjoy.Balance = 0;
		Tapjoy.OnConnectSuccess = Tapjoy.OnConnectFailure = null;
		Tapjoy.OnGetCurrencyBalanceResponse = Tapjoy.OnSpendCurrencyResponse = null;
		Tapjoy.OnGetCurrencyBalanceResponseFailure = Tapjoy.OnSpendCurrencyResponseFailure = null;
		TJPlacement.OnRequestSuccess = TJPlacement.OnContentShow = TJPlacement.OnContentDismiss = null;
		TJPlacement.OnRequestFailure = null;
		TJPlacement.Created.Clear();
		CARWall.Executions = 0;
		CARWall.Settings.Clear();
		AdController.Requests.Clear();
		AdManager.IsLoaded = false;
		AdManager.Enabled.Clear();
		CF.Referrer.SentDeviceIds.Clear();
		// TapjoyPlacement keeps its flags and its placement in private statics, so they are reset
		// by name through TestHost.ResetStatic.
		ResetStatic(typeof(TapjoyPlacement), "Exchange", false);
		ResetStatic(typeof(TapjoyPlacement), "Request", false);
		ResetStatic(typeof(TapjoyPlacement), "Show", false);
		ResetStatic(typeof(TapjoyPlacement), "Placement", null);
		DiamondShop.BannerDisp = true;
		DiamondShop.AdDispStage = 5;
		VisitManager.VisitMode = false;
	}

	/// <summary>
	/// Hides TestHost.Boot. User id 42 is what the CA Reward key and the analytics user id are
	/// later checked against.
	/// </summary>
	static new SaveData.PlayerData Boot()
	{
		TestHost.Boot();
		SaveData.instance.data.user_id = 42;
		return SaveData.instance.data;
	}

	/// <summary>
	/// Writes an instance field, public or not, by reflection, for the serialized fields the
	/// components keep private.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>
	/// The place is set while the object is still inactive, so the button already has it when
	/// activation runs its startup.
	/// </summary>
	static TapjoyShowOfferButton OfferButton(DiamondShop.TapjoyPlace place)
	{
		var go = Inactive("OfferButton");
		var button = go.AddComponent<TapjoyShowOfferButton>();
		Set(button, "tapjoyPlace", place);
		go.SetActive(true);
		return button;
	}

	[Fact]
	public void OfferWallEarningsBecomeDiamonds()
	{
		// A fixed seed makes each Random draw in the test repeat from run to run.
		Random.InitState(3);
		var data = Boot();
		data.diamondPoint = 50;
		data.tapJoyPoints = 5;
		MainManager.instance.tapJoyMessageWindow = Window("TapjoyMessage");
		new GameObject("Tapjoy").AddComponent<TapjoyPlacement>();
		DiamondShop.TapjoyAndCARewardList[(int)DiamondShop.TapjoyPlace.Shop].caRewardPercentage = 0;
		var button = OfferButton(DiamondShop.TapjoyPlace.Shop);
		// One frame lets TapjoyPlacement and the button run their startup before the SDK reports a
		// connection.
		EngineHost.RunFrames(1);

		// Invoking the delegate the component subscribed stands in for the SDK's connect callback,
		// which creates the one placement.
		Tapjoy.OnConnectSuccess();
		var placement = Assert.Single(TJPlacement.Created);
		Assert.Equal("Insufficient Currency", placement.name);

		// No content yet: the tap asks for it, and the wall opens when it comes.
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, placement.requestCount);
		Assert.Equal(0, placement.showCount);
		// The tap only requested content. Marking it ready and sending the request-success
		// callback is what opens the wall.
		placement.contentReady = true;
		TJPlacement.OnRequestSuccess(placement);
		Assert.Equal(1, placement.showCount);
		TJPlacement.OnContentShow(placement);

		// The player earned 30 points on the wall and closes it: all are spent and become diamonds.
		Tapjoy.Balance = 30;
		TJPlacement.OnContentDismiss(placement);
		Assert.Equal(0, Tapjoy.Balance);
		// 50 diamonds plus the 30 points earned gives 80, and the running point total goes from 5
		// to 35.
		Assert.Equal(80, data.diamondPoint);
		Assert.Equal(35, data.tapJoyPoints);
		Assert.True(MainManager.instance.tapJoyMessageWindow.openFlag);
		Assert.Equal("ダイヤを30個もらったよ！", MainManager.instance.tapJoyMessageWindow.text);
		// The log goes out over WWW on a background task, so frames run until it arrives, for at
		// most 600 frames.
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "history/insertUserAction"), 600));
		var form = server.Requests.Single(r => r.Route == "history/insertUserAction").Form;
		Assert.Equal("101", form["action_category"]);
		// Worked values: 30 earned, diamonds 50 before and 80 after, points 5 before and 35 after.
		Assert.Equal(new[] { "30", "50", "80", "5", "35" },
			new[] { form["action_state01"], form["action_state02"], form["action_state03"], form["user_state01"], form["user_state02"] });

		// Closing the wall with nothing earned changes nothing.
		TJPlacement.OnContentDismiss(placement);
		Assert.Equal(80, data.diamondPoint);
	}

	[Fact]
	public void OfferWallChoiceFollowsCountryShareAndUser()
	{
		// The share check draws from Random, so the seed is fixed here too.
		Random.InitState(5);
		var data = Boot();
		new GameObject("Tapjoy").AddComponent<TapjoyPlacement>();
		EngineHost.RunFrames(1);
		Tapjoy.OnConnectSuccess();
		var placement = TJPlacement.Created[0];
		placement.contentReady = true;
		DiamondShop.TapjoyAndCARewardList[(int)DiamondShop.TapjoyPlace.NoLife].caRewardPercentage = 100;
		var button = OfferButton(DiamondShop.TapjoyPlace.NoLife);

		// A Japanese device at a 100% share gets the CA Reward wall, keyed by the user id.
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, CARWall.Executions);
		Assert.Equal("42", CARWall.Settings["userKey"]);
		Assert.Equal(0, placement.showCount);

		// Without a user id there is no key: no wall at all.
		data.user_id = 0;
		button.gameObject.SendMessage("OnClick");
		// The counter stays at 1: the tap with user id 0 reached no wall of either kind.
		Assert.Equal(1, CARWall.Executions);
		Assert.Equal(0, placement.showCount);

		// At a 0% share, the Tapjoy wall.
		DiamondShop.TapjoyAndCARewardList[(int)DiamondShop.TapjoyPlace.NoLife].caRewardPercentage = 0;
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, placement.showCount);

		// Outside Japan always the Tapjoy wall.
		data.user_id = 42;
		DiamondShop.TapjoyAndCARewardList[(int)DiamondShop.TapjoyPlace.NoLife].caRewardPercentage = 100;
		// Switching the language makes the device count as outside Japan, even at a 100% share.
		EngineHost.SystemLanguage = SystemLanguage.English;
		button.gameObject.SendMessage("OnClick");
		Assert.Equal(1, CARWall.Executions);
		Assert.Equal(2, placement.showCount);
	}

	[Fact]
	public void BannerAndTitleAdFollowTheShopSettings()
	{
		var data = Boot();
		var banner = new GameObject("AdBanner");
		var check = Inactive("BannerCheck");
		Set(check.AddComponent<BannerAdCheck>(), "adBanner", banner);
		check.SetActive(true);

		// No banner: the layout moves up into its place, and the banner is switched off.
		DiamondShop.BannerDisp = false;
		var layout = Inactive("Layout");
		layout.transform.localPosition = new Vector3(0, -100, 0);
		var balance = layout.AddComponent<BannerAdBalance>();
		balance.newPosition = new Vector3(0, -60, 0);
		layout.SetActive(true);
		Assert.Equal(new Vector3(0, -60, 0), layout.transform.localPosition);
		// differencePos is the new position minus the old one: -60 - (-100) = 40 on y.
		Assert.Equal(new Vector3(0, 40, 0), balance.differencePos);
		Assert.True(balance.success);
		Assert.False(banner.activeSelf);

		// With the banner: the layout stays, the banner shows again.
		DiamondShop.BannerDisp = true;
		var other = Inactive("OtherLayout");
		other.transform.localPosition = new Vector3(0, -100, 0);
		var kept = other.AddComponent<BannerAdBalance>();
		kept.newPosition = new Vector3(0, -60, 0);
		other.SetActive(true);
		Assert.Equal(new Vector3(0, -100, 0), other.transform.localPosition);
		Assert.False(kept.success);
		Assert.True(banner.activeSelf);

		// The title ad plays once, when an ad is loaded and the player has cleared AdDispStage - 1 stages.
		var title = new GameObject("TitleAd").AddComponent<TitleAdOpner>();
		title.adController = title.gameObject.AddComponent<AdController>();
		data.stageStars.Clear();
		// With AdDispStage 5 the title ad needs four cleared stages. Three are not enough, so no
		// request follows. Adding a fourth produces exactly one request.
		for (int i = 0; i < 3; i++) data.stageStars.Add(3);
		AdManager.IsLoaded = true;
		EngineHost.RunFrames(3);
		Assert.Empty(AdController.Requests);
		data.stageStars.Add(3);
		EngineHost.RunFrames(3);
		Assert.Equal(new[] { "Play ScreenSwitchingInterstitical" }, AdController.Requests);

		// The ad's bird shows only while its ad is on, flapping every 0.75 s.
		Random.InitState(7);
		var off = AdCat();
		EngineHost.RunFrames(1);
		Assert.False(off.gameObject.activeSelf);
		AdManager.Enabled.Add(Cross.AdSetting.ScreenSwitchingInterstitical);
		var on = AdCat();
		EngineHost.RunFrames(2);
		Assert.True(on.gameObject.activeSelf);
		string first = on.cat.spriteName;
		Assert.Matches("^ad_cat[1-5]_4$", first);
		EngineHost.RunFrames(45);
		Assert.Equal(first.Replace("_4", "_5"), on.cat.spriteName);
	}

	/// <summary>
	/// The sprite and the ad controller sit on the bird's own object, which is active at once, so
	/// its first frame runs on the next RunFrames.
	/// </summary>
	static ChangeCat AdCat()
	{
		var go = new GameObject("AdCat");
		var cat = go.AddComponent<ChangeCat>();
		cat.cat = go.AddComponent<UISprite>();
		cat.ad = go.AddComponent<AdController>();
		return cat;
	}

	[Fact]
	public void AnalyticsGetTheUserAndTheReferrer()
	{
		var data = Boot();
		// After one frame the AppsFlyer component has set the customer id and counted a launch,
		// and the referrer has been sent for this device.
		new GameObject("AppsFlyer").AddComponent<AppsFlyerCustom>();
		new GameObject("Referrer").AddComponent<ReferrerPush>();
		int launches = AppsFlyer.LaunchCount;
		EngineHost.RunFrames(1);
		Assert.Equal("42", AppsFlyer.CustomerUserId);
		Assert.Equal(launches + 1, AppsFlyer.LaunchCount);
		Assert.Equal(new[] { Global.deviceId }, CF.Referrer.SentDeviceIds);

		// The analytics wrapper is called directly with the user id as text. Login leaves
		// collection on, sets the user id and logs "login" as its last event.
		JALNEDOR.Firebase.Analytics.Initialize(data.user_id.ToString());
		JALNEDOR.Firebase.Analytics.Login();
		Assert.True(FirebaseAnalytics.CollectionEnabled);
		Assert.Equal("42", FirebaseAnalytics.UserId);
		Assert.Equal("login", FirebaseAnalytics.LoggedEvents.Last());
	}
}
