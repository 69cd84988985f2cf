/*
 * Builds and refreshes the sale packs shown in the package window while a sale timer runs. Start
 * clears earlier copies and clones a template item for each qualifying sale entry in the current
 * group. It lays the copies out in a column and marks those already bought as sold out. Update
 * redraws the shared countdown on each item and on extra labels, keeps the package button placed
 * and shown only while the sale lasts, and closes the window when the timer ends. UpdatePackage
 * re-checks the bought flags and shortens the sale once every pack is bought.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class PackageWindow : MonoBehaviour
{
	public static PackageWindow instance;
    public DiamondShopItem salePackBase;
    public List<DiamondShopItem> salePackList;
    public List<UILabel> packageTimerLabelList;
    public const int DistanceSaleY = -130;    //セールパック同士の差
    /// <summary>
    /// Prefix of the PlayerPrefs flag kept for each pack id; a nonzero value marks that pack as
    /// bought.
    /// </summary>
    public const string PackageBuyKey = "PackageBuyKey_";
    public MessageWindow packageWindow;

    public GameObject packageButton;

	void Start ()
	{
	    instance = this;

        if (SaveData.instance.data.saleTimer > 0 && DiamondShop.saleList != null )
        {
            packageButton.SetActive(true);
            salePackBase.gameObject.SetActive(true);
            // Destroys the copies from an earlier call, so re-running Start, as Update does, does
            // not stack duplicate items.
            for (int i = 0; i < salePackList.Count; i++)
            {
                if (salePackList[i] != null)
                {
                    Destroy(salePackList[i].gameObject);
                }
            }
            salePackList.Clear();
            int listCount = 0;
            for (int i = 0; i < DiamondShop.saleList.Count; i++)
            {
                // Sale entries are matched to the save data's saleid plus one, so saleid 0 selects
                // groupId 1.
                if (DiamondShop.saleList[i].groupId == SaveData.instance.data.saleid + 1)
                {
                    salePackBase.gameObject.SetActive(true);
                    if (DiamondShop.GetBuySaleData(DiamondShop.saleList[i].id))
                    {
                        // Each copy is reparented beside the template and given its scale and
                        // rotation, because Instantiate without a parent creates it at the scene
                        // root.
                        DiamondShopItem temp = Instantiate(salePackBase) as DiamondShopItem;
                        temp.transform.parent = salePackBase.transform.parent;
                        temp.transform.localScale = salePackBase.transform.localScale;
                        temp.transform.localEulerAngles = salePackBase.transform.localEulerAngles;
                        temp.packageItem1Label.text = DiamondShop.saleList[i].coin.ToString("#,0");
                        temp.packageItem2Label.text = DiamondShop.saleList[i].diamond.ToString("#,0");
                        temp.packageOffSprite.spriteName = "package_off_" + DiamondShop.saleList[i].spriteName;
                        // Japan uses its own price sprite prefix; every other country shares one.
                        temp.packagePriceSprite.spriteName = (Global.country == "JP") ? "package_price_jp_" + DiamondShop.saleList[i].spriteName : "package_price_" + DiamondShop.saleList[i].spriteName;
                        temp.packageTimeBackGroundSprite.spriteName = "package_timerback_" + DiamondShop.saleList[i].spriteName;
                        temp.packageBackGroundSprite.spriteName = "package_frame_" + DiamondShop.saleList[i].spriteName;

                        temp.billingControllerCustom.BillingProductId = (Cross.Android.BillingProductId)System.Enum.Parse(typeof(Cross.Android.BillingProductId), DiamondShop.saleList[i].productId);
                        temp.packageId = DiamondShop.saleList[i].id;
                        Vector3 position = salePackBase.transform.localPosition;
                        // listCount counts only the items actually created, so the third shown
                        // pack sits 260 units below the template.
                        position.y += DistanceSaleY * listCount;
                        temp.transform.localPosition = position;

                        if(PlayerPrefs.GetInt(PackageBuyKey + DiamondShop.saleList[i].id, 0) != 0)
                        {
                            temp.packagePriceSprite.spriteName = "sold_out_stamp";
                            temp.packageButtonSprite.color = Color.gray;
                            temp.packageButtoncollider.enabled = false;
                        }

                        salePackList.Add(temp);
                        listCount++;
                    }
                }
            }
        }

        // The template itself ends up hidden, whether or not any copies were made.
        salePackBase.gameObject.SetActive(false);
	}
	
	void Update ()
	{
        if (salePackList != null && SaveData.instance.data.saleTimer > 0 ) 
        {
                string timeLabel = ((int)(SaveData.instance.data.saleTimer / 60 / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.saleTimer / 60) % 60).ToString("00") + ":" + ((int)(SaveData.instance.data.saleTimer) % 60).ToString("00");

                for(int i = 0; i < salePackList.Count; i++)
                {
                    // Bought packs have their collider disabled, and that flag is what selects a
                    // zeroed timer here instead of the countdown.
                    if (salePackList[i].packageButtoncollider.enabled)
                    {
                        salePackList[i].packageTimeLabel.text = timeLabel;
                    }
                    else
                    {
                        salePackList[i].packageTimeLabel.text = "00:00:00";
                    }
                }

                for(int i = 0; i < packageTimerLabelList.Count; i++)
                {
                    packageTimerLabelList[i].text = timeLabel;
                }
        }

        if(packageButton != null)
        {
            if(SaveData.instance.data.saleTimer > 0 && DiamondShop.saleList != null)
            {
                if(!packageButton.activeSelf)
                {
                    // Re-runs Start to rebuild the items when a sale is active while the button is
                    // still hidden.
                    Start();
                }

                // Shifts the button 75 units down while firstPlayTimer is positive.
                float posY = SaveData.instance.data.firstPlayTimer > 0.0f ? -75f : 0;

                if (RouletteManager.RouletteBonusCount > 0 && Application.loadedLevelName == "Cage")
                {
                    packageButton.transform.localPosition = new Vector3(190f, 190f + posY, -100f);
                }
                else
                {
                    packageButton.transform.localPosition = new Vector3(190f, 300f + posY, -100f);
                }
                packageButton.SetActive(true);
            }else
            {
                packageButton.SetActive(false);
            }
        }

        if (packageWindow.openFlag && SaveData.instance.data.saleTimer <= 0)
        {
            packageWindow.Close();
        }
	}

    public void UpdatePackage()
    {
        int packageCount = 0;
        for(int i = 0;  i < salePackList.Count; i++)
        {
            if(PlayerPrefs.GetInt(PackageBuyKey + salePackList[i].packageId, 0) != 0)
            {
                salePackList[i].packagePriceSprite.spriteName = "sold_out_stamp";
                salePackList[i].packageButtonSprite.color = Color.gray;
                salePackList[i].packageButtoncollider.enabled = false;
                packageCount++;
            }
        }

        // When every pack is bought, the sale timer is cut to 0.01 rather than zero; an empty list
        // also satisfies this check, as 0 >= 0.
        if(packageCount >= salePackList.Count)
        {
            SaveData.instance.data.saleTimer = 0.01f;
        }
    }

	private void OpenAction()
	{
		// Pairs each field name with its value in one flat array; action_category encodes the
		// sale, so saleid 2 gives 802.
		var items = new string[]{
			"device_id", Global.deviceId,
			"action_state01", SaveData.instance.data.isPurchase.ToString(),
			"action_state02", TrainingLevelManager.ChangeLevelNum().ToString(),
			"action_state03", SaveData.instance.data.coinNum.ToString(),
			"user_state01", SaveData.instance.data.stageStars.Count.ToString(),
			"user_state02", (SaveData.instance.data.totalLoginDay).ToString(),
			"user_state03", ((long)(SaveData.instance.data.playTime)).ToString(),
			"action_category", (800 + SaveData.instance.data.saleid).ToString(),
			"app_ver", "1"
		};
		// Builds the request from the pairs and starts sending it to the InsertUserAction address.
		JsonOperation ope = JsonManager.Create (URL.InsertUserAction, items);
		ope.Start();
	}



}
