using UnityEngine;

/// <summary>
/// Holds references to one leaderboard row's NGUI widgets; assign them in the Inspector.
/// </summary>
public class RankingIndex : MonoBehaviour {

	//유저 닉네임,순위,등록날짜,포인트,스테이지
	public UILabel playerName,rank,date,point,stage,country;

	public UISprite countrySprite;

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
