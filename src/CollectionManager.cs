// Own code: CollectionManager, the collection album's owned pieces: pieces earned by their conditions (mst_collection) and the counts last seen.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps SaveData.collectionNumList (the count of each collection piece; piece id - 1 is the
/// index) up to date with the pieces earned by play, and the counts as the album last showed them.
/// </summary>
public class CollectionManager : MonoBehaviour {
	/// <summary>
	/// The counts when the album was last opened, "n_n_..._" like SaveData.data.collectionNum; a
	/// piece counted here as 0 and now owned is new. Kept across scene loads; until the first
	/// opening, the counts saved when the first CollectionManager woke.
	/// </summary>
	public string oldCollectionListString {
		get {
			InitLastSeen();
			return lastSeen;
		}
		set {
			lastSeen = value;
		}
	}

	private static string lastSeen;

	void Awake() {
		InitLastSeen();
	}

	private static void InitLastSeen() {
		// SaveData may load after this wakes; then the first read does it
		if(lastSeen != null || SaveData.instance == null || SaveData.instance.data == null) {
			return;
		}
		lastSeen = SaveData.instance.data.collectionNum;
		if(string.IsNullOrEmpty(lastSeen)) {
			// nothing saved yet: every piece as not owned
			for(int i = 0; i < SaveData.instance.collectionNumList.Count; i++) {
				lastSeen += "0_";
			}
		}
	}

	/// <summary>
	/// Gives each piece whose condition is met (mst_collection; Stage: that stage cleared) and that
	/// is not owned yet, one count.
	/// </summary>
	public void GetItemCheckAll() {
		List<int> numList = SaveData.instance.collectionNumList;
		List<int> stars = SaveData.instance.data.stageStars;
		List<Mst_Collection> collections = SaveData.instance.oRMAccessMst.GetMstCollectionAll();
		for(int i = 0; i < collections.Count; i++) {
			int index = collections[i].id - 1;
			if(index < 0) {
				continue;
			}
			while(numList.Count <= index) {
				numList.Add(0);
			}
			if(numList[index] > 0) {
				continue;
			}
			if(collections[i].condition == (int)ORMAccessMst.ConditionType.Stage) {
				int stage = collections[i].condition_value;
				if(stage > 0 && stars.Count >= stage && stars[stage - 1] > 0) {
					numList[index] = 1;
				}
			}
		}
	}
}
