// Own code: Event1StageData, the stage event's tables (Resources/Event1StageData<EventDataNo>.txt).
using System.Collections.Generic;

/// <summary>
/// The stages of the stage event's map, in StageData's format. The server names the event's set
/// (EventDataNo); each set is its own table. The event and weekday worlds play them.
/// </summary>
public static class Event1StageData {
	const string TableName = "Event1StageData";

	/// <summary>The event's stage set, from the server's event settings (eventState01).</summary>
	public static int EventDataNo = 1;
	/// <summary>The event stage being played or shown, from 1.</summary>
	public static int stageNumber = 1;

	static List<string[]> table;
	static int tableNo;

	static List<string[]> Table {
		get {
			if (table == null || tableNo != EventDataNo) {
				table = StageData.Load(TableName + EventDataNo);
				tableNo = EventDataNo;
			}
			return table;
		}
	}

	/// <summary>Number of stages in the current set.</summary>
	public static int stageTotal {
		get { return Table.Count; }
	}

	/// <summary>One field of event stage index (from 0).</summary>
	public static string Get(int index, StageData.DataOffset offset) {
		return Table[index][(int)offset];
	}
}
