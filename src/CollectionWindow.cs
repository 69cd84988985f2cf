/*
 * Lays out 44 collection items, 11 rows of 4, from template objects at Start, and refreshes them
 * whenever the window opens. On open, each item gets its saved count and a new flag. The flag
 * comes from comparing current counts with the underscore-separated snapshot string the manager
 * keeps from the previous open. After the counts are saved, the snapshot is replaced with the
 * saved string. An item is therefore flagged new only on the first open after its count rises
 * above zero.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class CollectionWindow : MonoBehaviour
{

    public MessageWindow collectionWindow;

    //スクロールバーのベース
    public GameObject scrollBgBase;
    //作成するアイテムのベース
    public CollectionItem collectionItemBase;
    public CollectionManager collectionManager;

    /// <summary>
    /// Items are indexed row-major as y * Num + x, so row 2, column 3 is item 11.
    /// </summary>
    public const int NumType = 11; //11行
    public const int Num = 4; //1列４つ

    private const int FrameWidth = 400; //フレームの長さ

    /// <summary>
    /// Filled in creation order, so entry i lines up with collectionNumList[i] and the i-th token
    /// of the snapshot string.
    /// </summary>
    List<CollectionItem> saveCollectionList = new List<CollectionItem>();

    void Start()
    {

        Init();

    }

    //コレクションのオープン処理
    public void OpenCollectionWindow()
    {
        collectionWindow.openFlag = true;

        //アイテムごとの取得したかどうかチェック
        collectionManager.GetItemCheckAll();

        // For example, "0_3_0_" is trimmed to "0_3_0" and split into three tokens, one per item.
        string[] allItemNumList = collectionManager.oldCollectionListString.TrimEnd('_').Split('_');

        bool newFlagSetting = false;

        int itemNum = 0;
        for (int i = 0, rank = saveCollectionList.Count; i < rank; i++)
        {
            if (saveCollectionList[i] == null) continue;

            newFlagSetting = false;
            // An item with no saved entry is treated as having a count of zero.
            itemNum = SaveData.instance.collectionNumList.Count > i ? SaveData.instance.collectionNumList[i] : 0;
            if (allItemNumList.Length > i)
            {
                // An old value of 0 or less with a current count above 0 marks the item new. Old
                // "0" and now 2 gives true; old "3" and now 5 gives false. Items past the end of
                // the snapshot are never new.
                newFlagSetting = int.Parse(allItemNumList[i]) <= 0 && itemNum > 0;
            }

            saveCollectionList[i].Init(itemNum, newFlagSetting);
        }

        //選択肢の個数をセーブリストに保存して、新規かどうかの判定
        if (SaveData.instance != null && SaveData.instance.data != null)
            SaveData.instance.SaveCollectionNumList();

        //比較用に保存
        if (collectionManager != null)
        {
            // This runs after the save, so the next open compares against the counts shown now.
            collectionManager.oldCollectionListString = SaveData.instance.data.collectionNum;
        }

    }

    private void Init()
    {
        if (collectionItemBase == null || scrollBgBase == null)
            return;

        // Backgrounds and items share this spacing, so each item row lines up with its background
        // row.
        const float scrollItemInterval = 140f;


        //まずはスクロールバックグラウンドのリストを作成
        for (int i = 0, rank = NumType; i < rank; i++)
        {

            GameObject scrollBg = Instantiate(scrollBgBase);

            scrollBg.transform.parent = scrollBgBase.transform.parent;

            scrollBg.transform.localScale = Vector3.one;

            Vector3 localPos = scrollBgBase.transform.localPosition;

            // Row i sits i * 140 below the template, so row 3 is 420 lower.
            localPos.y = scrollBgBase.transform.localPosition.y - i * scrollItemInterval;

            scrollBg.transform.localPosition = localPos;
        }

        // The template is hidden once copied, so only the 11 copies are shown.
        scrollBgBase.SetActive(false);

        //最初の位置は横幅の２分の１開けて配置
        float baseX = -200 + (collectionItemBase.sprite.width * 0.5f);
        float colWidth = 100;
        //x方向に100ずつずらす
        //作成
        for (int y = 0, rankY = NumType; y < rankY; y++)
        {
            for (int x = 0, rankX = Num; x < rankX; x++)
            {
                CollectionItem coll = Instantiate(collectionItemBase);

                coll.name = "Collection " + (y * Num + x);
                coll.transform.parent = collectionItemBase.transform.parent;

                coll.transform.localScale = Vector3.one;

                Vector3 pos = collectionItemBase.transform.localPosition;
                pos.y = collectionItemBase.transform.localPosition.y - y * scrollItemInterval;
                pos.x = baseX + x * colWidth;
                coll.transform.localPosition = pos;

                //アイテムのセットタイプ
                coll.SetType(y * Num + x);
                saveCollectionList.Add(coll);
            }
        }

        // Hiding the template after cloning leaves exactly the 44 copies visible.
        collectionItemBase.gameObject.SetActive(false);

    }


}
