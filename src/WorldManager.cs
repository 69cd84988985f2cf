// Own code: WorldManager, the stage select's mode (normal, difficult, event), world page and stage, and the stars per mode.
using System.Collections.Generic;

/// <summary>
/// Which stages the stage select shows: the mode, its world (a page of the map, -1 until the
/// stage select derives it from the cleared count) and its current stage. Each mode keeps its own
/// world and stage. Stars are SaveData's lists (Tbl_Stage Game_Mode 0 normal, 1 difficult, 2 event).
/// </summary>
public static class WorldManager {
	public enum Mode {
		Normal = 0,
		Difficult = 1,
		Event1 = 2,
		Saturday_Sunday,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		/// <summary>UnlockManager's name for Normal.</summary>
		Main = Normal,
	}

	public static Mode worldMode = Mode.Normal;

	/// <summary>The mode SetWorld left, for SetPrevWorld.</summary>
	static Mode prevWorldMode = Mode.Normal;
	static readonly Dictionary<Mode, int> worldNumbers = new Dictionary<Mode, int>();

	/// <summary>Switches the mode, remembering the one left.</summary>
	public static void SetWorld(Mode mode) {
		if (mode != worldMode) {
			prevWorldMode = worldMode;
		}
		worldMode = mode;
	}

	/// <summary>Back to the mode that SetWorld left (the event map's back button).</summary>
	public static void SetPrevWorld() {
		SetWorld(prevWorldMode);
	}

	/// <summary>The current mode's world, -1 when not set yet.</summary>
	public static int GetWorldNumber() {
		int number;
		return worldNumbers.TryGetValue(worldMode, out number) ? number : -1;
	}

	public static void SetWorldNumber(int number) {
		worldNumbers[worldMode] = number;
	}

	/// <summary>The current mode's stage, from 1.</summary>
	public static int GetStageNumber() {
		switch (worldMode) {
		case Mode.Normal:
			return StageData.stageNumber;
		case Mode.Difficult:
			return DifficultStageData.stageNumber;
		default:
			return Event1StageData.stageNumber;
		}
	}

	public static void SetStageNumber(int number) {
		switch (worldMode) {
		case Mode.Normal:
			StageData.stageNumber = number;
			break;
		case Mode.Difficult:
			DifficultStageData.stageNumber = number;
			break;
		default:
			Event1StageData.stageNumber = number;
			break;
		}
	}

	/// <summary>Number of stages of the current mode.</summary>
	public static int GetStageTotal() {
		switch (worldMode) {
		case Mode.Normal:
			return StageData.stageTotal;
		case Mode.Difficult:
			return DifficultStageData.stageTotal;
		default:
			return Event1StageData.stageTotal;
		}
	}

	/// <summary>
	/// One field of the current mode's stage index (from 0); a tried, user or endless event stage
	/// comes first, as in StageData.Get.
	/// </summary>
	public static string GetStageData(int index, StageData.DataOffset offset) {
		if (StageData.SpecialStage() != null) {
			return StageData.Get(index, offset);
		}
		switch (worldMode) {
		case Mode.Normal:
			return StageData.Get(index, offset);
		case Mode.Difficult:
			return DifficultStageData.Get(index, offset);
		default:
			return Event1StageData.Get(index, offset);
		}
	}

	/// <summary>Stars of each played stage of the current mode (index = stage - 1).</summary>
	public static List<int> GetStageStars() {
		return GetStageStars(worldMode);
	}

	static List<int> GetStageStars(Mode mode) {
		switch (mode) {
		case Mode.Normal:
			return SaveData.instance.data.stageStars;
		case Mode.Difficult:
			return SaveData.instance.stageStarsData.difficult;
		default:
			return SaveData.instance.stageStarsData.eventStage1;
		}
	}

	/// <summary>Number of stages cleared in mode (the stars list's length).</summary>
	public static int GetStageStarsCount() {
		return GetStageStarsCount(worldMode);
	}

	public static int GetStageStarsCount(Mode mode) {
		return GetStageStars(mode).Count;
	}

	/// <summary>Stars earned in mode.</summary>
	public static int getStageStarsNum() {
		return getStageStarsNum(worldMode);
	}

	public static int getStageStarsNum(Mode mode) {
		int total = 0;
		List<int> stars = GetStageStars(mode);
		for (int i = 0; i < stars.Count; i++) {
			total += stars[i];
		}
		return total;
	}

	/// <summary>
	/// Stars of the normal and difficult stages: the player's level rests on them. The event's
	/// stars are left out, as a new event clears them.
	/// </summary>
	public static int getStageStarsNumAll() {
		return getStageStarsNum(Mode.Normal) + getStageStarsNum(Mode.Difficult);
	}
}
