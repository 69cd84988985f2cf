using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The normal event (EventRankingManager); the weekly event (WeeklyEventRankingManager); the race,
/// battle and guild event windows opened from the header. All against the game server stand-in.
/// </summary>
public class EventTests : TestHost
{

	public EventTests()
	{
		HeaderTests.FreshStatics();
	}

	static readonly string Rank = LocalizationCustom.Get("465");

	List<GameServer.ReceivedRequest> Sent(string route)
	{
		return server.Requests.Where(r => r.Route == route).ToList();
	}

	/// <summary>Another player with a score on an event's board.</summary>
	void Rival(string device, string name, string board, int eventId, int score)
	{
		lock (server.Store)
		{
			GameServer.User user = server.Store.GetOrCreateUser(device);
			user.Fields["user_name"] = name;
			server.Store.InsertScore(board, eventId, user.UserId, score, new string[5]);
		}
	}

	/// <summary>An event's settings on the server.</summary>
	System.Text.Json.Nodes.JsonNode Info(string eventKey)
	{
		return server.Data["events"][eventKey]["info"];
	}

	/// <summary>The rows cloned from a template, top first.</summary>
	static T[] Rows<T>(T template) where T : Component
	{
		return template.transform.parent.GetComponentsInChildren<T>()
			.Where(r => r != null && r != template && r.gameObject.activeSelf)
			.OrderByDescending(r => r.transform.localPosition.y).ToArray();
	}

	/// <summary>The event stage a play gets: colours, seconds, and the height and width of its board.</summary>
	static int[] Board()
	{
		string[] stage = StageData.SpecialStage();
		string blocks = stage[(int)StageData.DataOffset.Blocks];
		string[] rows = Enumerable.Range(1, 9).Select(i => blocks.Substring(i * 9, 9)).Where(r => r.Contains('0')).ToArray();
		return new[] { int.Parse(stage[(int)StageData.DataOffset.BlockColorTotal]), int.Parse(stage[(int)StageData.DataOffset.Time]),
			rows.Length, rows.Length > 0 ? rows[0].Count(c => c == '0') : 0 };
	}

	/// <summary>The normal event's window as the stage map holds it, its ranking rows in the scrolled panel.</summary>
	static EventRankingManager NormalEvent()
	{
		var erm = HeaderTests.EventManager<EventRankingManager>(null);
		erm.indexOriginal.transform.parent = HeaderTests.Get<UIPanel>(erm, "panel").transform;
		HeaderTests.Get<GameObject>(erm, "limitTop").transform.localPosition = new Vector3(0, 50, 0);
		HeaderTests.Get<GameObject>(erm, "limitBottom").transform.localPosition = new Vector3(0, -1750, 0);
		erm.gameObject.SetActive(true);
		return erm;
	}

	/// <summary>The weekly event's window with its help and the ticket bird shop.</summary>
	static WeeklyEventRankingManager WeeklyEvent()
	{
		var weekly = HeaderTests.EventManager<WeeklyEventRankingManager>(null);
		var help = Add<HelpManager>(weekly.gameObject, "Help");
		HeaderTests.Wire(help);
		help.helpStatusList.Add(new HelpManager.HelpStatus { paperMax = 10, tabSpriteList = new List<UISprite>(), tabLabelList = new List<UILabel>() });
		weekly.helpManager = help;
		var shop = Add<TicketExchangeWindow>(weekly.gameObject, "TicketExchangeWindow");
		shop.birdItemBase = Add<BirdItem>(shop.gameObject, "BirdItem");
		HeaderTests.Wire(shop.birdItemBase);
		shop.birdItemList = new List<BirdItem>();
		HeaderTests.Wire(shop);
		weekly.ticketExchangeWindow = shop;
		weekly.gameObject.SetActive(true);
		return weekly;
	}

