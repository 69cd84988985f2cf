using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The stage editor as the host builds its scene ("CreateStage" here; no file names it):
/// CreateStageModeManager with its labels and windows, CreateBlockManager with its cell template,
/// the palettes, and the try button that sends SendActionTestStage and loads "Stage".
/// </summary>
public class EditorTests : StageHost
{
	static CreateStageModeManager editor;
	static CreateBlockManager cells;
	static readonly Dictionary<int, Palette> palettes = new Dictionary<int, Palette>();
	static MessageWindow errorWindow;
	static MessageWindow tryWindow;
	static TouchMessage tryButton;

	public EditorTests()
	{
		CreateStageModeManager.createStageData = null;
		// A player who has played the first stage.
		SaveData.instance.data.stageStars.Add(3);
		EngineHost.RegisterScene("CreateStage", BuildEditor);
	}

	internal static void BuildEditor()
	{
		GameObject root = Inactive("UI Root");
		editor = Child("CreateStageModeManager", root.transform).AddComponent<CreateStageModeManager>();
		cells = Child("CreateBlockManager", root.transform).AddComponent<CreateBlockManager>();
		editor.blockManager = cells;

		GameObject cell = Child("Bubble", cells.transform);
		cell.transform.localPosition = new Vector3(-208f, 208f, 0f);
		CreateBlock block = cell.AddComponent<CreateBlock>();
		block.sprite = Sprite("Sprite", cell.transform);
		block.backGround = Sprite("Background", cell.transform);
		block.flontSprite = Sprite("Front", cell.transform);
		block.plateSprite = Sprite("Plate", cell.transform);
		cells.blockBase = block;

		GameObject hud = Child("HUD", root.transform);
		Set(editor, "blockNumLabel", Label("BlockNum", hud.transform));
		Set(editor, "restTouchLabel", Label("RestTouch", hud.transform));
		foreach (string goal in new[] { "clearPanelNum", "clearBlockNum", "clearFlowerNum" })
		{
			GameObject icon = Child(goal, hud.transform);
			Set(editor, goal, icon);
			Set(editor, goal + "Label", Label("Label", icon.transform));
		}
		MessageWindow touchWindow = Window("RestTouchWindow", root.transform);
		Set(editor, "inputRestTouchWindow", touchWindow);
		Set(editor, "inputRestTouchLabel", Child("Input", touchWindow.transform).AddComponent<UIInput>());
		errorWindow = Window("ErrorWindow", root.transform);
		editor.errorWindow = errorWindow;
		editor.errorLabel = errorWindow.textMesh;
		tryWindow = Window("TryWindow", root.transform);
		editor.tryMessageWindow = tryWindow;
		tryButton = Child("TryButton", tryWindow.transform).AddComponent<TouchMessage>();
		tryButton.sendObjects.Add(new TouchMessage.SendObject { sendObject = editor.gameObject, methodName = "SendActionTestStage" });
		tryButton.nextSceneName = "Stage";

		// The palette: plain, plate, clear block, hole.
		foreach (int mode in new[] { 0, 1, 23, 12 })
		{
			Palette palette = Child("Palette" + mode, hud.transform).AddComponent<Palette>();
			palette.mode = mode;
			palette.check = Sprite("Check", palette.transform);
			palettes[mode] = palette;
		}
		root.SetActive(true);
	}

	void Paint(int mode, params (int, int)[] at)
	{
		palettes[mode].gameObject.SendMessage("OnClick");
		foreach ((int y, int x) in at)
		{
			cells.blocks[y, x].gameObject.SendMessage("OnClick");
		}
	}

	/// <summary>The action categories the server received, once there are count of them.</summary>
	List<string> ActionCategories(int count)
	{
		Assert.True(EngineHost.RunUntil(() => Sent().Count >= count, 600));
		return Sent();
	}

	List<string> Sent()
	{
		return server.Requests.FindAll(r => r.Path.EndsWith("history/insertUserAction_2")).ConvertAll(r => r.Form["action_category"]);
	}

