/*
 * At Start, sets the label once to ItemPackDesJp when Global.country is "JP", otherwise to
 * ItemPackDesEn.
 */
using UnityEngine;
 
public class SetStarterLabel : MonoBehaviour {
	public UILabel label;
	void Start () {
		label.text = Global.country == "JP" ? DiamondShop.ItemPackDesJp : DiamondShop.ItemPackDesEn;
	}
	
}
