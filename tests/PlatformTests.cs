using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Cross.Android;
using Cross.Android.Ad;
using Cross.Android.Analytics;
using UnityEngine;
using Xunit;
using Shares = SocialConnector.SocialConnector;

/// <summary>Screenshot and share; back key and quit; sound and small UI helpers.</summary>
public class PlatformTests : TestHost
{

	public PlatformTests()
	{
		// As on the device: the app's folder under the shared storage (here the test's folder).
		EngineHost.PersistentDataPath = Path.Combine(dataPath, "Android/data/com.example.bird_life/files");
		Shares.Shares.Clear();
		TwitterManager.IsExistApplication = LineManager.IsExistApplication = false;
		TwitterManager.Tweets.Clear();
		LineManager.Messages.Clear();
		QuitDialog.Shown.Clear();
		AnalyticsManager.Events.Clear();
		AdController.Requests.Clear();
		AdManager.Enabled.Clear();
		UnityAdsButton.AnimationFlag = UnityAdsButton.VideoPlaying = false;
		AndroidBackButtonCustom.noBackKeyFlag = false;
		AndroidBackButtonCustom.EventRankingFlag = AndroidBackButtonCustom.WeeklyEventRankingFlag = false;
		AndroidBackButtonCustom.BattleEventRankingFlag = AndroidBackButtonCustom.GuildEventRankingFlag = false;
		VisitManager.VisitMode = false;
		ZoomOutButton.zoomeOutFlag = false;
		DiamondShop.ResultSocialURL = "https://apps.example/bird";
		DiamondShop.ResultSocialURLiOS = string.Empty;
	}