	[Fact]
	public void AStagePaintedExportedAndTriedPlaysOnTheBoard()
	{
		Random.InitState(1);
		EngineHost.LoadScene("CreateStage");
		EngineHost.Step();
		// The editor opens on the current stage (stage 1: nine plates, 15 touches).
		Assert.Equal(new[] { "1" }, ActionCategories(1));
		Assert.Equal(9, CreateBlock.clearPanelNum);
		Assert.Equal("X9", Get<UILabel>("clearPanelNumLabel").text);
		Assert.Equal("15", Get<UILabel>("restTouchLabel").text);

		// Paint: a clear block at the top, a hole row at the bottom, one plate taken off (tapping
		// a cell in the selected mode again clears it).
		Paint(23, (1, 4));
		Paint(12, (9, 0), (9, 1), (9, 2), (9, 3), (9, 5), (9, 6), (9, 7), (9, 8));
		Paint(1, (5, 4));
		EngineHost.Step();
		Assert.True(palettes[1].check.gameObject.activeSelf);
		Assert.False(palettes[23].check.gameObject.activeSelf);
		Assert.Equal(new[] { 8, 1 }, new[] { CreateBlock.clearPanelNum, CreateBlock.clearBlockNum });
		editor.RestTouchWindowOpen();
		Get<UIInput>("inputRestTouchLabel").value = "12";
		editor.RestTouchWindowClose();

		editor.gameObject.SendMessage("ExportStage");
		EngineHost.Step();
		Assert.True(tryWindow.openFlag);
		Assert.False(errorWindow.openFlag);
		Assert.Equal("12", StageData.Get(0, StageData.DataOffset.TouchTotal));
		Assert.Equal(CreateStageModeManager.createStageData, PlayerPrefs.GetString("read_create_stage_key"));

		// Trying it plays it on the board.
		tryButton.gameObject.SendMessage("OnClick");
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "Stage" && stage.CanTouch(), 60 * 15));
		Assert.Equal(new[] { "1", "2" }, ActionCategories(2));
		Assert.Equal(12, stage.restTouch);
		Assert.Equal(8, board.plateTotal);
		Assert.Equal(1, board.clearBlockExist);
		Assert.Equal(BlockManager.Type.ClearBlock, Type(0, 4));
		Assert.Equal(BlockManager.Type.Empty, Type(8, 0));
		Assert.Equal(BlockManager.Type.Normal, Type(8, 4));
		Assert.Equal(0, board.blocks[4, 4].plateLife);
		Assert.Equal(1, board.blocks[3, 3].plateLife);
		PlayHint();
		Assert.Equal(11, stage.restTouch);
		NoExceptions();
	}

	[Fact]
	public void ExportRefusesAStageWithNoTouchesGoalOrRoomAndEndSavesAnyway()
	{
		EngineHost.LoadScene("CreateStage");
		EngineHost.Step();
		var refusals = new List<string>();
		void Export()
		{
			editor.gameObject.SendMessage("ExportStage");
			refusals.Add(errorWindow.openFlag ? editor.errorLabel.text : null);
			errorWindow.openFlag = false;
			EngineHost.RunFrames(30);
		}

		editor.restTouch = 0;
		Export();
		editor.restTouch = 10;
		cells.gameObject.SendMessage("Clear");
		Export();
		// A clear block with only holes below it can never be taken.
		Paint(23, (8, 4));
		Paint(12, (9, 4));
		Export();
		Assert.Equal(new[] { LocalizationCustom.Get("631"), LocalizationCustom.Get("632"), LocalizationCustom.Get("633") }, refusals);
		Assert.False(tryWindow.openFlag);
		Assert.Null(CreateStageModeManager.createStageData);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("read_create_stage_key", string.Empty));

		// End keeps it as it is and goes back to the stage select; the editor opens on it next time.
		editor.gameObject.SendMessage("End");
		Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveScene == "StageSelect000", 600));
		Assert.Contains("\"ggggggggg\"+\n\"000000000\"+\n", PlayerPrefs.GetString("read_create_stage_key"));
		EngineHost.LoadScene("CreateStage");
		EngineHost.Step();
		Assert.Equal(23, cells.blocks[8, 4].blockmode);
		Assert.Equal(12, cells.blocks[9, 4].blockmode);
		Assert.Equal(0, CreateBlock.clearPanelNum);
		Assert.Equal("10", Get<UILabel>("restTouchLabel").text);
		NoExceptions();
	}

	T Get<T>(string field)
	{
		return (T)typeof(CreateStageModeManager).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
	}
}
