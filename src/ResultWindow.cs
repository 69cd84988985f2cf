using UnityEngine;
using Stores;

public class ResultWindow : MonoBehaviour {

	//各ウィンドウで共有する部分のスクリプト

	public Score score;
	public UILabel scoreLabel;	//結果画面用ラベル

	public UISprite resultLogo;		//リザルトロゴ
	public bool resultLogoFade;		//リザルトロゴ演出フラグ

	public bool rankingSendFlag;	//ランキング送信フラグ

	public Window window;

	public GameObject Filter;		//フィルター

	public TouchMessage retryButton;

	public UISprite retryLogo;

	// Use this for initialization
	void Awake () {
		//ウィンドウ開閉の初期化
		InitOpenAnimation ();
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		//開閉処理
		UpdateOpenAnimation ();
	}

	//演出の初期化
	public void InitOpenAnimation(){

		//リザルトウィンドウにフィルター
		if (gameObject.activeSelf == true) {
			// Hiding itself stops this Update, so the logo fade cannot run until Open activates
			// the object again.
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}

		resultLogo.alpha = 0.0f;		//リザルトロゴ
		resultLogoFade = false;		//リザルトロゴ演出フラグ

		//ウィンドウ
		window.Init();
	}

	//演出の更新
	private void UpdateOpenAnimation(){

		if (resultLogoFade == true) {
			resultLogo.alpha += Time.deltaTime;

			// alpha climbs by deltaTime, so the logo reaches full opacity in about one second.
			if(resultLogo.color.a >= 1.0f){
				resultLogoFade = false;
				ResultFadeFinish ();	//リザルト表示終了
			}
		}
	}

	//リザルト画面を開く
	public void Open(){
		//ウィンドウが開き終わるまで実行しない
		if (resultLogoFade == true) {
			return;
		}

		//フラグを立ててアルファ値だけ徐々にあげる
		resultLogoFade = true;

		//リザルトウィンドウにフィルター
		if (gameObject.activeSelf == false) {
			gameObject.SetActive(true);
		}
		if (Filter.gameObject.activeSelf == false) {
			Filter.gameObject.SetActive(true);
		}
		// Restores normal time so the fade, which uses Time.deltaTime, can advance even if the
		// game was paused.
		Time.timeScale = 1.0f;
	}

	//リザルトフェードが終了してからのメソッド
	private void ResultFadeFinish(){

		//スコアを表示
		if (scoreLabel != null) {
			scoreLabel.text = score.currentValue.ToString ();
		}

		//各ウィンドウ側でOpenする処理を呼び出す
		window.Open ();
	}
}
