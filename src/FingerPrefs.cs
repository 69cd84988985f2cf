// Own code: FingerPrefs, the pointing-finger hints on the header's buttons, each kept shown in PlayerPrefs until its button is used.
using UnityEngine;

/// <summary>
/// One hint per button. A hint shows from the first run until ClearAt is called for it (the
/// player opened that button once), and stays cleared from then on.
/// </summary>
public static class FingerPrefs {
	/// <summary>
	/// The buttons with a hint, in the order the hints come forward. None is GetActiveFingerPrefsKey's
	/// answer when every hint is cleared.
	/// </summary>
	public enum FingerType {
		NormalEvent,
		WeeklyEvent,
		BattleEvent,
		GuildEvent,
		Difficlt,
		None,
	}

	const string KeyPrefix = "FingerPrefs_";

	static string Key(FingerType type) {
		return KeyPrefix + type;
	}

	/// <summary>True while the hint of type is still to be shown.</summary>
	public static bool GetFingerPrefsKey(FingerType type) {
		if(type == FingerType.None) {
			return false;
		}
		return PlayerPrefs.GetInt(Key(type), 0) == 0;
	}

	/// <summary>Clears the hint of type for good.</summary>
	public static void ClearAt(FingerType type) {
		if(type == FingerType.None || !GetFingerPrefsKey(type)) {
			return;
		}
		PlayerPrefs.SetInt(Key(type), 1);
	}

	/// <summary>The first hint, in FingerType order, that is still shown; None when all are cleared.</summary>
	public static FingerType GetActiveFingerPrefsKey() {
		for(FingerType type = FingerType.NormalEvent; type < FingerType.None; type++) {
			if(GetFingerPrefsKey(type)) {
				return type;
			}
		}
		return FingerType.None;
	}
}
