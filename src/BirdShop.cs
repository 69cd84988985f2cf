/*
 * Builds a vertical list of cat shop entries by cloning a template BirdItem, using the master cat
 * table and the user's owned cat types. When birdItemList already holds entries, it only refreshes
 * their owned counts and capacity state. With shopOnlyFlag set, only master entries with stage_no
 * -8 are listed; otherwise entries whose type the user owns and whose stage_no is not -8. An entry
 * is marked full when its owned count reaches catTypecapacityCurrent. OpenCatTypeMaxUp offers a
 * capacity purchase below 12 and a message window at or above it.
 */
using System.Collections.Generic;
using Belbedor.Utility;
using UnityEngine;
using UnityEngine.Purchasing;

public class BirdShop : MonoBehaviour
{
    /// <summary>
    /// Template that is cloned for each row and hidden once building ends.
    /// </summary>
    public BirdItem birdItemBase;

    /// <summary>
    /// The current Count doubles as the row index for positioning the next entry.
    /// </summary>
    public List<BirdItem> birdItemList;

    protected const float itemDistanceX = 130f;

    /// <summary>
    /// Vertical spacing per row: the third entry (Count 2) sits 220 units below the template.
    /// </summary>
    protected const float itemDistanceY = -110f;

    public bool shopOnlyFlag;

    public BuyDiamondButton button;

    public MessageWindow catOverWindow;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        List<Mst_Cat> mstCatAll = SaveData.instance.oRMAccessMst.GetMstCatAll();
        List<Tbl_User_Item> catTypeList = SaveData.instance.oRMAccess.GetCatTypeList();

