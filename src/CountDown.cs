/*
 * Shows a number that drops by one about every second as the back sprite's fill drains, and sends
 * each configured message when it reaches zero. OnEnable restarts from numberStart. Draining
 * pauses while frontObject is active or after CountDownStop.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountDown : MonoBehaviour
{
	//背景スプライト
	public UISprite backSprite;
	//数字スプライト
	public UISprite numberSprite;
	//カウントダウン制限値
	public int numberStart;
	//カウントダウン経過数
	int numberCurrent;
	//カウントダウン前に実施する場合に指定するオブジェクト
	public GameObject frontObject;
	//メッセージの送信先
	public List<SendObject> sendObjects;

	bool countDownFlag=true;

	[System.Serializable]
	public class SendObject{
		public GameObject sendObject;
		public string methodName;
		public string stringParam;
	}

	void Awake(){
	}
	void OnEnable(){
		countDownFlag = true;
		backSprite.fillAmount = 1;
		Init ();
	}

	//初期化
	public void Init(){
		if(!gameObject.activeSelf)
			gameObject.SetActive (true);
		numberCurrent = numberStart;
		numberSprite.spriteName = "num_" + numberCurrent;
	}

	//停止
	public void End(){
		if(gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{
		// Fill drops by deltaTime, so each digit lasts about one second of frame time. With
		// frontObject assigned, draining waits until that object is inactive.
		if (frontObject  != null ) {
			if (!frontObject.activeSelf  &&  countDownFlag ) {
				backSprite.fillAmount -= Time.deltaTime;
			}
		}else if(countDownFlag){
			backSprite.fillAmount -= Time.deltaTime;
		}

		if (backSprite.fillAmount <= 0) {
			backSprite.fillAmount = 1;
			numberCurrent --;
			numberSprite.spriteName = "num_" + numberCurrent;

			// Messages fire only on the tick that lands exactly on zero. For example, numberStart
			// 3 shows num_3, num_2, num_1, then num_0 and sends them after about three seconds.
			if(numberCurrent == 0){
				for(int i=0;i<sendObjects.Count;i++){
					// Null targets are skipped, and DontRequireReceiver lets a target without the
					// method pass with no error.
					if(sendObjects[i].sendObject != null)
						sendObjects[i].sendObject.SendMessage(
							sendObjects[i].methodName,
							sendObjects[i].stringParam,
							SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	void CountDownStop(){
		countDownFlag = false;
	}
}
