// Own code: BattleEventRankingManager, the No.3 (battle) event's window (URL.BLoadEventInfo, URL.BLoadEventRewards).
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// No.3イベント: the shared event window on the battle_3 endpoints.
/// </summary>
public class BattleEventRankingManager : EventRankingManagerBase<BattleEventRankingManager> {
	protected override string InfoUrl { get { return URL.BLoadEventInfo; } }
	protected override string RewardsUrl { get { return URL.BLoadEventRewards; } }
}
