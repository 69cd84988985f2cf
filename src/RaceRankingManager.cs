// Own code: RaceRankingManager, the race event's window (URL.LoadCurrentRace, URL.LoadRaceRewards).
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// 競争レース: the shared event window on the race endpoints.
/// </summary>
public class RaceRankingManager : EventRankingManagerBase<RaceRankingManager> {
	protected override string InfoUrl { get { return URL.LoadCurrentRace; } }
	protected override string RewardsUrl { get { return URL.LoadRaceRewards; } }
}
