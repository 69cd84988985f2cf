using UnityEngine;

public class TrainingLevelMeter : MonoBehaviour {
	//マネージャー参照
	public TrainingLevelManager trainingLevelManager;
	//メーターの数値テキスト
	public UILabel nowLevel;
	//トレーニングの現在の経験値テキスト
	public UILabel empirical;
	//「残りの時間」「体力ゲージ」の参照
	public UISprite meterSprite;
	
	// Use this for initialization
	void Start () {
				if (VisitManager.VisitMode) {
						this.gameObject.SetActive (false);
						return;
				}
		UpdateLevel ();
	}

	/// <summary>
	/// 現在のレベルを参照し、ステータスバーの数値を更新する
	/// </summary>
	public void UpdateLevel(){
		
		//現在のレベルを領域外を見ないように補正し格納
		//例：LV3=index2 は 配列[2] - 配列[3]を見る
		//LV3 > index2 > 配列[3] - 配列[2] の経験値が必要
		//LV3 > index2 > 現在経験値 -0(次のLVが上限はないので補正なし) = 不足値
		//不足値 / 必要 or 経験値 / 最大経験値
		var nowLV = TrainingLevelManager.ChangeLevelNum () - 1;
		int needEXP;
		int gap;

		// Level 1 measures from zero to the first threshold; higher levels measure between the
		// previous and the current threshold. Example: thresholds 10, 30 and exp 18 give level 2,
		// showing 8 of 20.
		if (nowLV > 0) {
			//経験値の差分（表示用
			gap= (SaveData.instance.data.trainingExp - SaveData.instance.trainingList[nowLV - 1].exp);
			//経験値の必要数
			needEXP= (SaveData.instance.trainingList[nowLV].exp - SaveData.instance.trainingList[nowLV - 1].exp);
		} else {
						//配列が0ならサクッと出す
						gap = SaveData.instance.data.trainingExp;
						needEXP = SaveData.instance.trainingList [nowLV].exp;
				}

		//ステータスを表示
		nowLevel.text = (nowLV + 1) + "";
		
		//UIの数値に入力
		if(needEXP > 0)
		{
			empirical.text = gap.ToString ();
		}
		else
		{
			empirical.text = "MAX";
		}

		//UIの数値に入力
		meterSprite.fillAmount = (float)gap / (float)needEXP;
	}
}
