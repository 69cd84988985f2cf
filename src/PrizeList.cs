/*
 * At start it clones the Prize template once for each valid roulette entry of the chosen game
 * mode. The clones are spaced 70 units apart in x, each gets its entry, and then the template is
 * hidden. It does nothing when the template is missing or the mode has no information.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrizeList : MonoBehaviour {

    private const float DistanceX = 70; //間隔

    [SerializeField] private WheelGame.GameMode gameMode;
    [SerializeField] private Prize prize; //景品オブジェクトの元

    [SerializeField]
    private List<Prize> prizeList = new List<Prize>(); //生成してリストを持つ

    private Vector3 pos;

	// Use this for initialization
	void Start () {
	    //ゲームモードに合わせて生成

        if (prize == null || !WheelGame.CheckInformation(gameMode))
        {
            return;
        }

        int mode = (int)gameMode;
        Prize work = null; //生成用ワーク

        // Emptying the list removes old references so the x offsets start from zero; it does not
        // destroy earlier objects.
        prizeList.Clear();

        for (int i = 0, max = WheelGame.GameInformationList[mode].roulette_list.Count; i < max; i++)
        {
            // Null entries and entries with piece_id of 0 or less get no clone.
            if (WheelGame.GameInformationList[mode].roulette_list[i] == null || WheelGame.GameInformationList[mode].roulette_list[i].piece_id <= 0)
            {
                continue;
            }

            work = Instantiate(prize) as Prize;
            work.transform.name = "Prize" + (i + 1);
            work.transform.parent = prize.transform.parent;                                 //親設定
            work.transform.localScale = prize.transform.localScale;                         //ローカルスケール
            work.transform.localEulerAngles = prize.transform.localEulerAngles;             //ローカルアングル
            pos = prize.transform.localPosition;
            // The offset uses the number of clones made so far, not i, so skipped entries leave no
            // gap. If only entries 0 and 2 are valid, they get offsets 0 and 70 but the names
            // "Prize1" and "Prize3".
            pos.x += DistanceX * prizeList.Count;
            work.transform.localPosition = pos;                                             //ローカル位置
            work.roulette_list = WheelGame.GameInformationList[mode].roulette_list[i];      //変数を送る
            prizeList.Add(work); //リストに追加
        }

        prize.gameObject.SetActive(false);
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
