// Own code: EffectSetCatList, the window listing the birds that can take the effect just bought (EffectShopItem, CatIcon.EffectSelect).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エフェクトを付ける鳥の選択: one icon per owned bird without an effect (state09 0), 3 to a row. The
/// icons are clones of catIconBase with effectSelect set, so a tap asks to confirm and gives the
/// bird the effect (CatIcon.SelectCat, EffectSelect), which closes this window.
/// </summary>
public class EffectSetCatList : MonoBehaviour {

	public MessageWindow window;
	public CatIcon catIconBase;
	public List<CatIcon> catIconList = new List<CatIcon>();

	private const int Row = 3;
	private const float DistanceX = 130f;
	private const float DistanceY = 130f;
	private const float IconStartX = -130f;

	/// <summary>Lists the birds without an effect and opens the window.</summary>
	public void SelectOpen () {
		CreateCatIcon ();
		window.Open ();
	}

	public void Close () {
		window.Close ();
	}

	private void CreateCatIcon () {
		for (int i = 0, max = catIconList.Count; i < max; i++) {
			if (catIconList[i] != null) {
				Destroy (catIconList[i].gameObject);
			}
		}
		catIconList.Clear ();

		List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetCatListNoEffect ();
		if (list == null) {
			return;
		}
		// The template must be active while it is cloned so that the clones start active.
		catIconBase.gameObject.SetActive (true);
		Vector3 basePos = catIconBase.transform.localPosition;
		for (int i = 0, max = list.Count; i < max; i++) {
			Tbl_User_Item item = list[i];
			Mst_Cat mstCat = SaveData.instance.SearchCat (item.item_id);
			if (mstCat == null) {
				continue;
			}
			CatIcon copy = Instantiate (catIconBase) as CatIcon;
			copy.transform.name = "CatIcon" + item.item_id + "_" + item.state03;
			copy.transform.parent = catIconBase.transform.parent;
			copy.transform.localScale = catIconBase.transform.localScale;
			copy.transform.localEulerAngles = catIconBase.transform.localEulerAngles;
			int index = catIconList.Count;
			copy.transform.localPosition = new Vector3 (IconStartX + DistanceX * (index % Row), basePos.y - DistanceY * (index / Row), basePos.z);

			copy.effectSelect = true;
			copy.item = item;
			copy.mstCat = mstCat;
			copy.useFlag = item.use_flag;
			copy.nameLabel.text = item.name;
			copy.catManager.catNo = item.item_id;
			copy.catManager.identityNo = item.state03;
			copy.catManager.iconFlag = true;
			// state04 is the size in percent; 0 keeps the prefab scale.
			if (item.state04 > 0) {
				copy.catManager.scale = item.state04 / 100f;
			}
			// The clone was enabled with the template's bird; show its own.
			copy.catManager.InitOnEnable ();
			copy.gameObject.SetActive (true);
			catIconList.Add (copy);
		}
		catIconBase.gameObject.SetActive (false);
	}
}
