/*
 * Builds the room's decoration objects by cloning a template at Start and keeps them in
 * decorationList. In visit mode, the clones come from the visited user's decoration array and use
 * its positions and ids. Otherwise, one clone is made for each Decoration-category item in the
 * local item table. Only items with use_flag 0 are shown and given a sprite. AddDecorationList
 * appends one more clone at runtime and returns its list index. In the dress-up scene, Start does
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DecorationManager : MonoBehaviour {

    //作成するアイテムのベース
    public FurnitureManager decorationBase;
    //作成したアイテムを格納するリスト
    public List<FurnitureManager> decorationList = new List<FurnitureManager>();



	void Start () {

        //ドレスアップで使用する場合は処理しない
        if (CageManager.DressUpScene)
            return;

        // Clearing first means the list holds only the instances built below.
        decorationList.Clear();

        if (VisitManager.VisitMode)
        {
            // Without visit data, no decorations are created.
            if (VisitManager.userOuchiInfo == null || VisitManager.userOuchiInfo.decoration == null)
                return;

            for (int i = 0, rank = VisitManager.userOuchiInfo.decoration.Length; i < rank; i++)
            {
                // Null entries are skipped, so list positions can differ from array positions.
                if (VisitManager.userOuchiInfo.decoration[i] == null)
                    continue;

                FurnitureManager decoration = Instantiate(decorationBase) as FurnitureManager;

                decoration.transform.parent = decorationBase.transform.parent;

                decoration.transform.localScale = Vector3.one;

                // In visit mode, clones are named by item id; locally, they are named by their
                // 1-based position.
                decoration.name = "Decoration" + VisitManager.userOuchiInfo.decoration[i].id;

                // The data supplies only x and y, so z stays zero.
                Vector3 pos = Vector3.zero;

                pos.x = VisitManager.userOuchiInfo.decoration[i].x;
                pos.y = VisitManager.userOuchiInfo.decoration[i].y;

                decoration.transform.localPosition = pos;

                decoration.gameObject.SetActive(true);

                //アイテムNoを保存
                decoration.itemNo = VisitManager.userOuchiInfo.decoration[i].id;

                //作成したアイテムをリストに加える
                decorationList.Add(decoration);

            }


        }
        else
        {
            //アイテムの個数分リストを作る
            List<Tbl_User_Item> itemList = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Decoration);
            // Every decoration item gets an instance, visible or not, so the list length equals
            // the item count.
            for (int i = 0, rank = itemList.Count; i < rank; i++)
            {
                FurnitureManager decoration = Instantiate(decorationBase) as FurnitureManager;

                decoration.transform.parent = decorationBase.transform.parent;

                decoration.transform.localScale = Vector3.one;

                decoration.transform.localPosition = Vector3.zero;

                decoration.name = "Decoration" + (i + 1);

                //アイテムNoを保存
                decoration.itemNo = itemList[i].item_id;

                //専用の固有番号を保存
                decoration.identityNo = itemList[i].state03;

                //使用アイテムを保存
                decoration.useItem = itemList[i];



                // Only these items load a sprite. The others are created hidden without one but
                // still stay in the list.
                if (itemList[i].use_flag == 0)
                {
                    //表示状態にする
                    decoration.gameObject.SetActive(true);

                    //表示状態の時のみ画像を読み込む
                    //デコレーションの画像を変更
                    decoration.ChangeSprite(itemList[i].item_id);
                }

                else
                {
                    decoration.gameObject.SetActive(false);
                }

                //作成したアイテムをリストに加える
                decorationList.Add(decoration);
            }
        }

        //ベースは表示しない
        decorationBase.gameObject.SetActive(false);

	}

    //減らしたデータベースIdの追加を行う
    public int AddDecorationList(int identity_no, Tbl_User_Item item)
    {
        // The template is activated around Instantiate so the clone starts active. It is hidden
        // again afterwards.
        decorationBase.gameObject.SetActive(true);
        FurnitureManager decoration = Instantiate(decorationBase) as FurnitureManager;

        decoration.transform.parent = decorationBase.transform.parent;

        decoration.transform.localScale = Vector3.one;

        // The new clone is placed at the cat camera's local x, with y and z at zero.
        decoration.transform.localPosition = new Vector3(decorationBase.stationaryMove.cageManager.catCamera.transform.localPosition.x,0,0);

        // The name counts from the current length, so with 5 entries the clone becomes
        // "Decoration6".
        decoration.name = "Decoration" + (decorationList.Count + 1);

        decoration.useItem = item;

        decoration.identityNo = identity_no;

        //作成したアイテムをリストに加える
        decorationList.Add(decoration);

        decorationBase.gameObject.SetActive(false);

        // This returns the index of the entry just added, so a list that held 5 returns 5.
        return decorationList.Count - 1;

    }
}
