/*
 * Rolls numberLabel toward currentValue every frame.
 */
using UnityEngine;

public class Score : MonoBehaviour {

	//数値部分にアタッチするじゃね
	public UILabel numberLabel;						//ラベル型の変数

	public int currentValue = 0000;					//現在の数値/6桁

	private float workValue;						//ナンバーロールのための作業変数

	void Start ()
	{

	}

	void Update () 
	{
		//スコアをカウントアップするロールアニメーション
		workValue += (currentValue - workValue)*0.5f;
		if (currentValue - 1 <= workValue) workValue = currentValue;
		numberLabel.text = ((int)workValue).ToString();
	}
}
