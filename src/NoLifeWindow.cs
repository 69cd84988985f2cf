/*
 * Decides once, at start, whether to show a no-life window. If no earlier showing is recorded, it
 * sets the tapJoyObject's visibility from the reward list. When lives are at zero and ad entry 22
 * exists and wins a random roll, it marks the window to open, records the flag in PlayerPrefs and
 * sets a localized title. Update hides the ad icon while the tapJoy message window is open and
 * brings it back afterwards.
 */
using UnityEngine;

public class NoLifeWindow : MonoBehaviour {
	
	public BuyDiamondButton lifePointBuyButton;
	public MessageWindow noLifeWindow;
	
	private const string NoLifeFlagKey = "NoLifeFlagKey";
	
	public UILabel titleLabel;
	
	public UILabel facebookButtonLabel;
	public UILabel tweetButtonLabel;
	
	public GameObject moreObject;
	public GameObject tapJoyObject;
	public GameObject appButton;
	
	private bool tapJoyFlag = false;
	private MainManager.AdList.Ad adFlag = null;
	
	public GameObject adIcon;
	
	/// <summary>
	/// Stored in PlayerPrefs as 1 or 0, so it lasts across sessions; a missing key reads as false.
	/// </summary>
	public static bool NoLifeFlag {
		get {
			return PlayerPrefs.GetInt(NoLifeFlagKey,0) == 1;
		}
		set {
			if (value) {
				PlayerPrefs.SetInt(NoLifeFlagKey,1);
			} else {
				PlayerPrefs.SetInt(NoLifeFlagKey,0);
			}
		}
	}
	
	private void Start() {
		if (NoLifeFlag) 
			return;
		tapJoyObject.SetActive(DiamondShop.TapjoyAndCARewardList[0].show);
		adFlag = MainManager.instance.GetAdFlag(22);
		// Random.Range with ints excludes the upper bound, so the roll is 0 to 99. A percentage of
		// 30 opens the window 30% of the time.
		if (SaveData.instance.data.chancePoint <= 0 && adFlag != null && Random.Range(0,100) < adFlag.percentage) {
			noLifeWindow.openFlag = true;
			NoLifeFlag = true;
			if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal)) {
				titleLabel.text = "ライフが回復するまでの\nひまつぶしに";
			} else {
				titleLabel.text = "No Life!!";
			}
			if (LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button)) {
				moreObject.SetActive(true);
			} else {
				moreObject.SetActive(false);
			}
			tweetButtonLabel.text = MainManager.instance.GetTweetButtonLabel();
		}
		if (appButton != null) {
			appButton.SetActive(true);
		}
	}
	
	private void Update() {
		if (MainManager.instance.tapJoyMessageWindow != null) {
			if (adIcon.activeSelf && MainManager.instance.tapJoyMessageWindow.openFlag) {
				FinishAdIcon();
				tapJoyFlag = true;
			}
			// tapJoyFlag records that this component hid the icon, so the icon is restored only in
			// that case.
			if (tapJoyFlag && !adIcon.activeSelf && !MainManager.instance.tapJoyMessageWindow.openFlag) {
				InitAdIcon();
				tapJoyFlag = false;
			}
		}
	}
	
	private void Life() {
		FinishAdIcon();
		lifePointBuyButton.OpenBuyWindow();
	}
	
	private void InitAdIcon() {
		adIcon.SetActive(true);
	}
	
	private void FinishAdIcon() {
		adIcon.SetActive(false);
	}
}
