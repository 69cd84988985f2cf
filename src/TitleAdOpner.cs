/*
 * Starts adController once, when the saved stageStars count reaches DiamondShop.AdDispStage minus
 * one and AdManager reports the ad is loaded.
 */
using UnityEngine;

/// <summary>
/// タイトルでAdColonyのボタンを表示する
/// </summary>
public class TitleAdOpner : MonoBehaviour {

	public Cross.Android.Ad.AdController adController;

	public bool play;

	void Update() {
		if(adController == null) {
			return;
		}
		if(SaveData.instance.data.stageStars.Count >= DiamondShop.AdDispStage - 1 && Cross.Android.Ad.AdManager.IsLoaded && !play) {
			play = true;
			adController.Play();
		}
	}

}
