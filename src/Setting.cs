// Own code: Setting, the player's display settings, kept in PlayerPrefs.
using UnityEngine;

/// <summary>
/// SettingNameDispFlag: whether the bird list shows each bird's name (on until the settings
/// screen stores 0 under SettingNameDispFlag).
/// </summary>
public static class Setting {
	const string SettingNameDispKey = "SettingNameDispFlag";

	public static bool SettingNameDispFlag {
		get {
			return PlayerPrefs.GetInt(SettingNameDispKey, 1) == 1;
		}
	}
}
