/*
 * Builds the server endpoint URLs. Every property joins a domain, a fixed base path and an
 * endpoint path each time it is read, so nothing is cached. GetDomain picks one entry of Domains
 * at random on first use and keeps that index in _domain until a caller asks for a change, as
 * JsonManager does after a failed request. A URL read before such a change still holds the old
 * domain.
 */
using UnityEngine;
using ObveZa.Basic;

namespace ObveZa.MonoBehaviour.WWW.Json
{
	/// <summary>URL管理</summary>
	public static class URL
	{
		/// <summary>
		/// Random.Range with int bounds excludes the maximum, so the index runs from 0 to
		/// Domains.Length − 1. When change is set and a domain is already chosen, it draws up to 10
		/// times and keeps the first index that differs. With two domains each draw repeats with
		/// chance 1/2, so the index stays the same with chance 1/1024. On the very first call,
		/// change has no extra effect.
		/// </summary>
		public static string GetDomain(bool change = false) {
			int MaxDomain = Domains.Length;
			if(!_domain.HasValue) {
				_domain = Random.Range(0, MaxDomain);
			}
			else if(change) {
				// imax caps the draws, so the loop ends even if every draw repeats the current
				// index.
				for(int i = 0, imax = 10; i < imax; i++) {
					int d = Random.Range(0, MaxDomain);
					if(_domain.Value == d) { continue; }
					_domain = d;
					break;
				}
			}
			// Returns the stored index's entry, so calls without change keep giving the same
			// domain.
			return Domains[_domain.Value];
		}

		public static string Main
		{
			get
			{
				// Calls GetDomain without change, so reading it can only trigger the first random
				// pick, never a switch.
				return GetDomain() + "/LittleBirdWeb/rest";
			}
		}

		public static string GMain
		{
			get
			{
				// Builds the same string as Main; only the guild endpoints read it.
				return GetDomain() + "/LittleBirdWeb/rest";
			}
		}
		public static string UpdateUserStatus
		{
			get
			{
				// Like every Main-based endpoint, this follows any domain change made before the
				// read.
				return Main + "/user/updateUserStatus";

			}
		}
		public static string InsertUserScore
		{
			get
			{
				return Main + "/battle/insertUserScore";

			}
		}
		public static string LoadRankingList
		{
			get
			{
				return Main + "/battle/loadRankingList";

			}
		}
		public static string InsertUserLogin
		{
			get
			{
				return Main + "/history/insertUserLogin";

			}
		}
		public static string InsertUserAction
		{
			get
			{
				return Main + "/history/insertUserAction";

			}
		}

		/// <summary>
		/// Four insertUserAction paths exist (plain, 2, 2_2 and _2), and each property maps to the
		/// path with the same suffix.
		/// </summary>
		public static string InsertUserAction2
		{
			get
			{
				return Main + "/history/insertUserAction2";

			}
		}

		public static string InsertUserAction2_2
		{
			get
			{
				return Main + "/history/insertUserAction2_2";

			}
		}

		public static string InsertUserAction_2
		{
			get
			{
				return Main + "/history/insertUserAction_2";

			}
		}
		public static string LoadAdStatus
		{
			get
			{
				return Main + "/user/loadAdStatus";

			}
		}

