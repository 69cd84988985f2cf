/*
 * Builds the records-and-trophies screen. At start it clones a row template once for each record
 * and each trophy, stacks the clones downward from the template, and stretches each scroll
 * collider to fit its row count. The order of calls in Start matters: the default collider height
 * is read before any stretching, and the rows must exist before Update rewrites the first record
 * every frame. SwitchTab keeps recordWindowFlag, the two tab filters and the two windows in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordManager : MonoBehaviour {
    /// <summary>
    /// A scratch vector reused for edits, because transform position and scale come out as struct
    /// copies and must be written back whole.
    /// </summary>
    private Vector3 tempVec;

    public Camera draggableCamera;
    public GameObject recordTabFilter;
    public GameObject trophyTabFilter;
    public GameObject recordWindow;
    public GameObject trophyWindow;
    /// <summary>
    /// True while the record tab is shown. It starts false so that the first SwitchTab("Record")
    /// gets past its guard.
    /// </summary>
    private bool recordWindowFlag = false;


    public RecordIndex recordIndexOriginal;
    /// <summary>
    /// The vertical gap between stacked record rows, in the parent's local units.
    /// </summary>
    public float recordIndexHeight;

    public TrophyIndex trophyIndexOriginal;
    public float trophyIndexHeight;

    public UIDragCamera cameraDragCollider_record;
    public UIDragCamera cameraDragCollider_trophy;
    /// <summary>
    /// The record collider's y scale as set in the scene, captured once and used as the base height
    /// for both colliders.
    /// </summary>
    private float cameraDragColliderDefHeight;


    /// <summary>
    /// Rows are kept in creation order; recordIndexList[0] is the play time row that Update
    /// rewrites.
    /// </summary>
    private List<RecordIndex> recordIndexList = new List<RecordIndex>();
    private List<TrophyIndex> trophyIndexList = new List<TrophyIndex>();

    void Start() {
        InitCameraDragCollider();

        InitTab();
        InitRecord();
        InitTrophy();
    }

    void Update() {
        UpdateRecord();
    }

    //TAB系の処理

    //タブを初期化
    void InitTab() {
        SwitchTab("Record");
    }

    /// <summary>
    /// Asking for the tab already shown returns after the camera reset. An unknown name leaves the
    /// flag unchanged but still reapplies the filters and windows.
    /// </summary>
    void SwitchTab(string tabName) {
        //カメラ位置の初期化
        draggableCamera.transform.localPosition = Vector3.zero;

        //タブの切り替え
        //switch文で切り替え
        switch (tabName) {
            case "Record":
                if(recordWindowFlag) {
                    return;

                } else {
                    recordWindowFlag = true;
                }
                break;

            case "Trophy":
                if (!recordWindowFlag) {
                    return;

                } else {
                    recordWindowFlag = false;
                }
                break;
        }

        //フィルター切り替え
        if (recordWindowFlag) {
            // On the record tab its own filter is hidden and the trophy filter shown. The
            // activeSelf checks skip SetActive calls that would change nothing.
            if (recordTabFilter.activeSelf) {
                recordTabFilter.SetActive(false);
            }
            if (!trophyTabFilter.activeSelf) {
                trophyTabFilter.SetActive(true);
            }

        } else {
            if (!recordTabFilter.activeSelf) {
                recordTabFilter.SetActive(true);
            }
            if (trophyTabFilter.activeSelf) {
                trophyTabFilter.SetActive(false);
            }
        }

        //ウインドウ切り替え
        if (!recordWindowFlag) {
            // The windows follow the same flag, so exactly one of them is active after the switch.
            if (recordWindow.activeSelf) {
                recordWindow.SetActive(false);
            }
            if (!trophyWindow.activeSelf) {
                trophyWindow.SetActive(true);
            }

        } else {
            if (!recordWindow.activeSelf) {
                recordWindow.SetActive(true);
            }
            if (trophyWindow.activeSelf) {
                trophyWindow.SetActive(false);
            }
        }

    }



    //レコードウインドウの処理

    //記録を初期化
    void InitRecord() {
        // The template is activated so every clone starts active; it is deactivated again below so
        // only the clones show.
        if (!recordIndexOriginal.gameObject.activeSelf) {
            recordIndexOriginal.gameObject.SetActive(true);
        }

        // Fractional seconds are dropped before formatting, so 3725.9 becomes 3725 and prints as
        // 01:02:05.
        AddRecordIndex("Play time", System.TimeSpan.FromSeconds((int)SaveData.instance.data.playTime).ToString());
        AddRecordIndex("Logins", SaveData.instance.data.loginTotal.ToString());
        // The cleared-stage count is the number of entries in stageStars.
        AddRecordIndex("Clear stage", SaveData.instance.data.stageStars.Count.ToString());
        AddRecordIndex("Endless score", SaveData.instance.data.endressScore.ToString());

        if (recordIndexOriginal.gameObject.activeSelf) {
            recordIndexOriginal.gameObject.SetActive(false);
        }

        //インデックス整列
        for (int i = 0; i < recordIndexList.Count; i++) {
            tempVec = recordIndexList[i].transform.localPosition;
            //原点底部に配置
            tempVec.y = recordIndexOriginal.transform.localPosition.y - (i * recordIndexHeight);
            recordIndexList[i].transform.localPosition = tempVec;
        }

        // The collider stretch is based on the four record rows.
        UpdateCameraDragColliderHeight(recordIndexList.Count, true);
    }

    //記録を更新
    void UpdateRecord() {
        // Relies on InitRecord having added the play time row first, and throws if the list is
        // empty. It shows MainManager's running total, not the saved value used at start.
        recordIndexList[0].valueText.text = System.TimeSpan.FromSeconds((int)MainManager.instance.playTimeTotal).ToString();
    }

    //記録インデックスを追加
    void AddRecordIndex(string titleText, string valueText) {
        //プレハブインスタンスを生成
        GameObject instance = Instantiate(recordIndexOriginal.gameObject);

        RecordIndex index = instance.GetComponent<RecordIndex>();

        //インスタンスの座標と大きさ
        index.transform.parent = recordIndexOriginal.transform.parent;
        // Setting parent keeps world placement, so local position and scale are copied from the
        // template afterwards.
        index.transform.localPosition = recordIndexOriginal.transform.localPosition;
        index.transform.localScale = recordIndexOriginal.transform.localScale;

        //表示する文字
        index.titleText.text = titleText;
        index.valueText.text = valueText;

        //リストに追加
        recordIndexList.Add(index);
    }



    //トロフィーウインドウの処理

    //トロフィーを初期化
    void InitTrophy() {
        // The same template activation as for records, so the cloned trophy rows start active.
        if (!trophyIndexOriginal.gameObject.activeSelf) {
            trophyIndexOriginal.gameObject.SetActive(true);
        }

        // Play time is in seconds, so each threshold is hours times 3600; for example, 10800 is 3
        // hours. A trophy counts as earned once the value reaches its threshold.
        AddTrophyIndex("1 hour play", SaveData.instance.data.playTime >= 3600);
        AddTrophyIndex("3 hour play", SaveData.instance.data.playTime >= 10800);
        AddTrophyIndex("5 hour play", SaveData.instance.data.playTime >= 18000);
        AddTrophyIndex("7 hour play", SaveData.instance.data.playTime >= 25200);
        AddTrophyIndex("10 hour play", SaveData.instance.data.playTime >= 36000);
        AddTrophyIndex("15 hour play", SaveData.instance.data.playTime >= 54000);
        AddTrophyIndex("20 hour play", SaveData.instance.data.playTime >= 72000);
        AddTrophyIndex("30 hour play", SaveData.instance.data.playTime >= 108000);
        AddTrophyIndex("40 hour play", SaveData.instance.data.playTime >= 144000);
        AddTrophyIndex("50 hour play", SaveData.instance.data.playTime >= 180000);
        AddTrophyIndex("60 hour play", SaveData.instance.data.playTime >= 216000);
        AddTrophyIndex("75 hour play", SaveData.instance.data.playTime >= 270000);
        AddTrophyIndex("100 hour play", SaveData.instance.data.playTime >= 360000);
        AddTrophyIndex("150 hour play", SaveData.instance.data.playTime >= 540000);
        AddTrophyIndex("300 hour play", SaveData.instance.data.playTime >= 1080000);

        // Login trophies compare loginTotal with the count in each title.
        AddTrophyIndex("3 logins", SaveData.instance.data.loginTotal >= 3);
        AddTrophyIndex("5 logins", SaveData.instance.data.loginTotal >= 5);
        AddTrophyIndex("10 logins", SaveData.instance.data.loginTotal >= 10);
        AddTrophyIndex("20 logins", SaveData.instance.data.loginTotal >= 20);
        AddTrophyIndex("30 logins", SaveData.instance.data.loginTotal >= 30);
        AddTrophyIndex("50 logins", SaveData.instance.data.loginTotal >= 50);
        AddTrophyIndex("100 logins", SaveData.instance.data.loginTotal >= 100);
        AddTrophyIndex("150 logins", SaveData.instance.data.loginTotal >= 150);
        AddTrophyIndex("200 logins", SaveData.instance.data.loginTotal >= 200);
        AddTrophyIndex("300 logins", SaveData.instance.data.loginTotal >= 300);
        AddTrophyIndex("400 logins", SaveData.instance.data.loginTotal >= 400);
        AddTrophyIndex("500 logins", SaveData.instance.data.loginTotal >= 500);
        AddTrophyIndex("600 logins", SaveData.instance.data.loginTotal >= 600);
        AddTrophyIndex("750 logins", SaveData.instance.data.loginTotal >= 750);
        AddTrophyIndex("1000 logins", SaveData.instance.data.loginTotal >= 1000);

        // Stage trophies use the number of stageStars entries, as the record row does.
        AddTrophyIndex("3 stage clear", SaveData.instance.data.stageStars.Count >= 3);
        AddTrophyIndex("5 stage clear", SaveData.instance.data.stageStars.Count >= 5);
        AddTrophyIndex("10 stage clear", SaveData.instance.data.stageStars.Count >= 10);
        AddTrophyIndex("15 stage clear", SaveData.instance.data.stageStars.Count >= 15);
        AddTrophyIndex("20 stage clear", SaveData.instance.data.stageStars.Count >= 20);
        AddTrophyIndex("30 stage clear", SaveData.instance.data.stageStars.Count >= 30);
        AddTrophyIndex("40 stage clear", SaveData.instance.data.stageStars.Count >= 40);
        AddTrophyIndex("50 stage clear", SaveData.instance.data.stageStars.Count >= 50);
        AddTrophyIndex("60 stage clear", SaveData.instance.data.stageStars.Count >= 60);
        AddTrophyIndex("70 stage clear", SaveData.instance.data.stageStars.Count >= 70);
        AddTrophyIndex("80 stage clear", SaveData.instance.data.stageStars.Count >= 80);
        AddTrophyIndex("100 stage clear", SaveData.instance.data.stageStars.Count >= 100);
        AddTrophyIndex("110 stage clear", SaveData.instance.data.stageStars.Count >= 110);
        AddTrophyIndex("120 stage clear", SaveData.instance.data.stageStars.Count >= 120);
        AddTrophyIndex("150 stage clear", SaveData.instance.data.stageStars.Count >= 150);

        if (trophyIndexOriginal.gameObject.activeSelf) {
            trophyIndexOriginal.gameObject.SetActive(false);
        }

        //インデックス整列
        for (int i = 0; i < trophyIndexList.Count; i++) {
            tempVec = trophyIndexList[i].transform.localPosition;
            //原点底部に配置
            tempVec.y = trophyIndexOriginal.transform.localPosition.y - (i * trophyIndexHeight);
            trophyIndexList[i].transform.localPosition = tempVec;
        }

        UpdateCameraDragColliderHeight(trophyIndexList.Count, false);
    }

    //トロフィーインデックスを追加
    void AddTrophyIndex(string titleText, bool trophyFlag) {
        //プレハブインスタンスを生成
        GameObject instance = Instantiate(trophyIndexOriginal.gameObject);

        TrophyIndex index = instance.GetComponent<TrophyIndex>();

        //インスタンスの座標と大きさ
        index.transform.parent = trophyIndexOriginal.transform.parent;
        // As with records, local placement is reapplied after reparenting.
        index.transform.localPosition = trophyIndexOriginal.transform.localPosition;
        index.transform.localScale = trophyIndexOriginal.transform.localScale;

        //表示する文字
        index.titleText.text = titleText;
        // Earned trophies draw at full opacity, and unearned ones at 30 percent alpha in the same
        // colour.
        index.trophy.color = trophyFlag ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.3f);

        //リストに追加
        trophyIndexList.Add(index);
    }


    // DraggableCameraに任せるとウインドウの当たり判定がずれるので、切り替え式
    //スクロールの当たり判定の初期化
    void InitCameraDragCollider() {
        // Must run before any stretch, so that the base stays the scene value; Start calls it
        // first for this reason.
        cameraDragColliderDefHeight = cameraDragCollider_record.transform.localScale.y;
    }

    //スクロールの当たり判定の更新
    void UpdateCameraDragColliderHeight (int indexCount, bool record) {
        // 掛ける大きさ(y)はPrefabのものを流用しています。
        if (record) {
            tempVec = cameraDragCollider_record.transform.localScale;
            // Height grows by the template's y scale for each row. For example, a base of 400 with
            // 4 rows of scale 100 gives 800.
            tempVec.y = cameraDragColliderDefHeight + indexCount * recordIndexOriginal.transform.localScale.y;
            cameraDragCollider_record.transform.localScale = tempVec;

        } else {
            tempVec = cameraDragCollider_trophy.transform.localScale;
            // The trophy collider gets the same base and the same per-row factor, so its 45 rows
            // add 45 times that factor.
            tempVec.y = cameraDragColliderDefHeight + indexCount * recordIndexOriginal.transform.localScale.y;
            cameraDragCollider_trophy.transform.localScale = tempVec;
        }
    }
}
