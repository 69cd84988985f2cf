// Own code: GuildManager, creates the player's guild on the game server (URL.GuildGen).
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// GuildGen asks the server for a new guild with the given name, led by this device's user. On
/// success guildId and guildName hold the new guild; the server refuses (error_code 1) a user who
/// is already in a guild.
/// </summary>
public class GuildManager : MonoBehaviour {
	public int guildId = 0;			// 所属ギルド（0なら未所属）
	public string guildName;

	[System.Serializable]
	public class GuildGenResult {
		[System.Serializable]
		public class Guild {
			public int guild_id;
			public string guild_name;
		}
		public int error_code;
		public Guild guild;
	}

	public void GuildGen(string name) {
		JsonOperation jo = JsonManager.Create(URL.GuildGen, GuildGenSuccess, GuildGenFailure, null,
			"device_id", Global.deviceId,
			"guild_name", name);
		if(jo != null) {
			jo.Start();
		}
	}

	void GuildGenSuccess(JsonOperation jo) {
		GuildGenResult result = jo.GetJson<GuildGenResult>();
		if(result == null || result.error_code != 0 || result.guild == null) {
			Debug.Log("GuildGen refused: " + (result == null ? "no answer" : "error_code " + result.error_code));
			return;
		}
		guildId = result.guild.guild_id;
		guildName = result.guild.guild_name;
	}

	void GuildGenFailure(JsonOperation jo) {
		Debug.Log("GuildGen failed: network error");
	}
}
