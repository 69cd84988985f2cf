// Own code: the game's text table (Resources/localization.txt), read in the device's language.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts and language-dependent asset names by key. The table is the TextAsset "localization":
/// one line a key, tab-separated "key, Japanese, English" ("\n" in a text is a line break, a line
/// starting with # is a comment). The language is the device's: Japanese, else English.
/// </summary>
public static class LocalizationCustom {
	/// <summary>
	/// Where a text is shown: a label (Normal) or a button. Both kinds read the same row.
	/// </summary>
	public enum LocalizeType {
		Normal,
		Button,
	}

	const string TableName = "localization";

	/// <summary>key → { Japanese, English }; loaded on first use.</summary>
	static Dictionary<string, string[]> table;

	/// <summary>
	/// True when texts are shown in Japanese, i.e. the device's language is Japanese.
	/// </summary>
	public static bool Japanese(LocalizeType type = LocalizeType.Normal) {
		return Application.systemLanguage == SystemLanguage.Japanese;
	}

	/// <summary>
	/// The text of key in the current language. A null or empty key gives an empty string; a key
	/// that the table lacks gives the key itself.
	/// </summary>
	public static string Get(string key, LocalizeType type = LocalizeType.Normal) {
		if(string.IsNullOrEmpty(key)) {
			return string.Empty;
		}
		if(table == null) {
			table = Load();
			if(table == null) {
				return key;
			}
		}
		string[] texts;
		if(!table.TryGetValue(key, out texts)) {
			Debug.Log("LocalizationCustom: no text for key " + key);
			return key;
		}
		return Japanese(type) ? texts[0] : texts[1];
	}

	static Dictionary<string, string[]> Load() {
		TextAsset asset = Resources.Load(TableName, typeof(TextAsset)) as TextAsset;
		if(asset == null) {
			Debug.LogError("LocalizationCustom: text table " + TableName + " is missing");
			return null;
		}
		Dictionary<string, string[]> result = new Dictionary<string, string[]>();
		foreach(string rawLine in asset.text.Split('\n')) {
			string line = rawLine.TrimEnd('\r');
			if(line.Length == 0 || line[0] == '#') {
				continue;
			}
			string[] columns = line.Split('\t');
			if(columns.Length < 3) {
				Debug.LogError("LocalizationCustom: bad line in " + TableName + ": " + line);
				continue;
			}
			result[columns[0]] = new string[] { columns[1].Replace("\\n", "\n"), columns[2].Replace("\\n", "\n") };
		}
		return result;
	}
}
