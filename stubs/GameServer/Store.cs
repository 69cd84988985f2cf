// Stand-in for the game server's database: users by device id, change codes, invites, scores, presents, logs, guilds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class User
	{
		public int UserId;
		public string DeviceId;
		/// <summary>9 digits; the client shows it as the invitation code (DeviceChangeCode, InviteManager).</summary>
		public string RegisteredId;
		public DateTime InsertDatetime;
		/// <summary>The fields posted by user/updateUserStatus, by form key.</summary>
		public Dictionary<string, string> Fields = new Dictionary<string, string>();
		/// <summary>The fields posted by friend/updateUserOuchiInfo.</summary>
		public Dictionary<string, string> Ouchi = new Dictionary<string, string>();
		public int InviteNum;
		/// <summary>User id of the inviter whose code this user entered; 0 = none.</summary>
		public int InvitedBy;
		public DateTime? LastBonusDate;
		/// <summary>is_renzoku of the last bonus day: 1 when it followed the day before.</summary>
		public int ContinueFlag;
		public int GuildId;

		public string Get(string key) {
			string value;
			return Fields.TryGetValue(key, out value) ? value : null;
		}

		public int GetInt(string key) {
			int value;
			return int.TryParse(Get(key), out value) ? value : 0;
		}
	}

	public class ChangeCode
	{
		public string Code;
		public int UserId;
		public DateTime Expiration;
	}

	public class Present
	{
		public int Id;
		public int UserId;
		public int SenderId;
		public int PresentType;
		public int ElementId;
		public int ElementVolume;
		public string Message;
		public DateTime InsertDatetime;
		/// <summary>Null while the present waits in the gift box.</summary>
		public DateTime? GetDatetime;
	}

	public class Score
	{
		public int UserId;
		public int Value;
		/// <summary>user_value01..05 as posted.</summary>
		public string[] Values = new string[5];
		public DateTime UpdateDatetime;
	}

	public class LogEntry
	{
		public string Route;
		public Dictionary<string, string> Fields;
		public DateTime Time;
	}

	public class Guild
	{
		public int Id;
		public string Name;
		public int LeaderId;
		public int Pic;
		public List<int> Members = new List<int>();
	}

	/// <summary>
	/// In-memory state of the server. Handlers run one request at a time while holding a lock on
	/// the store, so a test that reads it between requests sees a settled state.
	/// </summary>
	public class Store
	{
		public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
		public readonly Dictionary<string, int> UserIdByDevice = new Dictionary<string, int>();
		public readonly Dictionary<string, ChangeCode> ChangeCodes = new Dictionary<string, ChangeCode>();
		public readonly List<Present> Presents = new List<Present>();
		/// <summary>Score boards by "board:eventId" ("event:3", "weekly:12", "battle:0"...), then by user id.</summary>
		public readonly Dictionary<string, Dictionary<int, Score>> Boards = new Dictionary<string, Dictionary<int, Score>>();
		/// <summary>history/* and other write-only endpoints.</summary>
		public readonly List<LogEntry> Logs = new List<LogEntry>();
		/// <summary>billing/reflectPurchase forms.</summary>
		public readonly List<Dictionary<string, string>> Purchases = new List<Dictionary<string, string>>();
		public readonly Dictionary<int, Guild> Guilds = new Dictionary<int, Guild>();
		public readonly Random Random = new Random();

		int nextUserId = 1;
		int nextPresentId = 1;
		int nextGuildId = 1;

		public User FindUser(string deviceId) {
			int id;
			if(string.IsNullOrEmpty(deviceId) || !UserIdByDevice.TryGetValue(deviceId, out id)) { return null; }
			return Users[id];
		}

		public User FindUser(int userId) {
			User user;
			return Users.TryGetValue(userId, out user) ? user : null;
		}

		public User FindByRegisteredId(string registeredId) {
			return Users.Values.FirstOrDefault(u => u.RegisteredId == registeredId);
		}

		/// <summary>A device seen for the first time gets a new user with a new registered id.</summary>
		public User GetOrCreateUser(string deviceId) {
			User user = FindUser(deviceId);
			if(user != null) { return user; }
			user = new User {
				UserId = nextUserId++,
				DeviceId = deviceId,
				RegisteredId = NewDigits(u => FindByRegisteredId(u) == null),
				InsertDatetime = DateTime.Now
			};
			Users[user.UserId] = user;
			UserIdByDevice[deviceId] = user.UserId;
			return user;
		}

		/// <summary>Nine random digits that pass the uniqueness test.</summary>
		public string NewDigits(Func<string, bool> unused) {
			while(true) {
				string code = Random.Next(100000000, 1000000000).ToString();
				if(unused(code)) { return code; }
			}
		}

		/// <summary>The user's code while it is valid, otherwise a new one that lasts 7 days.</summary>
		public ChangeCode IssueChangeCode(User user) {
			ChangeCode code = ChangeCodes.Values.FirstOrDefault(c => c.UserId == user.UserId);
			if(code != null && DateTime.Now < code.Expiration) { return code; }
			if(code != null) { ChangeCodes.Remove(code.Code); }
			code = new ChangeCode {
				Code = NewDigits(c => !ChangeCodes.ContainsKey(c)),
				UserId = user.UserId,
				Expiration = DateTime.Now.AddDays(7)
			};
			ChangeCodes[code.Code] = code;
			return code;
		}

		/// <summary>
		/// Moves the user that issued changeCode to deviceId. The invitation code must be that
		/// user's registered id. Returns 0 on success, 2 for an unknown code or a code that does
		/// not go with the invitation code, 3 for an expired code, 4 when the device is the one
		/// that issued it. The redeeming device's own user, if any, is dropped.
		/// </summary>
		public int RedeemChangeCode(string deviceId, string invitationCode, string changeCode) {
			ChangeCode code;
			if(string.IsNullOrEmpty(changeCode) || !ChangeCodes.TryGetValue(changeCode, out code)) { return 2; }
			User user = FindUser(code.UserId);
			if(user == null || user.RegisteredId != invitationCode) { return 2; }
			if(DateTime.Now >= code.Expiration) { return 3; }
			if(user.DeviceId == deviceId) { return 4; }

			User old = FindUser(deviceId);
			if(old != null) { Users.Remove(old.UserId); }
			UserIdByDevice.Remove(user.DeviceId);
			user.DeviceId = deviceId;
			UserIdByDevice[deviceId] = user.UserId;
			ChangeCodes.Remove(changeCode);
			return 0;
		}

		public Present AddPresent(int userId, int presentType, int elementId, int elementVolume, string message, int senderId = 0) {
			Present present = new Present {
				Id = nextPresentId++,
				UserId = userId,
				SenderId = senderId,
				PresentType = presentType,
				ElementId = elementId,
				ElementVolume = elementVolume,
				Message = message,
				InsertDatetime = DateTime.Now
			};
			Presents.Add(present);
			return present;
		}

		public Dictionary<int, Score> Board(string board, int eventId) {
			string key = board + ":" + eventId;
			Dictionary<int, Score> scores;
			if(!Boards.TryGetValue(key, out scores)) {
				scores = new Dictionary<int, Score>();
				Boards[key] = scores;
			}
			return scores;
		}

		/// <summary>Keeps the higher value of the user's entry; the other posted values follow it.</summary>
		public Score InsertScore(string board, int eventId, int userId, int value, string[] values) {
			Dictionary<int, Score> scores = Board(board, eventId);
			Score score;
			if(!scores.TryGetValue(userId, out score)) {
				score = new Score { UserId = userId, Value = int.MinValue };
				scores[userId] = score;
			}
			if(value >= score.Value) {
				score.Value = value;
				score.Values = values;
				score.UpdateDatetime = DateTime.Now;
			}
			return score;
		}

		/// <summary>Entries of a board, highest value first; equal values keep the earlier entry first.</summary>
		public List<Score> Ranking(string board, int eventId) {
			return Board(board, eventId).Values.OrderByDescending(s => s.Value).ThenBy(s => s.UpdateDatetime).ToList();
		}

		public Guild AddGuild(string name, User leader) {
			Guild guild = new Guild { Id = nextGuildId++, Name = name, LeaderId = leader.UserId };
			guild.Members.Add(leader.UserId);
			Guilds[guild.Id] = guild;
			leader.GuildId = guild.Id;
			return guild;
		}
	}
}
