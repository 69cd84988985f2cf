/*
 * On click, chooses between two offer walls using the reward-list entry for the configured place.
 * With a Japanese country code, a roll below that entry's caRewardPercentage opens the CAR wall
 * keyed by the saved user ID; otherwise the Tapjoy wall is shown.
 */
using System;
using UnityEngine;

/// <summary>
/// Tapjoyボタン
/// </summary>
public class TapjoyShowOfferButton : MonoBehaviour
{
	[SerializeField]
	DiamondShop.TapjoyPlace tapjoyPlace;

	void OnClick()
	{
		// Returns when the list has no entry at this place's index, so the indexing below stays in
		// range.
		if(DiamondShop.TapjoyAndCARewardList.Count <= (int)tapjoyPlace) return;

		// The integer Random.Range(0, 100) yields 0 to 99, so a percentage of 30 takes this branch
		// on 30 of 100 rolls, 0 never does and 100 always does.
		if(Utility.Japanese == true && UnityEngine.Random.Range(0, 100) < DiamondShop.TapjoyAndCARewardList[(int)tapjoyPlace].caRewardPercentage)
		{
			if(TapjoyPlacement.Show == true) return;

			// The CAR wall's user key is the save data's user_id, so the wall is not opened until
			// a positive ID exists.
			if(SaveData.instance == null || SaveData.instance.data == null || SaveData.instance.data.user_id <= 0) return;
			
			CARWall.setTitle("ハムスター");
			CARWall.setBackButton("戻る");
			CARWall.setButtonGravity(CARWall.GRAVITY_RIGHT);
			CARWall.setBkColor("#ff0000");
			
			CARWall.setUserKey(SaveData.instance.data.user_id.ToString());				// UID
			
			CARWall.setApiKey("YOUR_CAR_API_KEY");
			CARWall.setAppKey("YOUR_CAR_APP_KEY");
			CARWall.setMediaId("YOUR_CAR_MEDIA_ID");
			CARWall.setMediaOwnerId("YOUR_CAR_MEDIA_OWNER_ID");

			CARWall.setLoadingMsg("Now loading...");
			CARWall.setUrl("http://car.mobadme.jp/spg/spnew/YOUR_CAR_MEDIA_OWNER_ID/YOUR_CAR_MEDIA_ID/index.php");
			CARWall.execute();
		}else
		{
			TapjoyPlacement.ShowWall();
		}
	}
}
