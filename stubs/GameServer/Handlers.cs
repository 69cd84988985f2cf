// Stand-in for the game server's endpoints: one small method per endpoint group, answering the JSON shapes their callers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>A refusal: the server answers 400 with a plain-text body, so the client's failure path runs.</summary>
	public class Refused
	{
		public string Reason;
		public Refused(string reason) { Reason = reason; }
	}

	/// <summary>The fields of one request.</summary>
	public class Req
	{
		public string Route;
		public Dictionary<string, string> Fields;

		public string this[string key] {
			get {
				string value;
				return Fields.TryGetValue(key, out value) ? value : null;
			}
		}

		public int Int(string key, int otherwise = 0) {
			int value;
			return int.TryParse(this[key], out value) ? value : otherwise;
		}

		/// <summary>The posted fields without device_id.</summary>
		public Dictionary<string, string> Posted() {
			return Fields.Where(p => p.Key != "device_id").ToDictionary(p => p.Key, p => p.Value);
		}
	}

	public class Handlers
	{
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
		const int RankMax = 100;

		readonly Store store;
		readonly JsonObject data;
		readonly Dictionary<string, Func<Req, object>> routes = new Dictionary<string, Func<Req, object>>(StringComparer.OrdinalIgnoreCase);

		public Handlers(Store store, JsonObject data) {
			this.store = store;
			this.data = data;

			// user status, load
			routes["user/updateUserStatus"] = UpdateUserStatus;
			routes["user/loadUserStatusJoin"] = r => UserJson(User(r));

			// device transfer
			routes["device/loadChangeCode"] = LoadChangeCode;
			routes["device/executeDeviceChange"] = ExecuteDeviceChange;

			// invite
			routes["user/loadInviteRewardList"] = r => Obj("invite_num", User(r).InviteNum, "reward_list", data["inviteRewards"]);
			routes["user/submitInviteCode"] = SubmitInviteCode;

			// presents
			routes["user/requestPresentList"] = r => PresentList(r, false);
			routes["user/requestPresentHistory"] = r => PresentList(r, true);
			routes["user/requestPresentItem"] = RequestPresentItem;

			// login bonus, notice, settings the client only reads
			routes["user/checkUtil"] = CheckUtil;
			routes["user/loadInfomation"] = LoadInformation;
			routes["user/loadProductInfo"] = r => data["productInfo"];
			routes["user/loadSaleProductInfo"] = r => data["saleProductInfo"];
			routes["user/loadMstSale2"] = LoadMstSale;
			routes["user/loadGaccaList"] = r => Obj("gacca_list", data["gaccaList"]);
			routes["user/loadWheelGameList"] = r => Obj("game_information_list", data["wheelGameList"]);
			routes["user/loadAdStatus"] = r => Obj("ad_list", data["adStatus"]);

			// logs
			foreach(string route in new[] { "history/insertUserAction", "history/insertUserAction2", "history/insertUserAction_2",
				"history/insertUserItems" }) {
				routes[route] = Log;
			}
			routes["billing/reflectPurchase"] = ReflectPurchase;
			routes["twitter/tweet"] = Tweet;

			// friends' cages
			routes["friend/updateUserOuchiInfo"] = UpdateOuchi;
			routes["friend/loadUserOuchiInfo"] = LoadOuchi;
			routes["friend/loadOuchiUserList"] = OuchiUserList;

			// events: normal (PascalCase replies), weekly, race, No.3, guild (camelCase replies)
			routes["battle/LoadCurrentEvent"] = r => EventInfo("normal", r);
			routes["battle/LoadEventRewards"] = r => EventRewards("normal", r);
			routes["battle/LoadEventUserRank"] = r => EventRanking("normal", r);
			routes["battle/insertEventUserScore"] = r => InsertEventScore("normal", r);
			AddEventRoutes("battle_w", "weekly");
			routes["battle_w/loadEventUserRank"] = r => EventRanking("weekly", r);
			routes["battle_w/insertUserScore"] = r => InsertEventScore("weekly", r);
			AddEventRoutes("battle_r", "race");
			AddEventRoutes("battle_3", "battle");
			routes["guild_2/evInfo"] = r => EventInfo("guild", r);
			routes["guild_2/loadEventRewards"] = r => EventRewards("guild", r);

			// other rankings
			routes["battle/insertUserScore"] = r => InsertScore("battle", 0, r);

			// guilds
			routes["guild_2/gen"] = GuildGen;
		}

		/// <summary>The answer for a route: an object to write as JSON, a Refused, or null for an unknown route.</summary>
		public object Handle(string route, Dictionary<string, string> fields) {
			Func<Req, object> handler;
			if(!routes.TryGetValue(route, out handler)) { return null; }
			return handler(new Req { Route = route, Fields = fields });
		}

		#region helpers

		static Dictionary<string, object> Obj(params object[] keyValues) {
			Dictionary<string, object> obj = new Dictionary<string, object>();
			for(int i = 0; i + 1 < keyValues.Length; i += 2) {
				obj[(string)keyValues[i]] = keyValues[i + 1];
			}
			return obj;
		}

		static Dictionary<string, object> Ok() {
			return Obj("result", 1);
		}

		static string Format(DateTime time) {
			return time.ToString(TimeFormat, CultureInfo.InvariantCulture);
		}

		static int GetInt(JsonNode node, string key, int otherwise = 0) {
			return node[key] != null ? node[key].GetValue<int>() : otherwise;
		}

		/// <summary>start = today - startDaysAgo, end = start + days.</summary>
		static void Period(JsonNode node, out DateTime start, out DateTime end) {
			start = DateTime.Today.AddDays(-GetInt(node, "startDaysAgo"));
			end = start.AddDays(GetInt(node, "days", 7));
		}

		/// <summary>The sender's user; a device seen for the first time gets a new user and the welcome presents.</summary>
		User User(Req r) {
			string deviceId = r["device_id"] ?? string.Empty;
			if(store.FindUser(deviceId) != null) { return store.FindUser(deviceId); }
			User user = store.GetOrCreateUser(deviceId);
			foreach(JsonNode gift in data["welcomePresents"].AsArray()) {
				store.AddPresent(user.UserId, GetInt(gift, "presentType"), GetInt(gift, "elementId"), GetInt(gift, "elementVolume"), (string)gift["message"]);
			}
			return user;
		}

		/// <summary>Status fields the client posts as numbers are answered as numbers.</summary>
		static object FieldValue(string key, string value) {
			int number;
			bool numeric = key.StartsWith("user_state", StringComparison.Ordinal) || key == "app_ver" || key == "push_flag"
				|| key == "icon_id" || key == "user_level" || key == "delete_flg";
			return numeric && int.TryParse(value, out number) ? number : value;
		}

		static Dictionary<string, object> UserJson(User user) {
			Dictionary<string, object> json = Obj("user_id", user.UserId, "registered_id", user.RegisteredId, "device_id", user.DeviceId,
				"insert_datetime", Format(user.InsertDatetime), "invite_num", user.InviteNum);
			foreach(var pair in user.Fields) { json[pair.Key] = FieldValue(pair.Key, pair.Value); }
			return json;
		}

		#endregion

		#region user

		object UpdateUserStatus(Req r) {
			User user = User(r);
			foreach(var pair in r.Posted()) { user.Fields[pair.Key] = pair.Value; }
			return UserJson(user);
		}

		object Log(Req r) {
			store.Logs.Add(new LogEntry { Route = r.Route, Fields = new Dictionary<string, string>(r.Fields), Time = DateTime.Now });
			return Ok();
		}

		/// <summary>A tweet (TwitterService.Tweet): count is how many of that tweet_type the device has sent, this one included.</summary>
		object Tweet(Req r) {
			Log(r);
			int count = store.Logs.Count(l => l.Route == r.Route && l.Fields.GetValueOrDefault("device_id") == r["device_id"]
				&& l.Fields.GetValueOrDefault("tweet_type") == r["tweet_type"]);
			return Obj("count", count);
		}

		object ReflectPurchase(Req r) {
			store.Purchases.Add(new Dictionary<string, string>(r.Fields));
			return Obj("isComplete", true, "errorCode", 0, "orderId", r["orderId"] ?? string.Empty, "productId", r["productId"] ?? string.Empty);
		}

		#endregion

		#region device transfer

		object LoadChangeCode(Req r) {
			ChangeCode code = store.IssueChangeCode(User(r));
			return Obj("newDeviceChangeCode", code.Code, "expirationDatetime", Format(code.Expiration), "eof", true);
		}

		object ExecuteDeviceChange(Req r) {
			int error = store.RedeemChangeCode(r["device_id"], r["invitation_code"], r["change_code"]);
			return Obj("isComplete", error == 0, "errorCode", error, "eof", true);
		}

		#endregion

		#region invite

		/// <summary>
		/// error_code: 0 accepted, 1 this user already entered a code, 2 no user has the code,
		/// 3 the user's own code, 4 not a 9-digit code. An accepted code counts one invite for its
		/// owner, who gets the tier present whose invite_needed_num that count reaches.
		/// </summary>
		object SubmitInviteCode(Req r) {
			User user = User(r);
			string code = (r["invite_code"] ?? string.Empty).Trim();
			if(user.InvitedBy != 0) { return Obj("error_code", 1); }
			if(code.Length != 9 || !code.All(char.IsDigit)) { return Obj("error_code", 4); }
			User inviter = store.FindByRegisteredId(code);
			if(inviter == null) { return Obj("error_code", 2); }
			if(inviter == user) { return Obj("error_code", 3); }

			user.InvitedBy = inviter.UserId;
			inviter.InviteNum++;
			foreach(JsonNode tier in data["inviteRewards"].AsArray()) {
				if(GetInt(tier, "invite_needed_num") != inviter.InviteNum) { continue; }
				store.AddPresent(inviter.UserId, GetInt(tier, "present_cat_id"), GetInt(tier, "present_id"), GetInt(tier, "present_volume"), (string)tier["description"], user.UserId);
			}
			return Obj("error_code", 0);
		}

		#endregion

		#region presents

		static Dictionary<string, object> PresentJson(Present p) {
			return Obj("id", p.Id, "userId", p.UserId, "senderId", p.SenderId, "presentType", p.PresentType,
				"elementId", p.ElementId, "elementVolume", p.ElementVolume, "isPending", p.GetDatetime == null ? 1 : 0,
				"insertDatetime", Format(p.InsertDatetime), "presentGetTime", p.GetDatetime == null ? string.Empty : Format(p.GetDatetime.Value),
				"userMessage", p.Message ?? string.Empty);
		}

		/// <summary>Waiting presents oldest first, or received ones newest first.</summary>
		object PresentList(Req r, bool history) {
			User user = User(r);
			var presents = store.Presents.Where(p => p.UserId == user.UserId && (p.GetDatetime != null) == history);
			presents = history ? presents.OrderByDescending(p => p.GetDatetime) : presents.OrderBy(p => p.Id);
			return Obj("present_list", presents.Select(PresentJson).ToList());
		}

		/// <summary>Receiving marks the present; one that isn't the user's or was received already is refused.</summary>
		object RequestPresentItem(Req r) {
			User user = User(r);
			Present present = store.Presents.FirstOrDefault(p => p.Id == r.Int("present_id") && p.UserId == user.UserId);
			if(present == null) { return new Refused("no such present"); }
			if(present.GetDatetime != null) { return new Refused("already received"); }
			present.GetDatetime = DateTime.Now;
			return Obj("result", 1, "present", PresentJson(present));
		}

		#endregion

		#region login bonus, notice, sales

		/// <summary>
		/// bonus_flg is 1 on the user's first call of a day, is_renzoku 1 when the previous bonus
		/// day was yesterday. The campaign is sent while its period runs.
		/// </summary>
		object CheckUtil(Req r) {
			User user = User(r);
			DateTime today = DateTime.Today;
			int bonus = 0;
			if(user.LastBonusDate != today) {
				bonus = 1;
				user.ContinueFlag = user.LastBonusDate == today.AddDays(-1) ? 1 : 0;
				user.LastBonusDate = today;
			}
			JsonNode settings = data["loginBonus"];
			Dictionary<string, object> json = Obj("bonus_flg", bonus, "is_renzoku", user.ContinueFlag,
				"roulette_haba_type", settings["roulette_haba_type"], "roulette_list", settings["roulette_list"],
				"salepackage", settings["salepackage"], "slogin_id", 0, "slogin_reward", new object[0]);

			JsonNode campaign = settings["campaign"];
			DateTime start, end;
			if(campaign != null) {
				Period(campaign, out start, out end);
				if(start <= DateTime.Now && DateTime.Now < end) {
					foreach(string key in new[] { "slogin_id", "slogin_title_jp", "slogin_title", "slogin_description_jp", "slogin_description", "slogin_reward" }) {
						json[key] = campaign[key];
					}
					json["slogin_start"] = start.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
					json["slogin_end"] = end.AddDays(-1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
				}
			}
			return json;
		}

		/// <summary>The last notice for the posted app_ver (app_ver 0 = every version); status false when none.</summary>
		object LoadInformation(Req r) {
			JsonNode notice = data["notices"].AsArray().LastOrDefault(n => GetInt(n, "app_ver") == 0 || GetInt(n, "app_ver") == r.Int("app_ver"));
			return notice ?? (object)Obj("status", false);
		}

		/// <summary>Active sales whose period runs, with the user's registration time and the server time.</summary>
		object LoadMstSale(Req r) {
			User user = User(r);
			List<JsonNode> sales = new List<JsonNode>();
			foreach(JsonNode node in data["mstSale"].AsArray()) {
				DateTime start, end;
				Period(node, out start, out end);
				if(GetInt(node, "active_flag") != 1 || DateTime.Now < start || end <= DateTime.Now) { continue; }
				JsonObject sale = node.DeepClone().AsObject();
				sale.Remove("startDaysAgo");
				sale.Remove("days");
				sale["start_time"] = Format(start);
				sale["end_time"] = Format(end);
				sales.Add(sale);
			}
			return Obj("mstSaleList", sales, "insertTime", Format(user.InsertDatetime), "nowTime", Format(DateTime.Now));
		}

		#endregion

		#region friends' cages

		object UpdateOuchi(Req r) {
			User user = User(r);
			foreach(var pair in r.Posted()) { user.Ouchi[pair.Key] = pair.Value; }
			return Ok();
		}

		/// <summary>The cage of user_id (default the sender); values posted as JSON text come back as JSON.</summary>
		object LoadOuchi(Req r) {
			User user = r["user_id"] != null ? store.FindUser(r.Int("user_id")) : User(r);
			if(user == null) { return new Refused("no such user"); }
			Dictionary<string, object> json = Obj("user_id", user.UserId, "user_name", user.Get("user_name") ?? string.Empty);
			foreach(var pair in user.Ouchi) {
				string text = pair.Value.Trim();
				bool isJson = text.StartsWith("{") || text.StartsWith("[");
				json[pair.Key] = isJson ? JsonNode.Parse(text) : FieldValue(pair.Key, pair.Value);
			}
			return json;
		}

		/// <summary>Other users who uploaded a cage, most recent users first.</summary>
		object OuchiUserList(Req r) {
			User self = User(r);
			var users = store.Users.Values.Where(u => u != self && u.Ouchi.Count > 0).OrderByDescending(u => u.UserId).Take(20)
				.Select(u => Obj("user_id", u.UserId, "user_name", u.Get("user_name") ?? string.Empty,
					"country_code", u.Get("country_code") ?? string.Empty, "icon_id", u.GetInt("icon_id"), "user_level", u.GetInt("user_level")));
			return Obj("user_list", users.ToList());
		}

		#endregion

		#region events and rankings

		void AddEventRoutes(string prefix, string key) {
			routes[prefix + "/loadEventInfo"] = r => EventInfo(key, r);
			routes[prefix + "/loadEventRewards"] = r => EventRewards(key, r);
		}

		int CurrentEventId(string key) {
			return GetInt(data["events"][key]["info"], "eventId");
		}

		/// <summary>
		/// The event's settings with its period dates; isTtlStart is 1 while the period runs. The
		/// normal event answers EventInfoBean/eventUserValue01 (EventRankingManager), the others
		/// eventInfoBean/maxScore/isSunday/eventBirdList (WeeklyEventRankingManager).
		/// </summary>
		object EventInfo(string key, Req r) {
			User user = User(r);
			JsonNode ev = data["events"][key];
			DateTime start, end;
			Period(ev, out start, out end);
			JsonObject info = ev["info"].DeepClone().AsObject();
			info["eventStartDatetime"] = Format(start);
			info["eventEndDatetime"] = Format(end);
			info["ttlStartDatetime"] = Format(start);
			info["ttlEndDatetime"] = Format(end);
			int isTtlStart = start <= DateTime.Now && DateTime.Now < end ? 1 : 0;
			Score score;
			int userValue = store.Board(key, CurrentEventId(key)).TryGetValue(user.UserId, out score) ? score.Value : 0;

			if(key == "normal") {
				return Obj("EventInfoBean", info, "EventInfoBean2", null, "eventUserValue01", userValue, "isTtlStart", isTtlStart,
					"marketURL", ev["marketURL"], "marketURLiOS", ev["marketURLiOS"]);
			}
			info["ttlStartDatetimeEn"] = Format(start);
			info["ttlEndDatetimeEn"] = Format(end);
			return Obj("eventInfoBean", info, "eventInfoBean2", null, "maxScore", userValue, "isTtlStart", isTtlStart,
				"isSunday", DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 1 : 0, "eventBirdList", ev["birds"]);
		}

		/// <summary>The event's reward tiers; eventId is a string in the callers' DTOs.</summary>
		object EventRewards(string key, Req r) {
			string eventId = r.Int("event_id", CurrentEventId(key)).ToString();
			List<JsonNode> rewards = new List<JsonNode>();
			foreach(JsonNode node in data["events"][key]["rewards"].AsArray()) {
				JsonObject reward = node.DeepClone().AsObject();
				reward["eventId"] = eventId;
				rewards.Add(reward);
			}
			return Obj(key == "normal" ? "EventRewardBeanList" : "eventRewardList", rewards);
		}

		/// <summary>event_id's board (default the current event); weekly type_id 1 is last week's (event id - 1).</summary>
		object EventRanking(string key, Req r) {
			int eventId = r.Int("event_id", CurrentEventId(key));
			if(key == "weekly" && r["type_id"] == "1") { eventId--; }
			var ranking = RankList(store.Ranking(key, eventId), User(r));
			if(key != "normal") { return ranking; }
			return Obj("SelfUserRankDto", ranking["selfRankDto"], "EventUserRankDtoList", ranking["eventRankList"]);
		}

		/// <summary>user_value01 enters the current event's board; the user's best value is kept.</summary>
		object InsertEventScore(string key, Req r) {
			return InsertScore(key, CurrentEventId(key), r);
		}

		object InsertScore(string board, int eventId, Req r) {
			User user = User(r);
			string[] values = Enumerable.Range(1, 5).Select(i => r["user_value0" + i]).ToArray();
			Score score = store.InsertScore(board, eventId, user.UserId, r.Int("user_value01"), values);
			int rank = store.Ranking(board, eventId).IndexOf(score) + 1;
			return Obj("result", 1, "userValue", score.Value, "userRank", rank);
		}

		Dictionary<string, object> RankRow(Score score, int rank) {
			User user = store.FindUser(score.UserId);
			return Obj("deviceId", user.DeviceId, "userRank", rank, "userName", user.Get("user_name") ?? string.Empty,
				"countryCode", user.Get("country_code") ?? string.Empty, "updateDatetime", Format(score.UpdateDatetime), "userValue", score.Value);
		}

		/// <summary>
		/// The first RankMax entries and the user's own entry. A user without an entry gets a self
		/// row with a null deviceId and rank 0, which both callers show as unranked.
		/// </summary>
		Dictionary<string, object> RankList(List<Score> ranking, User self) {
			ranking = ranking.Where(s => store.FindUser(s.UserId) != null).ToList();
			int index = ranking.FindIndex(s => s.UserId == self.UserId);
			Dictionary<string, object> selfRow = index >= 0 ? RankRow(ranking[index], index + 1)
				: Obj("deviceId", null, "userRank", 0, "userName", self.Get("user_name") ?? string.Empty,
					"countryCode", self.Get("country_code") ?? string.Empty, "updateDatetime", string.Empty, "userValue", 0);
			return Obj("selfRankDto", selfRow, "eventRankList", ranking.Take(RankMax).Select((s, i) => RankRow(s, i + 1)).ToList());
		}

		#endregion

		#region guilds

		/// <summary>A guild's score is the sum of its members' entries on the current guild event board.</summary>
		int GuildScore(Guild guild) {
			var board = store.Board("guild", CurrentEventId("guild"));
			return guild.Members.Sum(id => board.ContainsKey(id) ? board[id].Value : 0);
		}

		object GuildJson(Guild guild) {
			if(guild == null) { return null; }
			return Obj("guild_id", guild.Id, "guild_name", guild.Name, "leader_id", guild.LeaderId, "pic", guild.Pic,
				"member_num", guild.Members.Count, "score", GuildScore(guild));
		}

		/// <summary>error_code 1: already in a guild.</summary>
		object GuildGen(Req r) {
			User user = User(r);
			if(user.GuildId != 0) { return Obj("error_code", 1); }
			Guild guild = store.AddGuild(r["guild_name"] ?? string.Empty, user);
			return Obj("error_code", 0, "guild", GuildJson(guild));
		}

		#endregion
	}
}