	[Fact]
	public void NormalEventShowsItsRewardsHowToAndBoardAndRanksTheScoreSent()
	{
		Boot();
		Rival("rival-a", "Aoi", "normal", 3, 500);
		Rival("rival-b", "Ren", "normal", 3, 200);
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(erm.rewardIndexOriginal).Length == 3, 600));

		// The event runs: its button and its play button open.
		Assert.Equal(3, EventRankingManager.EventId);
		Assert.True(erm.eventButtonCollider);
		Assert.False(erm.eventButtonLockSprite.gameObject.activeSelf);
		Assert.False(erm.playEventButtonLock.activeSelf);
		Assert.True(erm.playEventButtonCollider.enabled);
		// The rewards tab, open first: a row per tier with the ranks it needs.
		var rewards = Rows(erm.rewardIndexOriginal);
		Assert.True(erm.giftOn.activeSelf);
		Assert.Equal(new[] { "とり", "コイン", "ハート" }, rewards.Select(r => r.itemNameLabel.text));
		Assert.Equal(new[] { "1", "3000", "3" }, rewards.Select(r => r.getCountLabel.text));
		Assert.Equal(LocalizationCustom.Get("626") + "2" + Rank + " ～ 10" + Rank, rewards[1].getRankLabel.text);
		// The how-to tab.
		erm.SendMessage("SwitchTab", "HowTo");
		Assert.True(erm.informationWindow.activeSelf);
		Assert.StartsWith("スコアチャレンジ\n\n◆イベント期間:\n", erm.informationLabel.text);
		Assert.Contains("◆ルール:\n一番高いスコアがランキングに記録されます。", erm.informationLabel.text);

		// Play: the event's board, 7 x 7 in 5 colours for 60 seconds.
		erm.SendMessage("SetEventData");
		StageData.EndlessEventFlag = true;
		Assert.Equal(new[] { 5, 60, 7, 7 }, Board());
		// The play's score goes to the server, which ranks it first.
		EventRankingManager.SaveUserEventData(800);
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.SaveSuccess, 600));
		var sent = Sent("battle/insertEventUserScore").Single();
		Assert.Equal("800", sent.Form["user_value01"]);
		Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", sent.Form["login_datetime"]);
		erm.SendMessage("SwitchTab", "Star");
		Assert.True(EngineHost.RunUntil(() => erm.rankingWindow.openFlag, 600));
		// The board takes the how-to's place.
		Assert.False(erm.informationWindow.activeSelf);
		EngineHost.RunFrames(1);
		var ranks = Rows(erm.indexOriginal);
		Assert.Equal(new[] { "800", "500", "200" }, ranks.Select(r => r.point.text));
		Assert.Equal(new[] { "1th", "2th", "3th" }, ranks.Select(r => r.rank.text));
		Assert.Equal("Aoi", ranks[1].playerName.text);
		Assert.Equal(LocalizationCustom.Get("464") + " : [0088FF]1" + Rank, erm.selfRankLabel.text);
		Assert.False(erm.messageWindow.activeSelf);
	}

	[Fact]
	public void EventBoardIsClampedToWhatTheBoardHolds()
	{
		Boot();
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(erm.rewardIndexOriginal).Length == 3, 600));
		// eventState01..04 (height, width, seconds, colours) → colours, seconds, height, width of the play.
		var cases = new[]
		{
			(new[] { 0, 12, 1, 7 }, new[] { 5, 60, 9, 9 }),
			(new[] { 2, 2, 30, 3 }, new[] { 3, 30, 3, 3 }),
			(new[] { 5, 2, 2, 2 }, new[] { 5, 2, 5, 2 }),
		};
		foreach (var (state, expected) in cases)
		{
			for (int i = 0; i < 4; i++)
			{
				Info("normal")["eventState0" + (i + 1)] = state[i];
			}
			EventRankingManager.EventId = -1;
			erm.CheckEvent();
			Assert.True(EngineHost.RunUntil(() => EventRankingManager.EventId == 3, 600));
			erm.SendMessage("SetEventData");
			StageData.EndlessEventFlag = true;
			Assert.Equal(expected, Board());
		}
	}

	[Fact]
	public void AccumulationEventStartsItsTotalAgainSendsEveryTotalAndResendsAnUnsentOne()
	{
		Info("normal")["rankingType02"] = 2;
		Boot();
		var data = SaveData.instance.data;
		data.eventId = 2;
		data.eventScore = 40;
		// The server already holds 300 for the player.
		Rival(Global.deviceId, "Me", "normal", 3, 300);
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.EventId == 3, 600));
		Assert.Equal(3, data.eventId);
		Assert.Equal(0, data.eventScore);
		Assert.Equal(300, EventRankingManager.CurrentScore);

		// Outside an accumulation play only a better score is sent; in one, every total.
		EventRankingManager.SaveUserEventData(150);
		Assert.True(EventRankingManager.SaveSuccess);
		erm.SendMessage("SetEventData");
		Assert.True(StageModeManager.AccumulationEventFlag);
		EventRankingManager.SaveUserEventData(150);
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.SaveSuccess, 600));
		Assert.Equal("150", Sent("battle/insertEventUserScore").Single().Form["user_value01"]);

		// A total whose send got no answer goes again with the next check.
		data.eventScore = 420;
		EventRankingManager.SaveSuccess = false;
		erm.CheckEvent();
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.SaveSuccess, 600));
		Assert.Equal("420", Sent("battle/insertEventUserScore").Last().Form["user_value01"]);
	}

	[Fact]
	public void RankingIsKeptForTenMinutesAndDroppedWhenAScoreIsSent()
	{
		Boot();
		Rival("rival-a", "Aoi", "normal", 3, 500);
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(erm.rewardIndexOriginal).Length == 3, 600));
		Func<int, string> open = requests =>
		{
			erm.rankingWindow.Close();
			erm.SendMessage("SetRanking");
			Assert.True(EngineHost.RunUntil(() => erm.rankingWindow.openFlag && Sent("battle/LoadEventUserRank").Count == requests, 600));
			EngineHost.RunFrames(1);
			return Rows(erm.indexOriginal)[0].point.text;
		};
		Assert.Equal("500", open(1));

		// Within ten minutes the ranking shown is the one kept.
		Rival("rival-b", "Ren", "normal", 3, 900);
		Assert.Equal("500", open(1));
		// Eleven minutes on, it is asked for again.
		ResetStatic(typeof(EventRankingManager), "successTime", DateTime.Now.AddMinutes(-11));
		Assert.Equal("900", open(2));
		// A score sent drops it at once.
		EventRankingManager.SaveUserEventData(1000);
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.SaveSuccess, 600));
		Assert.Equal("1000", open(3));
	}

	[Fact]
	public void RankingRowsAreReusedWhileTheListScrolls()
	{
		Boot();
		for (int i = 0; i < 25; i++)
		{
			Rival("rival-" + i, "P" + (i + 1), "normal", 3, 1000 - i);
		}
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(erm.rewardIndexOriginal).Length == 3, 600));
		erm.SendMessage("SetRanking");
		Assert.True(EngineHost.RunUntil(() => erm.rankingWindow.openFlag, 600));
		EngineHost.RunFrames(1);
		var rows = Rows(erm.indexOriginal);
		Assert.Equal(20, rows.Length);
		Assert.Equal("20th", rows[19].rank.text);

		// A row's scroll up: the top row passes the top limit and comes round under the last, with the 21st.
		var panel = HeaderTests.Get<UIPanel>(erm, "panel");
		panel.transform.localPosition = new Vector3(0, 100, 0);
		EngineHost.RunFrames(1);
		rows = Rows(erm.indexOriginal);
		Assert.Equal(20, rows.Length);
		Assert.Equal("2th", rows[0].rank.text);
		Assert.Equal("21th", rows[19].rank.text);
		Assert.Equal("P21", rows[19].playerName.text);
		Assert.Equal("980", rows[19].point.text);
		// And back.
		panel.transform.localPosition = Vector3.zero;
		EngineHost.RunFrames(1);
		rows = Rows(erm.indexOriginal);
		Assert.Equal("1th", rows[0].rank.text);
		Assert.Equal("P1", rows[0].playerName.text);
		Assert.Equal("20th", rows[19].rank.text);
	}

	[Fact]
	public void StageEventKeepsItsDesignClearsTheLastEventsStagesAndSendsItsStars()
	{
		Info("normal")["rankingType02"] = 1;
		Info("normal")["rankingType03"] = 4;
		Info("normal")["eventState01"] = 2;
		Info("normal")["eventState02"] = 5;
		Boot();
		var save = SaveData.instance;
		save.data.eventId = 1;
		save.stageStarsData.eventStage1 = new List<int> { 3, 2 };
		save.Save();
		EventRankingManager erm = null;
		HeaderTests.Load("StageSelect000", () => erm = NormalEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(erm.rewardIndexOriginal).Length == 3 && !erm.playEventButtonLock.activeSelf, 600));

		Assert.Equal(5, EventRankingManager.EventDesignNo);
		Assert.Equal("ButtonEvent5", erm.eventButtonSpriteLocalize.key);
		Assert.False(erm.rankingButton.activeSelf);
		// A new event: the last one's stages go, and the stars (none yet) go to the ranking.
		Assert.Equal(3, save.data.eventId);
		Assert.Empty(save.stageStarsData.eventStage1);
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.SaveSuccessOldMap, 600));
		Assert.Equal("0", Sent("battle/insertEventUserScore").Single().Form["user_value01"]);
		// Every reward is known to this version, so play opens; the rows show the stars needed.
		Assert.True(erm.playEventButtonCollider.enabled);
		Assert.Equal(LocalizationCustom.Get("469") + "10" + LocalizationCustom.Get("470"), Rows(erm.rewardIndexOriginal)[1].getRankLabel.text);
		// Play: the event map with its data.
		erm.SendMessage("SetEventData");
		Assert.Equal(2, Event1StageData.EventDataNo);
		Assert.True(StageSelectManager.StageEventFlag);

		// Gone for good.
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		Assert.Empty(SaveData.instance.stageStarsData.eventStage1);
	}

	[Fact]
	public void WeeklyEventShowsThisAndLastWeekAndItsTicketBirds()
	{
		Boot();
		MainManager.instance.catAtlasList = MainManager.instance.gameObject.AddComponent<CatAtlasList>();
		Rival("rival-a", "Aoi", "weekly", 12, 300);
		Rival("rival-old", "Sora", "weekly", 11, 900);
		var data = SaveData.instance.data;
		data.weeklyEventId = 11;
		data.weeklyEventScore = 50;
		WeeklyEventRankingManager weekly = null;
		HeaderTests.Load("StageSelect000", () => weekly = WeeklyEvent());
		Assert.True(EngineHost.RunUntil(() => Rows(weekly.rewardIndexOriginal).Length == 2, 600));

		Assert.Equal(12, WeeklyEventRankingManager.EventId);
		Assert.True(weekly.eventButtonCollider);
		// A new week: its total starts again.
		Assert.Equal(12, data.weeklyEventId);
		Assert.Equal(0, data.weeklyEventScore);
		Assert.Equal(LocalizationCustom.Get("626") + "4" + Rank + " ～ 50" + Rank, Rows(weekly.rewardIndexOriginal)[1].getRankLabel.text);
		// The birds its tickets buy.
		var birds = weekly.ticketExchangeWindow.birdItemList;
		Assert.Equal(new[] { 2, 3 }, birds.Select(b => b.catType));
		Assert.Equal(new[] { "×5", "×10" }, birds.Select(b => b.priceLabel.text));
		Assert.All(birds, b => Assert.Equal("ticket_2", b.pricetypeSprite.spriteName));
		// The first open shows the help, once.
		Assert.True(weekly.newObj.activeSelf);
		weekly.SendMessage("OpenWindow");
		Assert.True(weekly.helpManager.helpPaper.activeSelf);
		Assert.Equal("1/10", weekly.helpManager.pageIndexLabel.text);
		Assert.False(weekly.newObj.activeSelf);
		weekly.helpManager.helpPaper.SetActive(false);
		weekly.SendMessage("OpenWindow");
		Assert.False(weekly.helpManager.helpPaper.activeSelf);

		// Play adds up the week's scores; the total goes to the server.
		weekly.SendMessage("SetEventData");
		Assert.True(StageModeManager.WeeklyEvent);
		Assert.True(StageModeManager.AccumulationEventFlag);
		WeeklyEventRankingManager.SaveUserEventData(120);
		Assert.True(EngineHost.RunUntil(() => WeeklyEventRankingManager.SaveSuccess, 600));
		Assert.Equal("120", Sent("battle_w/insertUserScore").Single().Form["user_value01"]);
		// This week's ranking.
		weekly.SendMessage("SetRankingThisWeek");
		Assert.True(EngineHost.RunUntil(() => weekly.rankingWindow.openFlag, 600));
		EngineHost.RunFrames(1);
		Assert.Equal(new[] { "300", "120" }, Rows(weekly.indexOriginal).Select(r => r.point.text));
		Assert.Equal(LocalizationCustom.Get("54") + LocalizationCustom.Get("625") + " : [FF2962FF]2" + Rank, weekly.selfRankLabel.text);
		// Last week's: another board, where the player has no place.
		weekly.rankingWindow.Close();
		weekly.SendMessage("SetRankingLastWeek");
		Assert.True(EngineHost.RunUntil(() => weekly.rankingWindow.openFlag && Sent("battle_w/loadEventUserRank").Count == 2, 600));
		EngineHost.RunFrames(1);
		Assert.Equal("1", Sent("battle_w/loadEventUserRank").Last().Form["type_id"]);
		Assert.Equal(new[] { "900" }, Rows(weekly.indexOriginal).Select(r => r.point.text));
		Assert.Equal(LocalizationCustom.Get("55") + LocalizationCustom.Get("625") + " : [FF2962FF]" + LocalizationCustom.Get("466"), weekly.selfRankLabel.text);
	}

	/// <summary>The header with the event windows' managers that test turns on.</summary>
	static Header HeaderWith(params Func<Header, MonoBehaviour>[] running)
	{
		Header header = HeaderTests.NewHeader();
		foreach (var manager in running)
		{
			manager(header).gameObject.SetActive(true);
		}
		return header;
	}

	[Fact]
	public void HeaderOpensTheBattleGuildAndRaceEventWindows()
	{
		Boot();
		Header header = null;
		HeaderTests.Load("StageSelect000", () => header = HeaderWith(h => h.battleEventRankingManager, h => h.guildEventRankingManager, h => h.raceRankingManager));
		var battle = header.battleEventRankingManager;
		var guild = header.guildEventRankingManager;
		var race = header.raceRankingManager;
		Assert.True(EngineHost.RunUntil(() => Rows(battle.rewardIndexOriginal).Length == 1 && Rows(guild.rewardIndexOriginal).Length == 1
			&& Rows(race.rewardIndexOriginal).Length == 1, 600));
		Assert.Equal(7, BattleEventRankingManager.EventId);
		Assert.Equal(2, GuildEventRankingManager.EventId);
		Assert.Equal(5, RaceRankingManager.EventId);

		header.SendMessage("OpenBattleEventWindow");
		Assert.True(battle.eventWindow.openFlag);
		Assert.True(StageSelectManager.ReadyActive);
		Assert.False(FingerPrefs.GetFingerPrefsKey(FingerPrefs.FingerType.BattleEvent));
		Assert.StartsWith("バトルイベント\n\n◆イベント期間:\n", battle.informationLabel.text);
		Assert.Contains("◆説明:\nスコアで勝負！", battle.informationLabel.text);
		var row = Rows(battle.rewardIndexOriginal).Single();
		Assert.Equal("ハート", row.itemNameLabel.text);
		Assert.Equal("5", row.getCountLabel.text);
		Assert.Equal(LocalizationCustom.Get("626") + "1" + Rank + " ～ 10" + Rank, row.getRankLabel.text);

		// While a window is up the guild's does not open; once it is closed, it does.
		header.SendMessage("OpenGuildEventWindow");
		Assert.False(guild.eventWindow.openFlag);
		StageSelectManager.ReadyActive = false;
		header.SendMessage("OpenGuildEventWindow");
		Assert.True(guild.eventWindow.openFlag);
		Assert.StartsWith("ギルドイベント", guild.informationLabel.text);
		Assert.Equal("コイン", Rows(guild.rewardIndexOriginal).Single().itemNameLabel.text);
		// The race window has no such wait.
		header.SendMessage("OpenRaceWindow");
		Assert.True(race.eventWindow.openFlag);
		Assert.StartsWith("レース", race.informationLabel.text);
	}

	[Fact]
	public void EventWindowsWithoutARunningEventSayInPreparation()
	{
		Info("normal")["activeFlag"] = 0;
		Info("battle")["activeFlag"] = 0;
		Boot();
		Header header = null;
		HeaderTests.Load("StageSelect000", () => header = HeaderWith(h => h.eventRankingManager, h => h.battleEventRankingManager));
		Assert.True(EngineHost.RunUntil(() => Sent("battle/LoadCurrentEvent").Count == 1 && Sent("battle_3/loadEventInfo").Count == 1, 600));
		EngineHost.RunFrames(10);
		var shortage = HeaderTests.Get<MessageWindow>(header, "levelShortageWindow");

		Assert.Equal(-1, EventRankingManager.EventId);
		Assert.True(header.eventRankingManager.eventButtonLockSprite.gameObject.activeSelf);
		header.SendMessage("OpenEventWindow");
		Assert.False(header.eventRankingManager.eventWindow.openFlag);
		Assert.True(shortage.openFlag);
		Assert.Equal(LocalizationCustom.Get("696"), shortage.text);
		Assert.False(StageSelectManager.ReadyActive);

		shortage.Close();
		Assert.Equal(-1, BattleEventRankingManager.EventId);
		header.SendMessage("OpenBattleEventWindow");
		Assert.False(header.battleEventRankingManager.eventWindow.openFlag);
		Assert.True(shortage.openFlag);
	}

	[Fact]
	public void BackKeyClosesTheOpenEventRanking()
	{
		Boot();
		Header header = null;
		HeaderTests.Load("StageSelect000", () => header = HeaderWith(h => h.eventRankingManager));
		var erm = header.eventRankingManager;
		Assert.True(EngineHost.RunUntil(() => EventRankingManager.EventId == 3, 600));
		erm.SendMessage("SetRanking");
		Assert.True(EngineHost.RunUntil(() => erm.rankingWindow.openFlag, 600));
		EngineHost.RunFrames(1);
		Assert.True(AndroidBackButtonCustom.EventRankingFlag);

		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.RunFrames(1);
		Assert.False(erm.rankingWindow.openFlag);
		Assert.True(EngineHost.RunUntil(() => !AndroidBackButtonCustom.EventRankingFlag, 60));
	}
}
