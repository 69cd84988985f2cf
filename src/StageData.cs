// Own code: StageData, the normal stage table (Resources/StageData.txt) and the stage being tried, played from a user or set by an event.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The normal stages. A table is text in the stage editor's export format (CreateStageModeManager):
/// each stage is 17 quoted fields, each followed by a comma; a field may be several quoted pieces
/// joined by '+' (the board, one 9-cell row a piece, 11 rows with the two all-'g' border rows).
/// </summary>
public static class StageData {
	/// <summary>Field of a stage record. The fields between Time and Blocks are not read in src.</summary>
	public enum DataOffset {
		BlockColorTotal = 0,	// ブロックの色数
		TouchTotal = 1,			// 手数 (0 = none)
		Time = 2,				// 制限時間(秒) (0 = none)
		Blocks = 16,			// 盤面 99文字
	}

	const int FieldTotal = 17;
	const string TableName = "StageData";

	/// <summary>The normal stage being played or shown, from 1.</summary>
	public static int stageNumber = 1;
	/// <summary>The event's endless stage (SetEventStageData) is played instead of a table stage.</summary>
	public static bool EndlessEventFlag = false;

	static List<string[]> table;
	static string[] tryStage;
	static string[] createStage;
	static string[] eventStage;

	/// <summary>Number of stages in the normal table.</summary>
	public static int stageTotal {
		get { return Table.Count; }
	}

	/// <summary>The event and weekday worlds have no map of their own: they use the old map.</summary>
	public static bool OldMapFlag {
		get { return WorldManager.worldMode != WorldManager.Mode.Normal && WorldManager.worldMode != WorldManager.Mode.Difficult; }
	}

	/// <summary>The stage event's map (Event1), whose icons hold treasures and birds.</summary>
	public static bool OldMapEventFlag {
		get { return WorldManager.worldMode == WorldManager.Mode.Event1; }
	}

	static List<string[]> Table {
		get {
			if (table == null) {
				table = Load(TableName);
			}
			return table;
		}
	}

	/// <summary>
	/// One field of stage index (from 0). The stage being tried in the editor (TryFlag), a user's
	/// stage (CreateFlag) and the event's endless stage come before the table.
	/// </summary>
	public static string Get(int index, DataOffset offset) {
		string[] special = SpecialStage();
		if (special != null) {
			return special[(int)offset];
		}
		return Table[index][(int)offset];
	}

	/// <summary>The stage that replaces the table's, or null when a table stage is played.</summary>
	public static string[] SpecialStage() {
		if (StageModeManager.TryFlag && tryStage != null) {
			return tryStage;
		}
		if (StageModeManager.CreateFlag && createStage != null) {
			return createStage;
		}
		if (EndlessEventFlag && eventStage != null) {
			return eventStage;
		}
		return null;
	}

	/// <summary>The stage the editor exported, played while StageModeManager.TryFlag is set.</summary>
	public static void SetTryStageData(string data) {
		tryStage = Parse(data)[0];
	}

	/// <summary>A user's stage, played while StageModeManager.CreateFlag is set.</summary>
	public static void SetCreateStageData(string data) {
		createStage = Parse(data)[0];
	}

	/// <summary>
	/// The event's endless stage: colours, seconds, and a height x width board of plain blocks in
	/// the middle of the 9x9 board (the rest has no cells). No touch limit.
	/// </summary>
	public static void SetEventStageData(int blockColorTotal, int time, int height, int width) {
		string[] stage = new string[FieldTotal];
		for (int i = 0; i < FieldTotal; i++) {
			stage[i] = "0";
		}
		stage[(int)DataOffset.BlockColorTotal] = blockColorTotal.ToString();
		stage[(int)DataOffset.Time] = time.ToString();

		int top = (9 - height) / 2;
		int left = (9 - width) / 2;
		StringBuilder blocks = new StringBuilder("ggggggggg");
		for (int y = 0; y < 9; y++) {
			for (int x = 0; x < 9; x++) {
				bool inside = y >= top && y < top + height && x >= left && x < left + width;
				blocks.Append(inside ? '0' : 'g');
			}
		}
		blocks.Append("ggggggggg");
		stage[(int)DataOffset.Blocks] = blocks.ToString();
		eventStage = stage;
	}

	/// <summary>The stages of the table TextAsset name.</summary>
	public static List<string[]> Load(string name) {
		TextAsset asset = Resources.Load(name, typeof(TextAsset)) as TextAsset;
		if (asset == null) {
			Debug.LogError("StageData: stage table " + name + " is missing");
			return new List<string[]>();
		}
		return Parse(asset.text);
	}

	/// <summary>Stages of export-format text: quoted pieces, '+' joins, ',' ends a field.</summary>
	public static List<string[]> Parse(string text) {
		List<string[]> stages = new List<string[]>();
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		int i = 0;
		while (i < text.Length) {
			char c = text[i];
			if (c == '"') {
				int end = text.IndexOf('"', i + 1);
				field.Append(text, i + 1, end - i - 1);
				i = end + 1;
				continue;
			}
			if (c == ',') {
				fields.Add(field.ToString());
				field.Length = 0;
				if (fields.Count == FieldTotal) {
					stages.Add(fields.ToArray());
					fields.Clear();
				}
			}
			// '+' and white space only join pieces
			i++;
		}
		return stages;
	}
}