		public static string LoadAdStatusById
		{
			get
			{
				return Main + "/user/loadAdStatusById";

			}
		}
		public static string LoadIncentiveFlgResource
		{
			get
			{
				return Main + "/user/loadIncentiveFlgResource";

			}
		}
		public static string UtilFlags {
			get {
				return Main + "/user/checkUtil";
			}
		}
		public static string InsertUserPurchase
		{
			get
			{
				return Main + "/history/insertUserPurchase";

			}
		}
		public static string InsertUserItems
		{
			get
			{
				return Main + "/history/insertUserItems";

			}
		}
		public static string LoadStarRankingList
		{
			get
			{
				return Main + "/battle/loadStarRankingList";

			}
		}
		public static string RequestPresentList
		{
			get
			{
				return Main + "/user/requestPresentList";

			}
		}
		public static string RequestPresentHistory
		{
			get
			{
				return Main + "/user/requestPresentHistory";

			}
		}
		public static string RequestPresentItem
		{
			get
			{
				return Main + "/user/requestPresentItem";

			}
		}
		public static string PresentItem
		{
			get
			{
				return Main + "/user/presentItem";

			}
		}
		public static string LoadDateTime
		{
			get
			{
				return Main + "/battle/loadDateTime";

			}
		}
		public static string LoadCurrentEvent
		{
			get
			{
				return Main + "/battle/LoadCurrentEvent";

			}
		}
		public static string LoadEventRewards
		{
			get
			{
				return Main + "/battle/LoadEventRewards";

			}
		}
		public static string LoadEventUserRank
		{
			get
			{
				return Main + "/battle/LoadEventUserRank";

			}
		}
		public static string InsertEventUserScore
		{
			get
			{
				return Main + "/battle/insertEventUserScore";

			}
		}
		public static string LoadUserStatusJoin
		{
			get
			{
				return Main + "/user/loadUserStatusJoin";

			}
		}
		public static string UpdateJoinStatus
		{
			get
			{
				return Main + "/user/updateJoinStatus";

			}
		}
		public static string UpdateFurnitureStatus
		{
			get
			{
				return Main + "/user/updateFurnitureStatus";

			}
		}
		public static string UpdateDecorationStatus
		{
			get
			{
				return Main + "/user/updateUserDecoration";

			}
		}
		public static string UpdateEffectStatus
		{
			get
			{
				return Main + "/user/updateeffectstatus";

			}
		}
		public static string DeviceLoadChangeCode
		{
			get
			{
				return Main + "/device/loadChangeCode";

			}
		}
		public static string DeviceExecuteDeviceChange
		{
			get
			{
				return Main + "/device/executeDeviceChange";

			}
		}
		public static string LoadProductInfo
		{
			get
			{
				return Main + "/user/loadProductInfo";
			}
		}
		public static string loadSaleProductInfo
		{
			get
			{
				return Main + "/user/loadSaleProductInfo";
			}
		}
		public static string LoadAdReferrerType
		{
			get
			{
				return Main + "/referrer/loadAdReferrerType";
			}
		}
		public static string LoadInfomation
		{
			get
			{
				return Main + "/user/loadInfomation";
			}
		}
		public static string InsertFacebook
		{
			get
			{
				return Main + "/facebook/insertFacebook";
			}
		}
        public static string UpdateFacebookUser
        {
            get
            {
                return Main + "/facebook/updateFacebookUser";
            }
        }
		public static string GetFBAlreadyInvitedIds
		{
			get
			{
				return Main + "/user/getFBInvitedFriendIdList";
			}
		}
        public static string InsertFBInvitation
        {
            get {
                return Main + "/user/insertUserFBInvitation";
            }
        }
		public static string InsertDeviceToken
		{
			get {
				return Main + "/user/updateDeviceTokenStatus";
			}
		}
        public static string CheckNgPurchase
        {
            get {
                return Main + "/user/check_ng";
            }
        }

		#region W版イベント
		/// <summary> W版イベント情報を取得します。  </summary>
		public static string WLoadEventInfo {
			// The W, race and No.3 groups use the same endpoint names and differ only in their
			// battle_ folder.
			get { return Main + "/battle_w/loadEventInfo"; }
		}
		/// <summary> W版イベント報酬を取得します。  </summary>
		public static string WLoadEventRewards {
			get { return Main + "/battle_w/loadEventRewards"; }
		}

		/// <summary> W版イベント順位を取得します。  </summary>
		public static string WLoadEventUserRank {
			get { return Main + "/battle_w/loadEventUserRank"; }
		}
		/// <summary> W版ユーザースコアを更新します。  </summary>
		public static string WInsertUserScore {
			get { return Main + "/battle_w/insertUserScore"; }
		}
		/// <summary> W版イベント時間を取得します。  </summary>
		public static string WLoadDateTime {
			get { return Main + "/battle_w/loadDateTime"; }
		}
		#endregion

        #region 盗賊イベント
        /// <summary> どんじゃらホイベント情報を取得します。  </summary>
        public static string LoadBadgeRankingList {
            get { return Main + "/battle/loadBadgeRankingList";}
        }
        /// <summary> ぬすっと状態を更新し、1位獲得バッジを更新します。  </summary>
        public static string UpdateUserScore2 {
            get { return Main + "/battle/updateUserScore2"; }
        }
        /// <summary> 1位の人を見に行きます。  </summary>
        public static string LoadUserRank2 {
            get { return Main + "/battle/loadUserRank2"; }
        }
        #endregion
		
		#region おうちで歩こう
        /// <summary> 近況報告情報を更新します。  </summary>
        public static string UpdateUserOuchiInfo {
            get { return Main + "/friend/updateUserOuchiInfo"; }
        }
        /// <summary> 近況報告情報を取得します。  </summary>
        public static string LoadUserOuchiInfo {
            get { return Main + "/friend/loadUserOuchiInfo"; }
        }
        /// <summary> おうち歩こうの近況を取得します。  </summary>
        public static string LoadOuchiUserList {
            get { return Main + "/friend/loadOuchiUserList"; }
        }

		#endregion

        #region なですさランキング
        /// <summary> 1位の人を見に行きます。  </summary>
        public static string LoadNadeEsaRank {
            get { return Main + "/battle/loadNadeEsaRank"; }
        }
        #endregion

