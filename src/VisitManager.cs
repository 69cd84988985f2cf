// Own code: VisitManager, visiting another player's cage: the cage the server keeps for them (friend/loadUserOuchiInfo) and the strokes and meals given there.
using System.Collections.Generic;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// おうち訪問: the visited cage comes from the server in the shape MainManager sends for the own
/// cage (friend/updateUserOuchiInfo); the Cage scene is then loaded again in visit mode, where
/// CageManager, FurnitureManager and DecorationManager read userOuchiInfo instead of the database.
/// </summary>
public class VisitManager : MonoBehaviour {

	/// <summary>What a visitor did to a bird of the visited cage.</summary>
	public enum StrokeType {
		Stroke,
		Eat,
	}

	/// <summary>One placed item: id, and its position (-9999 = never saved).</summary>
	public class Item {
		public int id;
		public int x = -9999;
		public int y = -9999;
	}

	/// <summary>One caged bird: id, and s = scale in percent (0 = unset).</summary>
	public class Cat {
		public int id;
		public int s;
	}

	/// <summary>
	/// The visited cage. Each piece of furniture is keyed by its category's name in lower case;
	/// trimmer is the perch (止まり木).
	/// </summary>
	public class UserOuchiInfo {
		public int user_id;
		public string user_name;
		public Cat[] cats;
		public Item[] decoration;
		public Item bed;
		public Item bowl;
		public Item pool;
		public Item ground;
		public Item food;
		public Item background;
		public Item fence;
		public Item hurdle;
		public Item wheel;
		public Item slide;
		public Item swing;
		public Item perch;

		public Item trimmer {
			get { return perch; }
		}
	}

	/// <summary>The users who uploaded a cage (friend/loadOuchiUserList).</summary>
	private class OuchiUserList {
		public class User {
			public int user_id;
			public string user_name;
		}
		public List<User> user_list;
	}

	private const string FriendStrokeCategory = "103";	// history/insertUserAction: a stroke or meal given on a visit
	private const string ConnectionFailedTextId = "304";

	public static bool VisitMode;
	public static UserOuchiInfo userOuchiInfo;

	public MessageWindow errorWindow;		// 通信失敗

	/// <summary>
	/// The visited cage's item of this kind, or null when it has none (or nothing is visited).
	/// </summary>
	public static Item GetItemInfo(ORMAccess.CategoryType categoryType) {
		if (userOuchiInfo == null) {
			return null;
		}
		switch (categoryType) {
			case ORMAccess.CategoryType.Bed:		return userOuchiInfo.bed;
			case ORMAccess.CategoryType.Bowl:		return userOuchiInfo.bowl;
			case ORMAccess.CategoryType.Pool:		return userOuchiInfo.pool;
			case ORMAccess.CategoryType.Ground:		return userOuchiInfo.ground;
			case ORMAccess.CategoryType.Food:		return userOuchiInfo.food;
			case ORMAccess.CategoryType.BackGround:	return userOuchiInfo.background;
			case ORMAccess.CategoryType.Fence:		return userOuchiInfo.fence;
			case ORMAccess.CategoryType.Hurdle:		return userOuchiInfo.hurdle;
			case ORMAccess.CategoryType.Wheel:		return userOuchiInfo.wheel;
			case ORMAccess.CategoryType.Slide:		return userOuchiInfo.slide;
			case ORMAccess.CategoryType.Swing:		return userOuchiInfo.swing;
			case ORMAccess.CategoryType.Perch:		return userOuchiInfo.perch;
		}
		return null;
	}

	/// <summary>
	/// 訪問中の撫で・食事: counts it in the day's friendStrokeGetNum and tells the server whose bird
	/// it was (action_state01 = the visited user, action_state02 = the StrokeType).
	/// </summary>
	public static void AddFriendStrokeValue(StrokeType type) {
		if (!VisitMode || userOuchiInfo == null) {
			return;
		}
		SaveData.instance.data.friendStrokeGetNum++;
		JsonOperation jo = JsonManager.Create(URL.InsertUserAction, null, null, null, new string[] {
			"device_id", Global.deviceId,
			"action_category", FriendStrokeCategory,
			"action_state01", userOuchiInfo.user_id.ToString(),
			"action_state02", ((int)type).ToString(),
			"app_ver", "1" });
		if (jo != null) {
			jo.Start();
		}
	}

	/// <summary>
	/// The visit button: visits one of the users who uploaded a cage, drawn at random.
	/// </summary>
	public void VisitRandomUser() {
		JsonOperation jo = JsonManager.Create(URL.LoadOuchiUserList, VisitRandomUserSuccess, ConnectFailure, null,
			"device_id", Global.deviceId);
		if (jo != null) {
			jo.Start();
		}
	}

	private void VisitRandomUserSuccess(JsonOperation jo) {
		OuchiUserList list = jo.GetJson<OuchiUserList>();
		if (list == null || list.user_list == null || list.user_list.Count == 0) {
			ConnectFailure(jo);
			return;
		}
		Visit(list.user_list[Random.Range(0, list.user_list.Count)].user_id);
	}

	/// <summary>
	/// Loads the cage of userId from the server, then the Cage scene in visit mode.
	/// </summary>
	public void Visit(int userId) {
		JsonOperation jo = JsonManager.Create(URL.LoadUserOuchiInfo, VisitSuccess, ConnectFailure, null,
			"device_id", Global.deviceId,
			"user_id", userId.ToString());
		if (jo != null) {
			jo.Start();
		}
	}

	private void VisitSuccess(JsonOperation jo) {
		UserOuchiInfo info = jo.GetJson<UserOuchiInfo>();
		if (info == null) {
			ConnectFailure(jo);
			return;
		}
		userOuchiInfo = info;
		VisitMode = true;
		SceneManager2.instance.Load("Cage");
	}

	/// <summary>
	/// The return button: back to the own cage.
	/// </summary>
	public void ReturnHome() {
		VisitMode = false;
		userOuchiInfo = null;
		SceneManager2.instance.Load("Cage");
	}

	private void ConnectFailure(JsonOperation jo) {
		if (errorWindow == null) {
			return;
		}
		errorWindow.text = LocalizationCustom.Get(ConnectionFailedTextId, LocalizationCustom.LocalizeType.Normal);
		errorWindow.Open();
	}
}
