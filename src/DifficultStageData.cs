// Own code: DifficultStageData, the difficult stage table (Resources/DifficultStageData.txt).
using System.Collections.Generic;

/// <summary>
/// The difficult stages, in StageData's format; the difficult world keeps its own stage number.
/// </summary>
public static class DifficultStageData {
	const string TableName = "DifficultStageData";

	/// <summary>The difficult stage being played or shown, from 1.</summary>
	public static int stageNumber = 1;

	static List<string[]> table;

	static List<string[]> Table {
		get {
			if (table == null) {
				table = StageData.Load(TableName);
			}
			return table;
		}
	}

	/// <summary>Number of difficult stages.</summary>
	public static int stageTotal {
		get { return Table.Count; }
	}

	/// <summary>One field of difficult stage index (from 0).</summary>
	public static string Get(int index, StageData.DataOffset offset) {
		return Table[index][(int)offset];
	}
}
