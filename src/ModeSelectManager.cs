/*
 * Controls the mode select screen: Start hides the message window, then Update counts openTimer
 * down by frame time and sets the window's openFlag once it reaches zero, after which the
 * countdown stops.
 */
using UnityEngine;
using ZPacket;

public class ModeSelectManager : MonoBehaviour {

	public TouchMessage stageButton;

	public GameObject defaultButtons;
	public GameObject loginButtons;
	public MessageWindow window;

	/// <summary>
	/// Delay in seconds; it is never reset, so a later cleared openFlag is set again on the next
	/// frame.
	/// </summary>
	private float openTimer = 0.2f;

	// Use this for initialization
	void Start () {

		//ステージセレクトボタン
		InitStageButton ();

        window.gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {

		if(!window.openFlag){
			openTimer -= Time.deltaTime;
			if(openTimer <= 0){
				window.openFlag = true;
			}
		}
	}

	//ステージセレクトボタン初期化
	private void InitStageButton(){
	}

	private void FacebookLoginFinish(){
		//ステージセレクトへ遷移
		SceneManager2.instance.Load ("StageSelect000");
	}

	private void SetRankingToTitle(){
		//フラグをリセット
		RankingManager.stageSelectToRankingFlag = false;
	}

}
