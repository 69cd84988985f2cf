/*
 * When the banner display flag is off, moves this object to newPosition, records the move in
 * differencePos, resets the optional iPhone object and sets success. Either way, it then has
 * MainManager recheck and configure the banner.
 */
using UnityEngine;
using Cross.Android.Ad;
using Cross.Android;
using Cross.Android.Future;


/// <summary>
/// バナー座標調整用
/// </summary>
public class BannerAdBalance : MonoBehaviour{
	// 変更後の座標
	public Vector3 newPosition;
	
	public GameObject iPhoneBalanceObject;
	
	[HideInInspector]
	public Vector3 differencePos;
	
	public bool success;
	
	public void Awake () {
		// くらうんと表示フラグがオンだったらバナー座標ずらさない
		if(!(DiamondShop.BannerDisp))
		{
			if(iPhoneBalanceObject != null){
				iPhoneBalanceObject.transform.localPosition = Vector3.zero;
			}
			// 変更前との位置の差分を取る
			differencePos = newPosition - gameObject.transform.localPosition;
			// 本ゲームの場合は、シーン最初に座標を変更
			gameObject.transform.localPosition = newPosition;
			
			
			success = true;
			}
		
		MainManager.instance.SetBannerAdCheck ();
		MainManager.instance.SetIOSBanner (DiamondShop.BannerDisp);
		
		
		
	}
}
