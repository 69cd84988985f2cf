/*
 * Handles the Android back key by the loaded scene name. Ranking returns to stage select, while
 * stage select and the cage lead to each other or to Title, depending on the saved cageStartFlag.
 * Execute overrides the base class and forwards to the static ModeBack, so other code can trigger
 * the same navigation. The public static flags, none of which is set in this class, suppress or
 * narrow it.
 */
using UnityEngine;
using Cross.Android;
using Cross.Android.Future;
using Cross.Android.Analytics;

/// <summary>
/// バックボタンが押された時の処理をセットしなおす
/// </summary>
public class AndroidBackButtonCustom : AndroidBackButton {

	public static bool WeeklyEventRankingFlag;
	public static bool BattleEventRankingFlag;
	public static bool GuildEventRankingFlag;
	public static bool NormalRankingFlag;
	public static bool RaceRankingFlag;

	public static bool EventRankingFlag = false;
	public static bool noBackKeyFlag;

	protected override void Execute (){
		ModeBack ();
	}

	/// <summary>
	/// An ad animation, a playing ad video or noBackKeyFlag each make the key do nothing.
	/// </summary>
	public static void ModeBack () {
		if(UnityAdsButton.AnimationFlag) {
			return;
		}

		if(UnityAdsButton.VideoPlaying) {
			return;
		}

		if(noBackKeyFlag) {
			return;
		}

		switch(Application.loadedLevelName) {
		case "Ranking": SceneManager2.instance.Load("StageSelect000"); break;
		case "StageSelect000":
			// RaceRankingFlag is not checked here; any other ranking flag turns the key into a
			// no-op in stage select.
			if(EventRankingFlag == false && NormalRankingFlag == false
				&& WeeklyEventRankingFlag == false && BattleEventRankingFlag == false
				&& GuildEventRankingFlag == false) {
				// ランキングフラグがオフの時(ランキングから飛ばない)
				
				if(SaveData.instance != null && 
					SaveData.instance.data != null && 
					SaveData.instance.data.cageStartFlag) {
					SceneManager2.instance.Load("Cage");
					
					// GA
					AnalyticsManager.SendEvent("StageSelect", "Click", "StageSelect_Cage");
				} else {
					SceneManager2.instance.Load("Title");

					// GA
					AnalyticsManager.SendEvent("StageSelect", "Click", "StageSelect_Title");
				}
				
			}
			break;
		case "Cage":
			if(VisitManager.VisitMode) {
				return;
			}

			// While zoomed out, the press goes to the zoom button's OnClick and the scene stays
			// loaded.
			if(ZoomOutButton.zoomeOutFlag) {
				ZoomOutButton.instance.OnClick();
				return;
			}
			if(RaceRankingFlag == false) {

				// 画面切り替え広告表示
				MainManager.instance.PlaySpecialAd(Cross.AdSetting.ScreenSwitchingInterstitical);

				if(SaveData.instance != null && 
					SaveData.instance.data != null && 
					SaveData.instance.data.cageStartFlag) {
					SceneManager2.instance.Load("Title");

					// GA
					AnalyticsManager.SendEvent("Cage", "Click", "Cage_Title");
				} else {
					SceneManager2.instance.Load("StageSelect000");

					// GA
					AnalyticsManager.SendEvent("Cage", "Click", "Cage_StageSelect");
				}
				
			}
			break;
		default : break;
		}
	}
}
