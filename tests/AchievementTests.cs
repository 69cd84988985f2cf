/*
 * Tests the achievement list, milestone detection, the unlock popup and the records and trophy
 * window against a booted game. CatManager's counters are static, so the constructor zeroes them
 * before each test. Dispose sets StrokeNum and EatNum back to -1 and LoveMaxNum to 0, so the next
 * test starts from those values. Each window is built inactive with its row templates and
 * activated for one frame, and its rows are read from the component's lists or from its children.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The achievements (AchieveManager, AchieveBase, AchiveUnlockManage), the records and trophies (RecordManager).</summary>
public class AchievementTests : TestHost
{

	/// <summary>
	/// xUnit creates a new instance for each test, so these counters are zeroed before every test.
	/// </summary>
	public AchievementTests()
	{
		CatManager.StrokeNum = 0;
		CatManager.EatNum = 0;
		CatManager.LoveMaxNum = 0;
	}

	public override void Dispose()
	{
		CatManager.StrokeNum = -1;
		CatManager.EatNum = -1;
		CatManager.LoveMaxNum = 0;
		base.Dispose();
	}

	/// <summary>
	/// Unlike the account tests' Set, this also finds public fields.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>The cage's achievement list: the scroll panel with its limits and the row template.</summary>
	static AchieveManager Achievements()
	{
		// The list's bottom limit sits 3000 units below the top. The single AchieveBase under the
		// panel is the row template, and achieveFrameList is read after the frame run on
		// activation.
		var go = Inactive("AchieveManager");
		var manager = go.AddComponent<AchieveManager>();
		manager.achieveWindow = Window(go, "Window");
		manager.getItemWindow = Window(go, "GetItemWindow");
		manager.getItemSprite = Add<UISprite>(go, "GetItemSprite");
		manager.achieveNumObjectList = new List<GameObject> { Child(go, "New") };
		manager.achieveNumLabelList = new List<UILabel> { Add<UILabel>(go, "NewNum") };
		var panel = Add<UIPanel>(go, "Panel");
		Set(manager, "panel", panel);
		Set(manager, "limitTop", Child(go, "LimitTop"));
		var bottom = Child(go, "LimitBottom");
		bottom.transform.localPosition = new Vector3(0f, -3000f, 0f);
		Set(manager, "limitBottom", bottom);
		var row = Add<AchieveBase>(panel.gameObject, "Achieve");
		row.achieveManager = manager;
		row.itemSprite = Add<UISprite>(row.gameObject, "Item");
		row.itemLabel = Add<UILabel>(row.gameObject, "ItemNum");
		row.conditionLabel = Add<UILabel>(row.gameObject, "Condition");
		row.conditionNumLabel = Add<UILabel>(row.gameObject, "ConditionNum");
		row.getButton = Child(row.gameObject, "GetButton");
		row.getButtonLabel = Add<UILabel>(row.getButton, "Label");
		row.clearSprite = Add<UISprite>(row.gameObject, "Clear");
		manager.achieveBase = row;
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return manager;
	}

	/// <summary>
	/// Gives, for example, "Stroke 0 10/10": type, milestone id and the progress label.
	/// </summary>
	static string Shown(AchieveBase row)
	{
		return row.achieve.achieveType + " " + row.achieve.id + " " + row.conditionNumLabel.text;
	}

	[Fact]
	public void ListPutsClaimableFirstAndAClaimMovesToTheNextMilestone()
	{
		Boot();
		EngineHost.LoadScene("Cage");
		var data = SaveData.instance.data;
		CatManager.StrokeNum = 35;
		CatManager.EatNum = 2;
		data.totalLoginDay = 3;
		int diamonds = data.diamondPoint;
		var manager = Achievements();
		var rows = manager.achieveFrameList;
		// Each table's first milestone: reached and unclaimed ones first.
		Assert.Equal(10, rows.Count);
		Assert.Equal(new[] { "Stroke 0 10/10", "LoginDay 0 3/3", "Eat 0 2/3" }, rows.Take(3).Select(Shown));
		Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => r.getButton.activeSelf));
		Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => r.clearSprite.gameObject.activeSelf));
		Assert.Equal("diamond", rows[0].itemSprite.spriteName);
		Assert.Equal("x3", rows[1].itemLabel.text);
		Assert.Equal(LocalizationCustom.Get("289"), rows[0].conditionLabel.text);
		Assert.True(manager.achieveNumObjectList[0].activeSelf);
		Assert.Equal("2", manager.achieveNumLabelList[0].text);

		// The get button: the diamond, and the next stroke milestone (30), reached too.
		rows[0].SendMessage("GetAchieveItem");
		// Claiming gives one diamond and advances strokeAchieveId to 1. A row for the next stroke
		// milestone (30) is added, making 11 rows. At 35 strokes it is reached too, so it leads
		// the list.
		Assert.Equal(diamonds + 1, data.diamondPoint);
		Assert.Equal(1, data.strokeAchieveId);
		Assert.True(manager.getItemWindow.openFlag);
		Assert.Equal("diamond", manager.getItemSprite.spriteName);
		Assert.Equal(11, rows.Count);
		Assert.Equal(new[] { "Stroke 1 30/30", "LoginDay 0 3/3", "Eat 0 2/3" }, rows.Take(3).Select(Shown));
		// The claimed one last, stamped, without its button.
		Assert.Equal("Stroke 0 10/10", Shown(rows[10]));
		Assert.Equal("get_stamp", rows[10].itemSprite.spriteName);
		Assert.Equal("", rows[10].itemLabel.text);
		Assert.False(rows[10].getButton.activeSelf);
		Assert.Equal("2", manager.achieveNumLabelList[0].text);

		// The next one too; then the stroke table waits at 100.
		rows[0].SendMessage("GetAchieveItem");
		// The second claim advances the stroke table to 100. At 35/100 that row has no button, and
		// the new count drops to 1.
		Assert.Equal(diamonds + 2, data.diamondPoint);
		Assert.Equal(2, data.strokeAchieveId);
		Assert.Equal("LoginDay 0 3/3", Shown(rows[0]));
		Assert.False(rows.Single(r => Shown(r) == "Stroke 2 35/100").getButton.activeSelf);
		Assert.Equal("1", manager.achieveNumLabelList[0].text);
	}

	[Fact]
	public void MilestonesAreReachedExactlyAtTheirThresholdsAndPopUp()
	{
		// A counter landing on a threshold, not passing it.
		Assert.Null(AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 9));
		// CheckAchieve returns a milestone only when the count equals its threshold. 9 and 11 give
		// null, 10 gives id 0, 30 gives id 1, and 3000000 gives id 24, with nothing past it.
		Assert.Equal(0, AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 10).id);
		Assert.Null(AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 11));
		Assert.Equal(1, AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 30).id);
		Assert.Equal(24, AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 3000000).id);
		Assert.Null(AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, 3000001));
		Assert.Equal(0, AchieveManager.CheckAchieve(AchieveManager.AchieveType.Eat, 3).id);
		Assert.Null(AchieveManager.CheckAchieve(AchieveManager.AchieveType.Love, 1));

		Boot();
		EngineHost.LoadScene("Cage");
		var data = SaveData.instance.data;
		// Play time counts whole hours: a second short of three hours is two.
		data.playTime = 3 * 3600 - 1;
		// 3 × 3600 − 1 = 10799 seconds is 2.9997 hours, which is counted as 2.
		var manager = Achievements();
		Assert.Contains("PlayTime 0 2/3", manager.achieveFrameList.Select(Shown));

		var go = Inactive("AchiveUnlock");
		var unlock = go.AddComponent<AchiveUnlockManage>();
		unlock.unlockWindow = Window(go, "Window");
		unlock.unlockItemSprite = Add<UISprite>(go, "Item");
		unlock.unlockItemName = Add<UILabel>(go, "Name");
		unlock.unlockPowerText = Add<UILabel>(go, "Text");
		unlock.achieveManager = manager;
		go.SetActive(true);
		EngineHost.RunFrames(1);

		// The 30th stroke, as the bird reports it: the popup, and the list now shows the milestone reached.
		CatManager.StrokeNum = 30;
		// Play time is raised to exactly three hours before the popup. The list that refreshes
		// with it then shows PlayTime 3/3 among its first two rows.
		data.playTime = 3 * 3600;
		var reached = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Stroke, CatManager.StrokeNum);
		unlock.UnlockAchieve(reached.achieveType, reached.conditionNum, reached.itemCategory, reached.itemId, reached.itemNum);
		Assert.True(unlock.unlockWindow.openFlag);
		Assert.Equal("diamond", unlock.unlockItemSprite.spriteName);
		Assert.Equal("x1", unlock.unlockItemName.text);
		// The stroke milestone's text is localized "453" and is limited to a single line.
		Assert.Equal(LocalizationCustom.Get("453"), unlock.unlockPowerText.text);
		Assert.Equal(1, unlock.unlockPowerText.maxLineCount);
		var shown = manager.achieveFrameList.Select(Shown).ToList();
		Assert.Equal("Stroke 0 10/10", shown[0]);
		Assert.Contains("PlayTime 0 3/3", shown.Take(2));

		// A meal milestone has its own text.
		var eaten = AchieveManager.CheckAchieve(AchieveManager.AchieveType.Eat, 10);
		// An Eat milestone at 10 meals shows localized text "700" instead.
		unlock.UnlockAchieve(eaten.achieveType, eaten.conditionNum, eaten.itemCategory, eaten.itemId, eaten.itemNum);
		Assert.Equal(LocalizationCustom.Get("700"), unlock.unlockPowerText.text);
	}

	/// <summary>The records window: the two tabs with their filters, the row templates, the scroll colliders.</summary>
	static RecordManager Records()
	{
		// The drag camera starts at y −400; the test expects 0 once the window is open. The record
		// template sits at y 200 with 50-unit rows, and the trophy template at y 300 with 80-unit
		// rows. Both scroll colliders start at y-scale 2.
		var go = Inactive("Record");
		var records = go.AddComponent<RecordManager>();
		records.draggableCamera = Add<Camera>(go, "DragCamera");
		records.draggableCamera.transform.localPosition = new Vector3(0f, -400f, 0f);
		records.recordTabFilter = Child(go, "RecordTabFilter");
		records.trophyTabFilter = Child(go, "TrophyTabFilter");
		records.recordWindow = Child(go, "RecordWindow");
		records.trophyWindow = Child(go, "TrophyWindow");
		var record = Add<RecordIndex>(records.recordWindow, "RecordIndex");
		record.transform.localPosition = new Vector3(0f, 200f, 0f);
		record.titleText = Add<UILabel>(record.gameObject, "Title");
		record.valueText = Add<UILabel>(record.gameObject, "Value");
		records.recordIndexOriginal = record;
		records.recordIndexHeight = 50f;
		var trophy = Add<TrophyIndex>(records.trophyWindow, "TrophyIndex");
		trophy.transform.localPosition = new Vector3(0f, 300f, 0f);
		trophy.titleText = Add<UILabel>(trophy.gameObject, "Title");
		trophy.trophy = Add<UISprite>(trophy.gameObject, "Trophy");
		records.trophyIndexOriginal = trophy;
		records.trophyIndexHeight = 80f;
		records.cameraDragCollider_record = Add<UIDragCamera>(records.recordWindow, "DragCollider");
		records.cameraDragCollider_trophy = Add<UIDragCamera>(records.trophyWindow, "DragCollider");
		records.cameraDragCollider_record.transform.localScale = new Vector3(1f, 2f, 1f);
		records.cameraDragCollider_trophy.transform.localScale = new Vector3(1f, 2f, 1f);
		go.SetActive(true);
		EngineHost.RunFrames(1);
		return records;
	}

	[Fact]
	public void RecordsShowThePlayersFiguresAndTheTrophiesReached()
	{
		Boot();
		// A launch is a login.
		Assert.Equal(1, SaveData.instance.data.loginTotal);
		// Each boot counts as a login: 1 after the first boot, 2 after the restart.
		Restart();
		EngineHost.PersistentDataPath = dataPath;
		Boot();
		var data = SaveData.instance.data;
		Assert.Equal(2, data.loginTotal);
		data.playTime = 3725.4f;
		data.loginTotal = 5;
		data.endressScore = 4321;
		for (int i = 0; i < 12; i++)
		{
			data.stageStars.Add(3);
		}
		var records = Records();

		var rows = records.recordWindow.GetComponentsInChildren<RecordIndex>();
		Assert.Equal(new[] { "Play time", "Logins", "Clear stage", "Endless score" }, rows.Select(r => r.titleText.text));
		// 3725.4 seconds shows as "01:02:05", with the fraction dropped. Twelve entries in
		// stageStars give 12 cleared stages. Rows step down from the template's y of 200 by the
		// 50-unit row height.
		Assert.Equal(new[] { "01:02:05", "5", "12", "4321" }, rows.Select(r => r.valueText.text));
		Assert.Equal(new[] { 200f, 150f, 100f, 50f }, rows.Select(r => r.transform.localPosition.y));
		// Play time goes on while the window is open.
		data.playTime = 3600f * 26 + 1f;
		// 26 h + 1 s shows with a day prefix, "1.02:00:01", matching TimeSpan's default format.
		// The label is refreshed each frame.
		EngineHost.RunFrames(1);
		Assert.Equal("1.02:00:01", rows[0].valueText.text);

		// The record tab is shown; the trophies are ready behind theirs.
		Assert.True(records.recordWindow.activeSelf);
		Assert.False(records.trophyWindow.activeSelf);
		Assert.True(records.trophyTabFilter.activeSelf);
		Assert.False(records.recordTabFilter.activeSelf);
		Assert.Equal(Vector3.zero, records.draggableCamera.transform.localPosition);
		records.SendMessage("SwitchTab", "Trophy");
		Assert.True(records.trophyWindow.activeSelf);
		Assert.False(records.recordWindow.activeSelf);
		Assert.True(records.recordTabFilter.activeSelf);

		var trophies = records.trophyWindow.GetComponentsInChildren<TrophyIndex>();
		Assert.Equal(45, trophies.Length);
		// Reached trophies have alpha 1. A play time of 3725 s reaches the one-hour trophy, 5
		// logins reach 3 and 5, and 12 stages reach 3, 5 and 10; "15 stage clear" stays at 0.3.
		var reached = trophies.Where(t => t.trophy.color.a == 1f).Select(t => t.titleText.text);
		Assert.Equal(new[] { "1 hour play", "3 logins", "5 logins", "3 stage clear", "5 stage clear", "10 stage clear" }, reached);
		Assert.Equal(0.3f, trophies.Single(t => t.titleText.text == "15 stage clear").trophy.color.a, 3);
		// Each list is spaced by its own row height, and each scroll collider sized for its own rows.
		Assert.Equal(new[] { 300f, 220f, 140f }, trophies.Take(3).Select(t => t.transform.localPosition.y));
		Assert.Equal(2f + 4f, records.cameraDragCollider_record.transform.localScale.y);
		Assert.Equal(2f + 45f, records.cameraDragCollider_trophy.transform.localScale.y);
	}
}
