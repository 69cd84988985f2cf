using UnityEngine;
using Stores;

public class RewardIndex : MonoBehaviour {

	public UILabel getCountLabel;	//真ん中の得られるコンテナ数
	public UILabel getRankLabel;	//真ん中の得られるランキング順位
	public UILabel itemNameLabel;	//上のアイテム名ラベル
	public UISprite icon;

	/// <summary>
	/// Plain data set by the list that builds these entries; this class only holds the values.
	/// </summary>
	public int id;
	public int presentType;
	public int presentId;
	public int elementVolume;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
