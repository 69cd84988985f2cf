/*
 * Shows or hides the assigned banner object to match DiamondShop.BannerDisp whenever Set is
 * called; an unassigned banner is ignored.
 */
using UnityEngine;


/// <summary>
/// 広告の表示切り替え
/// </summary>
public class BannerAdCheck : MonoBehaviour {

	[SerializeField]
	private GameObject adBanner;
	
	
	/// <summary>
	///バナー表示フラグで切り替え
	///ゲーム終了後は戻す
	/// </summary>
	public void Set() {

		if(adBanner == null) {
			return;
		}
		if(adBanner.activeSelf != DiamondShop.BannerDisp) {
			adBanner.SetActive(DiamondShop.BannerDisp);
		}
	}
}
