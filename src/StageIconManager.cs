// Own code: StageIconManager, the parent of the map's icon pages and the list of their icons.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the stage icons of the map: the pages (StageIconPack) put theirs at stage number - 1;
/// a page not made yet leaves nulls. The old map's template icons are listed here in the scene.
/// </summary>
public class StageIconManager : MonoBehaviour {
	public List<StageIcon> stageIconList = new List<StageIcon>();
}