		#region Ad融合
		public static string GetAdId
		{
			get
			{
				return Main + "/user/getAdId";
			}
		}
		public static string UpdateUserCollection
		{
			get
			{
				return Main + "/user/updateUserCollection";
			}
		}
		public static string LoadGaccaList
		{
			get
			{
				return Main + "/user/loadGaccaList";
			}
		}
		public static string LoadWheelGameList
		{
			get
			{
				return Main + "/user/loadWheelGameList";
			}
		}
		public static string SubmitInviteCode
		{
			get
			{
				return Main + "/user/submitInviteCode";
			}
		}
		public static string LoadInviteRewardList
		{
			get
			{
				return Main + "/user/loadInviteRewardList";
			}
		}
		public static string LosdPostingStageList
		{
			get
			{
				return Main + "/user/losdPostingStageList";
			}
		}
		public static string InsertPostingStage
		{
			get
			{
				return Main + "/user/insertPostingStage";
			}
		}
		public static string UpdatePostingStage
		{
			get
			{
				return Main + "/user/updatePostingStage";
			}
		}
		public static string UpdateDressStatus
		{
			get
			{
				return Main + "/user/updateDressStatus";
			}
		}
		#endregion

		#region 競争レース
		/// <summary>
		/// The race group reads the event endpoint names under battle_r, so LoadCurrentRace maps to
		/// loadEventInfo.
		/// </summary>
		public static string LoadCurrentRace {
			get { return Main + "/battle_r/loadEventInfo"; }
		}
		public static string LoadRaceRewards {
			get { return Main + "/battle_r/loadEventRewards"; }
		}
		public static string LoadRaceUserRank {
			get { return Main + "/battle_r/loadEventUserRank"; }
		}
		public static string InsertRaceUserScore {
			get { return Main + "/battle_r/insertUserScore"; }
		}
		#endregion

		#region No.3イベント
		/// <summary> No.3イベント情報を取得します。  </summary>
		public static string BLoadEventInfo {
			get { return Main + "/battle_3/loadEventInfo"; }
		}
		/// <summary> No.3イベント報酬を取得します。  </summary>
		public static string BLoadEventRewards {
			get { return Main + "/battle_3/loadEventRewards"; }
		}

		/// <summary> No.3イベント順位を取得します。  </summary>
		public static string BLoadEventUserRank {
			get { return Main + "/battle_3/loadEventUserRank"; }
		}
		/// <summary> No.3ユーザースコアを更新します。  </summary>
		public static string BInsertUserScore {
			get { return Main + "/battle_3/insertUserScore"; }
		}
		#endregion


		/// <summary> ProductInfoを取得します。  </summary>
		public static string LoadMstSale {
			get { return Main + "/user/loadMstSale2"; }
		}

		#region ギルド
		public static string GuildMy {
			// The guild group reads GMain rather than Main, so a change to GMain moves only these
			// endpoints.
			get { return GMain + "/guild_2/my"; }
		}
		public static string GuildLeague {
			get { return GMain + "/guild_2/league"; }
		}
		public static string GuildTop {
			get { return GMain + "/guild_2/top"; }
		}
		public static string GuildGuild {
			get { return GMain + "/guild_2/guild"; }
		}
		public static string GuildList {
			get { return GMain + "/guild_2/list"; }
		}
		public static string GuildMList {
			get { return GMain + "/guild_2/mlist"; }
		}
		public static string GuildPic {
			get { return GMain + "/guild_2/pic"; }
		}
		public static string GuildGen {
			get { return GMain + "/guild_2/gen"; }
		}
		public static string GuildDel {
			get { return GMain + "/guild_2/del"; }
		}
		public static string GuildInj {
			get { return GMain + "/guild_2/inj"; }
		}
		public static string GuildWtd {
			get { return GMain + "/guild_2/wtd"; }
		}
		public static string GuildIng {
			get { return GMain + "/guild_2/ing"; }
		}
		public static string GuildRank {
			get { return GMain + "/guild_2/rank"; }
		}
		public static string GuildEvInfo {
			get { return GMain + "/guild_2/evInfo"; }
		}
		public static string GuildLoadEventRewards {
			get { return GMain + "/guild_2/loadEventRewards"; }
		}

		public static string GuildLoadEventUserRank {
			get { return GMain + "/guild_2/loadEventUserRank"; }
		}
		public static string GuildSendScore {
			get { return GMain + "/guild_2/sendScore"; }
		}
		#endregion

		public static string GetMstProduct {
			// Unlike the rest, this takes its value from CF.Url.Purchase rather than from
			// GetDomain.
			get { return CF.Url.Purchase("GetMstProduct"); }
		}

		/// <summary> サーバー群 </summary>
		static string[] Domains = new string[2] {
			"https://server1.example",
			"https://server1.example"
		};

		/// <summary>
		/// Null until the first GetDomain call. It is shared by every endpoint, so one change
		/// affects all later reads.
		/// </summary>
		static int?		_domain = null;
	}
}
