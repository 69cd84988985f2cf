// Own code: RankingManager, the ranking screen's shared state and the cage-level score it sends to the game server.
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// The ranking screen itself is not among the files; what the other screens use of it is here.
/// </summary>
public static class RankingManager {
	/// <summary>
	/// True when the ranking screen was entered from the stage select (Header's ranking button),
	/// cleared again by the mode select.
	/// </summary>
	public static bool stageSelectToRankingFlag = false;

	/// <summary>
	/// The badge ranking (URL.LoadBadgeRankingList, same shape as the weekly ranking) once loaded;
	/// null means it must be loaded again. The event screens clear it with their own caches.
	/// </summary>
	public static WeeklyEventRankingManager.RankListEvent badgeRankList = null;

	/// <summary>
	/// Sends the cage (training) level as the player's score on the level ranking
	/// (URL.InsertUserScore, user_value01). Called on each level up.
	/// </summary>
	public static void SetScoreCageLevel() {
		int level = TrainingLevelManager.ChangeLevelNum();
		JsonOperation jo = JsonManager.Create(URL.InsertUserScore, null, null, null, new string[] {
			"device_id", Global.deviceId,
			"user_value01", level.ToString(),
			"user_value02", "0",
			"user_value03", "0",
			"user_value04", "0",
			"user_value05", "0",
			"login_datetime", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
		if(jo != null) {
			jo.Start();
		}
	}
}