        // An empty list means the entries have not been built yet; otherwise the existing rows are
        // only updated.
        if (birdItemList.Count <= 0)
        {
            // The template is activated first so that clones start active.
            birdItemBase.gameObject.SetActive(true);
            for (int i = 0; i < mstCatAll.Count; i++)
            {
                if (shopOnlyFlag)
                {
                    if (mstCatAll[i].stage_no == -8)
                    {
                        BirdItem birdItem = (BirdItem)Instantiate(birdItemBase);
                        // Clones share the template's parent so their local positions are measured
                        // in the same container.
                        birdItem.transform.parent = birdItemBase.transform.parent;
                        birdItem.transform.localScale = Vector3.one;

                        Vector3 localPosition = birdItemBase.transform.localPosition;
                        localPosition.y += itemDistanceY * birdItemList.Count;
                        birdItem.transform.localPosition = localPosition;

                        birdItem.pricetype = mstCatAll[i].price_type;
                        birdItem.price = mstCatAll[i].price;
                        birdItem.catType = mstCatAll[i].id;
                        // GetCatTypeNum returns a list, and its Count is the number of this cat
                        // type the user owns.
                        int num = SaveData.instance.oRMAccess.GetCatTypeNum(mstCatAll[i].id).Count;
                        birdItem.catNum = num;

                        birdItem.detail = LocalizationCustom.Get(mstCatAll[i].detail, LocalizationCustom.LocalizeType.Normal);
                        birdItem.nameLabel.text = LocalizationCustom.Get("Hamster" + mstCatAll[i].id, LocalizationCustom.LocalizeType.Normal);
                        birdItem.charaSprite.atlas = MainManager.instance.catAtlasList.GetAtlas(mstCatAll[i].id);
                        birdItem.charaSprite.spriteName = CatManager.GetImageName(mstCatAll[i].id, 1);
                        birdItem.priceLabel.text = "×" + mstCatAll[i].price;
                        // Any price_type other than 0 shows the diamond sprite.
                        birdItem.pricetypeSprite.spriteName = (mstCatAll[i].price_type == 0 ? "coin" : "diamond");
                        birdItem.numLabel.text = num + "/" + SaveData.instance.data.catTypecapacityCurrent;
                        // At or above capacity, the button switches to frame_1_6 and the plus
                        // object appears.
                        birdItem.buyButton.spriteName = ((num < SaveData.instance.data.catTypecapacityCurrent) ? "frame_1_5" : "frame_1_6");
                        birdItem.plusObj.SetActive(num >= SaveData.instance.data.catTypecapacityCurrent);
                        birdItem.maxFlag = (num >= SaveData.instance.data.catTypecapacityCurrent);

                        birdItemList.Add(birdItem);
                    }
                    // In shop-only mode, the owned-type matching below is skipped for every master
                    // entry.
                    continue;
                }

                // Matches the master id against the user's item ids. The break adds each master
                // entry at most once, even if the user has several matching rows.
                for (int j = 0; j < catTypeList.Count; j++)
                {
                    if (mstCatAll[i].stage_no != -8 && mstCatAll[i].id == catTypeList[j].item_id)
                    {
                        BirdItem birdItem2 = (BirdItem)Instantiate(birdItemBase);
                        birdItem2.transform.parent = birdItemBase.transform.parent;
                        birdItem2.transform.localScale = Vector3.one;

                        Vector3 localPosition2 = birdItemBase.transform.localPosition;
                        localPosition2.y += itemDistanceY * birdItemList.Count;
                        birdItem2.transform.localPosition = localPosition2;

                        birdItem2.pricetype = mstCatAll[i].price_type;
                        birdItem2.price = mstCatAll[i].price;
                        birdItem2.catType = mstCatAll[i].id;
                        int owned = SaveData.instance.oRMAccess.GetCatTypeNum(mstCatAll[i].id).Count;
                        birdItem2.catNum = owned;

                        birdItem2.detail = LocalizationCustom.Get(mstCatAll[i].detail, LocalizationCustom.LocalizeType.Normal);
                        birdItem2.nameLabel.text = LocalizationCustom.Get("Hamster" + mstCatAll[i].id, LocalizationCustom.LocalizeType.Normal);
                        birdItem2.charaSprite.atlas = MainManager.instance.catAtlasList.GetAtlas(mstCatAll[i].id);
                        birdItem2.charaSprite.spriteName = CatManager.GetImageName(mstCatAll[i].id, 1);
                        birdItem2.priceLabel.text = "×" + mstCatAll[i].price;
                        birdItem2.pricetypeSprite.spriteName = ((mstCatAll[i].price_type == 0) ? "coin" : "diamond");
                        birdItem2.numLabel.text = owned + "/" + SaveData.instance.data.catTypecapacityCurrent;
                        birdItem2.plusObj.SetActive(owned >= SaveData.instance.data.catTypecapacityCurrent);
                        birdItem2.buyButton.spriteName = ((owned < SaveData.instance.data.catTypecapacityCurrent) ? "frame_1_5" : "frame_1_6");
                        birdItem2.maxFlag = (owned >= SaveData.instance.data.catTypecapacityCurrent);

                        birdItemList.Add(birdItem2);
                        break;
                    }
                }
            }
            // The template is hidden again so only the clones remain visible.
            birdItemBase.gameObject.SetActive(false);
        }
        else
        {
            // This refresh path neither adds nor repositions entries; it only recomputes counts,
            // button sprite, plus icon and maxFlag.
            for (int k = 0; k < birdItemList.Count; k++)
            {
                int owned = SaveData.instance.oRMAccess.GetCatTypeNum(birdItemList[k].catType).Count;
                birdItemList[k].catNum = owned;
                birdItemList[k].numLabel.text = owned + "/" + SaveData.instance.data.catTypecapacityCurrent;
                birdItemList[k].buyButton.spriteName = ((owned < SaveData.instance.data.catTypecapacityCurrent) ? "frame_1_5" : "frame_1_6");
                birdItemList[k].plusObj.SetActive(owned >= SaveData.instance.data.catTypecapacityCurrent);
                birdItemList[k].maxFlag = (owned >= SaveData.instance.data.catTypecapacityCurrent);
            }
        }
    }

    public void OpenCatTypeMaxUp()
    {
        // Capacity must be strictly below 12 for a capacity purchase to be offered.
        if (12 > SaveData.instance.data.catTypecapacityCurrent)
        {
            // The item type is derived from the current capacity, so capacity 5 gives 33 + 4 = 37.
            button.itemType = (BuyDiamondButton.ItemType)(33 + (SaveData.instance.data.catTypecapacityCurrent - 1));
            button.OpenBuyWindow();
            return;
        }

        // At capacity 12 or more, the localized message "708" is shown instead.
        OpenCatOverWindow(LocalizationCustom.Get("708", LocalizationCustom.LocalizeType.Normal));
    }

    public void OpenCatOverWindow(string text)
    {
        catOverWindow.text = text;
        catOverWindow.Open();
    }
}
