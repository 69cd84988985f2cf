// Own code: GuildEventRankingManager, the guild event's window (URL.GuildEvInfo, URL.GuildLoadEventRewards).
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// ギルドイベント: the shared event window on the guild endpoints.
/// </summary>
public class GuildEventRankingManager : EventRankingManagerBase<GuildEventRankingManager> {
	protected override string InfoUrl { get { return URL.GuildEvInfo; } }
	protected override string RewardsUrl { get { return URL.GuildLoadEventRewards; } }
}