	static new SaveData.PlayerData Boot()
	{
		TestHost.Boot();
		SaveData.instance.data.user_id = 42;
		return SaveData.instance.data;
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>A clip for each sound of MainManager, named after it.</summary>
	static void Sounds()
	{
		MainManager.instance.soundList = Enum.GetNames(typeof(MainManager.SoundType)).Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToList();
		MainManager.instance.bgmList = Enum.GetNames(typeof(MainManager.BgmType)).Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToList();
		MainManager.instance.chirpList = Enum.GetNames(typeof(MainManager.ChirpType)).Select(n => AudioClip.Create(n, 44100, 1, 44100, false)).ToList();
	}

	/// <summary>The Android back key, seen by the scene's AndroidBackButtonCustom.</summary>
	static void Back()
	{
		if (UnityEngine.Object.FindObjectOfType<AndroidBackButtonCustom>() == null)
		{
			Add<AndroidBackButtonCustom>("BackButton");
		}
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
	}

	static void WaitForScene(string scene)
	{
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == scene && !SceneManager2.instance.loading.activeSelf, 600));
	}

	[Fact]
	public void ScreenshotIsCapturedShownAndShared()
	{
		var data = Boot();
		Sounds();
		data.resisteredId = "123456789";
		data.diamondPoint = 12;
		data.coinNum = 340;
		var root = Inactive("ScreenShotButton");
		var button = root.AddComponent<ScreenShotButton>();
		var texture = Add<UITexture>("Texture");
		texture.SetDimensions(300, 400);
		var panel = Add<UIPanel>("FrontPanel");
		var window = Window("ScreenShotWindow");
		var share = Add<ScreenShotShareButton>("Share");
		var shareLabel = Add<UILabel>("ShareLabel");
		Set(button, "targetTexture", texture);
		Set(button, "frontPanel", panel);
		Set(button, "screenShotWindow", window);
		Set(button, "screenShotShareButton", share);
		Set(button, "screenShotShareButtonLabel", shareLabel);
		root.SetActive(true);
		EngineHost.RunFrames(1);

		root.SendMessage("OnClick");
		// While the screen is captured the panel is out of sight and the old picture hidden.
		Assert.Equal(-10000f, panel.transform.localPosition.y);
		Assert.False(texture.gameObject.activeSelf);
		Assert.Equal("Screenshot", EngineHost.PlayedSounds.Last());

		Assert.True(EngineHost.RunUntil(() => window.openFlag, 60));
		string file = Assert.Single(EngineHost.Screenshots);
		Assert.StartsWith(dataPath, file);
		Assert.Equal(file, Path.GetFullPath(share.textureUrl));
		Assert.Equal(0f, panel.transform.localPosition.y);
		// The picture, fitted to the texture's height by the screen's aspect (640 x 1136).
		Assert.True(texture.gameObject.activeSelf);
		Assert.Equal(640, texture.mainTexture.width);
		Assert.Equal(new[] { 225, 400 }, new[] { texture.width, texture.height });
		Assert.Equal("鳥のいるくらしを楽しんでいます！\nかわいい鳥を育てよう！", window.text);
		Assert.Equal("鳥のいるくらしを楽しんでいます！\n\nかわいい鳥を育てよう！\n\n招待コード：123456789\n\nAndroid\nhttp://share.example/UK/S/htredsjjuj\n\n#birdlife_game", share.text);
		Assert.Equal("シェアする", shareLabel.text);

		share.gameObject.SendMessage("OnClick");
		var shared = Assert.Single(Shares.Shares);
		Assert.Equal(share.text, shared.text);
		Assert.Equal(file, Path.GetFullPath(shared.textureUrl));
		Assert.True(EngineHost.RunUntil(() => server.Requests.Any(r => r.Route == "history/insertUserAction"), 600));
		var form = server.Requests.Single(r => r.Route == "history/insertUserAction").Form;
		Assert.Equal(new[] { "105", "12", "340" }, new[] { form["action_category"], form["user_state01"], form["user_state02"] });
	}

	[Fact]
	public void TweetGivesAChanceUpToTheLimit()
	{
		var data = Boot();
		int chance = data.chancePoint;
		var root = Inactive("TweetButton");
		var tweet = root.AddComponent<TweetButtonCustom>();
		tweet.text = "鳥と暮らしています";
		tweet.buttonLabel = Add<UILabel>("TweetLabel");
		tweet.errorWindow = Window("Error");
		tweet.errorLabel = Add<UILabel>("ErrorText");
		Set(tweet, "limit", 1);
		root.SetActive(true);
		EngineHost.RunFrames(1);
		Assert.Equal("ツイート", tweet.buttonLabel.text);

		// No Twitter app: the error, nothing tweeted.
		root.SendMessage("OnClick");
		Assert.True(tweet.errorWindow.openFlag);
		Assert.Equal("Twitterが使えません", tweet.errorLabel.text);
		Assert.Empty(TwitterManager.Tweets);

		TwitterManager.IsExistApplication = true;
		root.SendMessage("OnClick");
		var post = Assert.Single(TwitterManager.Tweets);
		Assert.Equal("鳥と暮らしています", post.text);

		// The app answers; the server counts the tweet; the first one is within the limit.
		post.callbackTarget.SendMessage(post.callbackMethod, "-1");
		Assert.True(EngineHost.RunUntil(() => data.chancePoint == chance + 1, 600));
		Assert.Equal(Global.deviceId, server.Requests.Single(r => r.Route == "twitter/tweet").Form["device_id"]);

		// The second is past it; another answer than -1 is not counted.
		post.callbackTarget.SendMessage(post.callbackMethod, "-1");
		post.callbackTarget.SendMessage(post.callbackMethod, "0");
		EngineHost.RunFrames(60);
		Assert.Equal(2, server.Requests.Count(r => r.Route == "twitter/tweet"));
		Assert.Equal(chance + 1, data.chancePoint);

		// Outside Japan the English text is tweeted.
		EngineHost.SystemLanguage = SystemLanguage.English;
		root.SendMessage("OnClick");
		Assert.StartsWith("Enjoy Bird Life!!", TwitterManager.Tweets.Last().text);
	}

	[Fact]
	public void StageShareAndLineMessageRules()
	{
		var data = Boot();
		var stage = Inactive("StageShare").AddComponent<StageShareButton>();
		stage.stageNo = 12;
		stage.bodyText = "ステージ12をクリア！";
		stage.gameObject.SetActive(true);
		EngineHost.RunFrames(1);

		// Without a registered id there is nothing to invite with: no share.
		data.resisteredId = string.Empty;
		stage.gameObject.SendMessage("OnClick");
		Assert.Empty(Shares.Shares);

		data.resisteredId = "123456789";
		stage.gameObject.SendMessage("OnClick");
		stage.gameObject.SendMessage("OnClick");
		Assert.Equal(2, Shares.Shares.Count);
		Assert.Equal("ステージ12をクリア！\n\nかわいい鳥を育てよう！\n\n招待コード：123456789\n\nAndroid\nhttps://apps.example/bird\n\n#birdlife_game", Shares.Shares[0].text);
		// Logged once per button.
		EngineHost.RunFrames(60);
		var log = Assert.Single(server.Requests, r => r.Route == "history/insertUserAction");
		Assert.Equal(new[] { "201", "12", "0" }, new[] { log.Form["action_category"], log.Form["action_state01"], log.Form["action_state02"] });

		// A LINE message: the error without the app; with it the text goes, and the app's answer reaches the target.
		var root = Inactive("LineButton");
		var line = root.AddComponent<NormalTweetButton>();
		line.text = "一緒に遊ぼう";
		line.textLabel = Add<UILabel>("LineText");
		line.input = Add<UIInput>("LineInput");
		line.errorWindow = Window("LineError");
		line.errorLabel = Add<UILabel>("LineErrorText");
		var target = Inactive("Thanks").AddComponent<MessageWindow>();
		target.window = new GameObject("ThanksWindow");
		target.gameObject.SetActive(true);
		line.target = target.gameObject;
		line.methodName = "Open";
		root.SetActive(true);
		EngineHost.RunFrames(1);
		TwitterManager.IsExistApplication = true;
		root.SendMessage("OnClick");
		Assert.True(line.errorWindow.openFlag);
		Assert.Empty(LineManager.Messages);

		LineManager.IsExistApplication = true;
		line.textLabel.text = "一緒に遊ぼう！";
		root.SendMessage("OnClick");
		var message = Assert.Single(LineManager.Messages);
		Assert.Equal("一緒に遊ぼう！", message.text);
		Assert.Empty(TwitterManager.Tweets);
		message.callbackTarget.SendMessage(message.callbackMethod);
		Assert.True(target.openFlag);
	}

	[Fact]
	public void BackKeyLeavesTheCageForTheTitle()
	{
		var data = Boot();
		data.cageStartFlag = true;
		var ad = Add<AdController>("ScreenSwitchingAd");
		ad.transform.parent = MainManager.instance.transform;
		MainManager.instance.specialAdList.Add(ad);
		AdManager.Enabled.Add(Cross.AdSetting.ScreenSwitchingInterstitical);
		EngineHost.LoadScene("Cage");

		Back();
		WaitForScene("Title");
		Assert.Equal(new[] { "Play ScreenSwitchingInterstitical" }, AdController.Requests);
		Assert.Equal(new[] { "Cage", "Click", "Cage_Title" }, AnalyticsManager.Events.Single());
	}

	[Fact]
	public void BackKeyRoutesAndBlocks()
	{
		var data = Boot();

		EngineHost.LoadScene("Ranking");
		Back();
		WaitForScene("StageSelect000");

		// A ranking window open in the stage select keeps the scene; closed, the way back follows cageStartFlag.
		AndroidBackButtonCustom.WeeklyEventRankingFlag = true;
		Back();
		EngineHost.RunFrames(60);
		Assert.Equal("StageSelect000", EngineHost.ActiveScene);
		AndroidBackButtonCustom.WeeklyEventRankingFlag = false;
		data.cageStartFlag = true;
		Back();
		WaitForScene("Cage");

		// In the cage: nothing while visiting, or while an ad or the roulette holds the key; zoomed out, it zooms back.
		VisitManager.VisitMode = true;
		Back();
		VisitManager.VisitMode = false;
		UnityAdsButton.VideoPlaying = true;
		Back();
		UnityAdsButton.VideoPlaying = false;
		AndroidBackButtonCustom.noBackKeyFlag = true;
		Back();
		AndroidBackButtonCustom.noBackKeyFlag = false;
		var zoom = Inactive("ZoomOutButton").AddComponent<ZoomOutButton>();
		zoom.buyWindow = Window("CageExtension");
		zoom.gameObject.SetActive(true);
		ZoomOutButton.zoomeOutFlag = true;
		Back();
		Assert.True(zoom.buyWindow.openFlag);
		ZoomOutButton.zoomeOutFlag = false;
		EngineHost.RunFrames(60);
		Assert.Equal("Cage", EngineHost.ActiveScene);

		data.cageStartFlag = false;
		Back();
		WaitForScene("StageSelect000");
		data.cageStartFlag = false;
		Back();
		WaitForScene("Title");
		Assert.Equal(new[] { "Ranking", "StageSelect000", "Cage", "StageSelect000", "Title" }, EngineHost.LoadedScenes.Skip(1));
		Assert.Equal(new[] { "StageSelect_Cage", "Cage_StageSelect", "StageSelect_Title" }, AnalyticsManager.Events.Select(e => e[2]));
	}

	[Fact]
	public void QuitDialogYesSavesAndQuits()
	{
		var data = Boot();
		var quit = Add<AndroidButtonDialogQuitCustom>("Quit");
		var iosHidden = Add<NonActiveiOS>("NotOniOS");
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(2);
		var dialog = Assert.Single(QuitDialog.Shown);
		Assert.False(EngineHost.QuitRequested);

		data.coinNum = 777;
		dialog.SendMessage("Positive");
		Assert.True(EngineHost.QuitRequested);
		// On Android this object stays.
		Assert.True(iosHidden.gameObject.activeSelf);

		Restart();
		Example.FirstScene.Build();
		EngineHost.RunFrames(2);
		Assert.Equal(777, SaveData.instance.data.coinNum);
	}

	[Fact]
	public void SoundsPlayAsAsked()
	{
		Boot();
		Sounds();
		var played = EngineHost.PlayedSounds;

		// A PlaySound set in the inspector plays its sound once per tick of play.
		var go = Inactive("Sound");
		var sound = go.AddComponent<PlaySound>();
		Set(sound, "soundName", "TouchSound");
		Set(sound, "checkIsPlay", true);
		Set(sound, "play", true);
		go.SetActive(true);
		EngineHost.RunFrames(2);
		Assert.Equal(new[] { "TouchSound" }, played);
		// checkIsPlay: not again while it still plays (clips last a second); again after.
		sound.Play();
		Assert.Single(played);
		EngineHost.RunFrames(61);
		sound.Play();
		Assert.Equal(2, played.Count);

		// Without checkIsPlay an effect starts over; StopSound stops it.
		MainManager.instance.PlaySound(MainManager.SoundType.LevelUp);
		MainManager.instance.PlaySound(MainManager.SoundType.LevelUp);
		MainManager.instance.StopSound(MainManager.SoundType.LevelUp);
		MainManager.instance.PlaySound(MainManager.SoundType.LevelUp, true);
		Assert.Equal(new[] { "LevelUp", "LevelUp", "LevelUp" }, played.Skip(2));

		// The same music goes on; another replaces it.
		MainManager.instance.SetBGM(MainManager.BgmType.BgmCage);
		EngineHost.RunFrames(120);
		MainManager.instance.SetBGM(MainManager.BgmType.BgmCage);
		MainManager.instance.SetBGM(MainManager.BgmType.BgmMap);
		MainManager.instance.PlayChirp(MainManager.ChirpType.Chirp3);
		Assert.Equal(new[] { "BgmCage", "BgmMap", "Chirp3" }, played.Skip(5));
	}

	[Fact]
	public void ViewportStarterLabelAndInterchangeFollowTheirInputs()
	{
		Boot();
		// The camera's viewport is the area between two markers, its size scaled to the area's height.
		var source = Add<Camera>("Source");
		source.orthographic = true;
		source.orthographicSize = 1f;
		var topLeft = new GameObject("TopLeft").transform;
		topLeft.position = source.ScreenToWorldPoint(new Vector3(160, 852, 0));
		var bottomRight = new GameObject("BottomRight").transform;
		bottomRight.position = source.ScreenToWorldPoint(new Vector3(480, 284, 0));
		var view = Inactive("Viewport");
		var camera = view.AddComponent<Camera>();
		var viewport = view.AddComponent<UIViewportCustom>();
		viewport.sourceCamera = source;
		viewport.topLeft = topLeft;
		viewport.bottomRight = bottomRight;
		viewport.fullSize = 2f;
		view.SetActive(true);
		EngineHost.RunFrames(1);
		Assert.Equal(0.25f, camera.rect.x, 3);
		Assert.Equal(0.25f, camera.rect.y, 3);
		Assert.Equal(0.5f, camera.rect.width, 3);
		Assert.Equal(0.5f, camera.rect.height, 3);
		Assert.Equal(1f, camera.orthographicSize, 3);

		// The starter pack's text in the player's language.
		var label = Inactive("StarterLabel");
		label.AddComponent<SetStarterLabel>().label = label.AddComponent<UILabel>();
		label.SetActive(true);
		EngineHost.RunFrames(1);
		Assert.Equal(DiamondShop.ItemPackDesJp, label.GetComponent<UILabel>().text);

		// The exchange panel opens, then closes on the next tap.
		var interchange = Inactive("Interchange");
		var animator = interchange.AddComponent<Animator>();
		Set(interchange.AddComponent<InterchangeButton>(), "animator", animator);
		interchange.SetActive(true);
		interchange.SendMessage("OpenInterchange");
		Assert.Equal(1f, animator.GetFloat("MovementSpeed"));
		interchange.SendMessage("OpenInterchange");
		Assert.Equal(-1f, animator.GetFloat("MovementSpeed"));
	}
}
