// Own code: CouplingCheckWindow, the breeding window: the chosen pair before the start, the countdown while they breed, and the baby when it ends.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交配確認: opened by CatSelectWindow with the two parents. For a pair just chosen it shows the
/// start part (the birth-rate magnifications and the start button, wired to
/// CatSelectWindow.StartCoupling); for a pair breeding it shows the rest of SaveData's coupling
/// countdown, and the finish part (wired to CatSelectWindow.FinishCoupling) once it has ended.
/// StartBabyAnimation shows the outcome: the baby growing in, or that none was born.
/// </summary>
public class CouplingCheckWindow : MonoBehaviour {

	public MessageWindow window;
	public CatManager leftCat;				// 親（アイコン）
	public CatManager rightCat;
	public GameObject checkObject;			// 親と交配のボタン
	public GameObject startObject;			// 交配開始
	public GameObject waitObject;			// 残り時間（と即時終了の購入）
	public GameObject finishObject;			// 交配終了
	public UILabel restTimeLabel;

	/// <summary>data.bornPercent of each magnification button, by its number.</summary>
	public List<int> magniPercentList = new List<int>() { 100 };
	public int magniIndex;

	public GameObject babyObject;			// 結果（子）
	public CatManager babyCat;
	public GameObject bornObject;			// 生まれた
	public GameObject newObject;			// 初めての種類
	public GameObject notBornObject;		// 生まれなかった
	public float babyAnimationTime = 1f;

	private bool startFlag;

	void Update () {
		if (!window.openFlag || startFlag || !checkObject.activeSelf) {
			return;
		}
		UpdateWait ();
	}

	/// <summary>
	/// Shows the pair; start is true for a pair just chosen, false for one breeding or done.
	/// </summary>
	public void Open (int catNo1, int identityNo1, float scale1, int catNo2, int identityNo2, float scale2, bool start) {
		startFlag = start;
		SetCat (leftCat, catNo1, identityNo1, scale1);
		SetCat (rightCat, catNo2, identityNo2, scale2);
		checkObject.SetActive (true);
		babyObject.SetActive (false);
		startObject.SetActive (start);
		if (start) {
			waitObject.SetActive (false);
			finishObject.SetActive (false);
		} else {
			UpdateWait ();
		}
		window.Open ();
	}

	/// <summary>A magnification button (its number as the message's argument).</summary>
	private void SelectMagni (string index) {
		int value;
		if (int.TryParse (index, out value) && value >= 0 && value < magniPercentList.Count) {
			magniIndex = value;
		}
	}

	/// <summary>Keeps the chosen magnification's birth rate for this breeding (data.bornPercent).</summary>
	public void SaveMagni () {
		if (magniIndex < 0 || magniIndex >= magniPercentList.Count) {
			return;
		}
		SaveData.instance.data.bornPercent = magniPercentList[magniIndex];
		SaveData.instance.Save ();
	}

	/// <summary>
	/// Shows how the breeding ended: the parents, and the baby (no, identityNo, scale) growing in
	/// when born, marked when it is the first of its kind (newFlag); else that none was born.
	/// </summary>
	public void StartBabyAnimation (int no, int identityNo, float scale, CatIcon parent1, CatIcon parent2, bool newFlag, bool born) {
		if (parent1 != null) {
			SetCat (leftCat, parent1.catManager.catNo, parent1.catManager.identityNo, parent1.catManager.scale);
		}
		if (parent2 != null) {
			SetCat (rightCat, parent2.catManager.catNo, parent2.catManager.identityNo, parent2.catManager.scale);
		}
		checkObject.SetActive (false);
		babyObject.SetActive (true);
		bornObject.SetActive (born);
		newObject.SetActive (born && newFlag);
		notBornObject.SetActive (!born);
		if (born) {
			SetCat (babyCat, no, identityNo, scale);
			bornObject.transform.localScale = Vector3.zero;
			iTween.ScaleTo (bornObject, iTween.Hash ("scale", Vector3.one, "time", babyAnimationTime, "easetype", iTween.EaseType.easeOutBack));
		}
		window.Open ();
	}

	private void UpdateWait () {
		bool finish = SaveData.instance.couplingFinish;
		waitObject.SetActive (!finish);
		finishObject.SetActive (finish);
		int time = Mathf.Max (0, SaveData.instance.data.couplingTime);
		restTimeLabel.text = (time / 3600).ToString ("00") + ":" + (time / 60 % 60).ToString ("00") + ":" + (time % 60).ToString ("00");
	}

	private static void SetCat (CatManager cat, int catNo, int identityNo, float scale) {
		cat.catNo = catNo;
		cat.identityNo = identityNo;
		cat.scale = scale;
		cat.InitOnEnable ();
	}
}
