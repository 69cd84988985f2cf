/*
 * Counts down a stage time limit and shows it as a fill gauge and a rounded-up number. Each Update
 * lowers restTime by speed per second unless the flag or the stage manager stops it. It then
 * clamps restTime to 0..maxTime and steps the fill toward restTime/maxTime. AddTime raises
 * restTime and shows a fading "+N" label.
 */
using UnityEngine;

public class TimeGauge : MonoBehaviour {

	// 最大表示時間
	public float maxTime = 100f;
	// 残り時間
	[HideInInspector]
	public float restTime;
	// 減少スピード
	public float speed = 0.01f;
	// 停止フラグ
	public bool stop;
	[HideInInspector]
	public StageModeManager stageModeManager;
	// 時間ロゴ用プレハブ
	public GameObject timeLogoPrefab;
	// 背景用プレハブ
	public GameObject bgPrefab;
	// ゲージ
	public UISprite timeGaugeSprite;
	// ゲージ動作用定数
	private const float TimeGaugeSpeed = 0.033333335f;
	// 追加時間表示ラベル
	public UILabel addTimeLabel;
	// 残り時間ラベル
	public UILabel restTimeLabel;
	// 追加時間ラベルの透明度
	private float addTimeLabelAlpha;
	// 追加時間ラベルのフェードスピード
	public float labelFadeSpeed = 0.5f;
	// 追加された時間
	private float addTime;
	// ゲージ画像の大きさ
	private Vector3 gaugeScl;

	// 時間追加フラグ
	private bool addTimeFlag;

	void OnEnable() {
		Init ();
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Init() {

		// 制限時間を最大にしておく
		restTime = maxTime;
	}

	void Start() {
	}

	void Update() {
		// アップデート前の残り時間
		float lastRestTime = restTime;
		// 指定フラグチェック
		if(!stop && stageModeManager != null && !stageModeManager.TimeGaugeStop()) {
			// 1秒で指定したスピード分減少
			restTime -= speed * Time.smoothDeltaTime;
		}
		// 残り時間調整
		if(restTime < 0) {
			restTime = 0;
		}
		if(restTime > maxTime) {
			restTime = maxTime;
		}

		// 残り時間が５秒を切ったらカウントダウン音を鳴らす
		if(lastRestTime > 5 && restTime <= 5) {
			MainManager.instance.PlaySound(MainManager.SoundType.TimeCountDown, true);
		}

		// フェードアウト
		if(addTimeLabelAlpha > 0) {
			addTimeLabelAlpha -= labelFadeSpeed * Time.deltaTime;
			addTimeLabel.color = new Color(1, 1, 1, addTimeLabelAlpha);
		} else {
			addTimeLabelAlpha = 0;
			addTimeLabel.text = string.Empty;
			addTime = 0;
		}


		// 時間ゲージスケール更新
		float n = restTime / (maxTime > 0 ? maxTime : 0.00001f);
		if(timeGaugeSprite.fillAmount > n) {
			// The fill moves at most TimeGaugeSpeed per frame, then snaps. For example, 1.0 to 0.9
			// takes three frames: 0.967, 0.933, then 0.9.
			timeGaugeSprite.fillAmount -= TimeGaugeSpeed;

			if(timeGaugeSprite.fillAmount < n)
				timeGaugeSprite.fillAmount = n;
		} else if(timeGaugeSprite.fillAmount < n) {
			timeGaugeSprite.fillAmount += TimeGaugeSpeed;

			if(timeGaugeSprite.fillAmount > n)
				timeGaugeSprite.fillAmount = n;
		}
		// ラベル
		restTimeLabel.text = "" + (int)Mathf.Ceil(restTime);

	}

	/// <summary>
	/// タイム加算
	/// </summary>
	/// <param name="time">加算時間</param>
	public void AddTime(float time, bool continueFlag) {

		// Adds only when continueFlag or addTimeFlag is true, and only amounts of at least 1. The
		// label truncates, so 2.7 shows "+2", and the next Update clamps restTime to maxTime.
		if(!addTimeFlag && !continueFlag) {
			return;
		}

		if(time >= 1) {
			// 表示用に加算分を保持
			addTime = time;
			// 追加
			restTime += time;

			if(addTimeLabel != null) {
				// ラベル
				addTimeLabel.text = "+" + ((int)addTime).ToString();
				addTimeLabel.color = new Color(1, 1, 1, addTimeLabelAlpha);
			}
			// 加算分表示用アルファ値セット
			addTimeLabelAlpha = 1;
		}
	}
}
