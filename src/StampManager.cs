/*
 * Tracks stamp-card progress from the saved stamp points and runs the flow when a card is
 * finished. Each frame Updatebutton works out the points on the current card, CheckNotice uses
 * that value to open a notice once per finished card, and CheckAnimation chains two animations
 * that end by opening the bird choice window. SelectBird stores the chosen bird, and GetBird later
 * grants it, advances the finished-card count and saves the claimed list.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class StampManager : MonoBehaviour {

	public GameObject stampButton;
	public GameObject lifeFreeButton;
	public GameObject congraturationDialog;
	public GameObject stampEndIcon;

	public MessageWindow stampDialog;
	public MessageWindow birdChoice;
	public MessageWindow stampNotice;
	public MessageWindow checkDialog;
	public MessageWindow successDialog;

	public List<StampIconBase> stampIconList;
	public List<StampBirdIconBase> stampBirdIconList;

	public Animator FirstAnimation;
	public Animator SecondAnimation;
	public Animator stampEndAnimation;
	public UISprite checkSprite;

	private bool firstAnimationFlag = false;
	private bool secondAnimationFlag = false;

	public const int stamppoint = 3;
	public const int stampCardMax = 7;

	private int stampMax;
	private int stampPoint;

	private const string stampNoticeKey = "stampNoticeKey_";

	private int birdid;
	private int id;

	void OnEnable () {
		// A card needs three points per icon, so with 7 icons stampMax is 21.
		stampMax = stampIconList.Count * stamppoint;
	}

	private void Init () {
		if (SaveData.instance.data.stampCardEndNum >= stampCardMax) {
			return;
		}

		// Number of fully stamped icons. With stampPoint 7, point is 2, so icons 0 and 1 are
		// stamped and icon 2 shows the remainder as 1/3.
		int point = stampPoint/stamppoint;
		for (int i=0; i<stampIconList.Count; i++) {
			stampIconList[i].StampFlag ((i+1 <= point));
			stampIconList[i].circle.gameObject.SetActive (false);
			if (i == point) {
				stampIconList[i].numLabel.gameObject.SetActive (true);
				stampIconList[i].circle.gameObject.SetActive (true);
				stampIconList[i].numLabel.text = (SaveData.instance.data.stampPoint % stamppoint) + "/" + stamppoint;
			} else {
				stampIconList[i].numLabel.gameObject.SetActive (false);
			}

			// The last icon shows the points still missing on the card, for example 21 - 7 = 14.
			// At zero or below, it arms the first completion animation instead.
			if (i == stampIconList.Count-1) {
				if (stampMax - stampPoint > 0) {
					stampIconList[i].numLabel.gameObject.SetActive (true);
					stampIconList[i].numSubLabel.gameObject.SetActive (true);
					stampIconList[i].numLabel.text = (stampMax - stampPoint).ToString ();
				} else {
					firstAnimationFlag = true;
					stampIconList[i].numLabel.gameObject.SetActive (false);
					stampIconList[i].numSubLabel.gameObject.SetActive (false);
					stampIconList[i].numLabel.text = "0";
				}
			}
		}
	}

	private void OpenVirdChoiceWindow () {
		for (int i=0; i<stampBirdIconList.Count; i++) {
			// StampGetList uses the same index as the icon list, and GetBird writes at id - 1, so
			// a claimed bird with id n locks icon n - 1.
			if (SaveData.instance.StampGetList[i] == 1) {
				stampBirdIconList[i].Lock ();
			}
		}

		birdChoice.Open ();
	}

	/// <summary>
	/// Only records the choice and shows it in checkDialog. The bird is granted later by GetBird,
	/// using the stored birdid and id.
	/// </summary>
	public void SelectBird (int birdid, int id, UISprite sprite) {
		this.birdid = birdid;
		this.id = id;

		checkSprite.atlas = sprite.atlas;
		checkSprite.spriteName = sprite.spriteName;

		checkDialog.Open ();
	}

	private void GetBird () {
		SaveData.instance.StampGetList [id - 1] = 1;

		// Raising the finished-card count moves Updatebutton on to the next card and gives
		// CheckNotice a new PlayerPrefs key.
		SaveData.instance.data.stampCardEndNum ++;
		BuyDiamondWindow.GetItem (BuyDiamondWindow.Category.Cat, birdid, 1, 0, true);

		successDialog.Open ();
		var back_json = JsonManager.Create (URL.InsertUserAction_2, new string[] {
			"device_id", Global.deviceId, 
			"action_category", "900", 
			"action_state01", birdid.ToString (), 
			"action_state02", SaveData.instance.data.stampCardEndNum.ToString (), 
			"app_ver", "1"	});

		back_json.Start ();

		SaveData.instance.SaveStampGetList ();
	}

	void Update () {
		// Updatebutton runs first because CheckNotice reads the stampPoint it computes.
		Updatebutton ();
		CheckAnimation ();
		CheckNotice ();
	}

	private void Updatebutton () {
		if (SaveData.instance.data.stampCardEndNum >= stampCardMax) {
			stampButton.SetActive (false);
			return;	
		}

		// Points on the current card are the saved total minus one full card per finished card,
		// for example 30 - 1 * 21 = 9.
		stampPoint = SaveData.instance.data.stampPoint - SaveData.instance.data.stampCardEndNum * stampMax;

		stampEndIcon.SetActive (stampPoint >= stampMax);
		stampEndAnimation.enabled = stampPoint >= stampMax;

		if (lifeFreeButton.activeSelf) {
			stampButton.transform.localPosition = new Vector3 (-200.0f, 235.0f, -100);
		} else {
			stampButton.transform.localPosition = new Vector3 (-200.0f, 285.0f, -100);
		}
	}

	private void CheckAnimation () {
		if (firstAnimationFlag) {
			//アニメーションが動ているかを終了時間でチェック
			if (FirstAnimation.GetCurrentAnimatorStateInfo(0).IsName ("Stamp On")) {
				//アニメーションが終了したらフラグを立てる
				if (FirstAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
					firstAnimationFlag = false;
					secondAnimationFlag = true;

					congraturationDialog.SetActive(true);
				} 
			}
		} else if (secondAnimationFlag) {
			if (SecondAnimation.GetCurrentAnimatorStateInfo (0).IsName ("Stamp Clear Animation")) {
				//アニメーションが終了したらフラグを立てる
				if (SecondAnimation.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
					secondAnimationFlag = false;

					OpenVirdChoiceWindow ();
				} 
			}
		}
	}

	private void CheckNotice () {
		// The key includes the finished-card count, so the notice opens once per card and stays
		// off across sessions.
		if (stampPoint >= stampMax && PlayerPrefs.GetInt (stampNoticeKey + SaveData.instance.data.stampCardEndNum, 0) == 0) {
			PlayerPrefs.SetInt (stampNoticeKey + SaveData.instance.data.stampCardEndNum, 1);

			stampNotice.Open ();
		}
	}
}
