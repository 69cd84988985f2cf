/*
 * Shows the daily login bonus. In the right start scene it asks the server whether a bonus is due;
 * if so, it counts the login streak, lays out day cells from DiamondShop.LoginBonusItemList, pays
 * today's coins or diamonds and fades in the panel. The fade runs in Update, and when it ends the
 * message window opens. After FinishClose, a special campaign bonus with its own 5-column grid may
 * follow, then a pending sale package window. The static isBonus and continueFlag carry the server
 * answer to a cat-bonus instance (catBonusFlag), which skips the request and reuses them.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;
using System.Collections.Generic;
using minigame;

/// <summary>
/// ログインボーナスの制御クラス
/// </summary>

public class LoginBonus : MonoBehaviour
{


    /// <summary>
    /// ログインボーナスリザルト
    /// </summary>
    [System.Serializable]
    public class LoginBonusFlag
    {
        /// <summary>
        /// The daily bonus is granted only when this is 1; any other value, like a null response,
        /// skips it.
        /// </summary>
        public int bonus_flg;
        /// <summary>
        /// 1 extends the login streak by one; any other value restarts it at 1 in InitLoginBonus.
        /// </summary>
        public int is_renzoku;
        public string slogin_title_jp = string.Empty;
        public string slogin_title = string.Empty;
        public string slogin_description_jp = string.Empty;
        public string slogin_description = string.Empty;
        public string slogin_start = string.Empty;
        public string slogin_end = string.Empty;
        /// <summary>
        /// Above 0, FinishClose goes on to the special bonus; a value differing from the saved
        /// specialLoginId restarts that campaign's day count.
        /// </summary>
        public int slogin_id = 0;
        /// <summary>
        /// One entry per special-campaign cell, laid out in list order; an entry is granted when
        /// its day equals the saved special login day.
        /// </summary>
        public List<Reward> slogin_reward;
        /// <summary>
        /// 1 sets RouletteManager.DispPercentageEqualFlag true, any other value false.
        /// </summary>
        public int roulette_haba_type = 1;
        public SalePackage salepackage;
        public List<RouletteManager.RouletteList> roulette_list = new List<RouletteManager.RouletteList>();

        public class Reward
        {
            public int day;
            public int item_type;
            public int item_id;
            public int item_num;
            public int featured;
        }

        public class SalePackage
        {
            public int id;
            public string product_id = string.Empty;
            /// <summary>
            /// Hours; multiplied by 3600 into packageTimer, so 24 becomes 86400.
            /// </summary>
            public int time;
            public string title_jp;
            public string title_en;
            public int coin;
            public int diamond;
            public string percent_text;
            public int price;
            public string price_jp;
            public string price_en;
        }
    }

    public GameObject loginBonusPanel;
    public UISprite loginBonusLogo;
    /// <summary>
    /// Set by Open and read each frame by UpdateOpenAnimation; while true, a second Open is
    /// ignored.
    /// </summary>
    public bool loginBonusLogoFade;

    public MessageWindow messageWindow;
    public GameObject dispFilter;

    public GameObject bonusParticle;
    public bool catBonusFlag = false;
    /// <summary>
    /// Static so a later cat-bonus instance sees that the normal bonus was granted; the cat
    /// instance clears it after showing its own bonus.
    /// </summary>
    public static bool isBonus = false;
    public UILabel totalLabel;
    public UILabel continueLabel;
    public UILabel itemLabel;
    /// <summary>
    /// Set when a sale package was applied, so its window opens after the bonus windows close.
    /// </summary>
    private bool packageOpenFlag = false;
    public MessageWindow packageWindow;

    private LoginBonusFlag loginBonusFlag;
    /// <summary>
    /// Static copy of is_renzoku, also read by the cat instance, which never gets a response of its
    /// own.
    /// </summary>
    private static int continueFlag = 0;
    public const string rouletteListKey = "rouletteListKey";

    /// <summary>
    /// Clones of bonusBase in row-major order; InitLoginBonus indexes them by checkId, which
    /// matches the add order only while the list starts empty.
    /// </summary>
    private List<LoginBonusBase> bonusList = new List<LoginBonusBase>();
    public LoginBonusBase bonusBase;

    public Vector3 offsetPos;
    private float offsetX = 55;
    private float offsetYUp = -60;
    private float offsetYDown = -170;
    /// <summary>
    /// Row count of the normal grid; columns are the item count divided by this with integer
    /// division.
    /// </summary>
    public int bonusTotalY;

    public int continueDay = 0;
    public int totalDay = 0;

    private Vector3 pos;

    /// <summary>
    /// Set once today's cell is found, so ResultFadeFinish shows bonusParticle over it.
    /// </summary>
    private bool particleFlag = false;

	public UILabel day;
    public UILabel titleLabel;
    public UILabel description;

    public GameObject moveObj;

    /// <summary>
    /// Paired by index with spriteScls: 0 is diamond at 50x50, 1 is coin at 38x38.
    /// </summary>
    private List<string> spriteItemNames = new List<string>(){"diamond", "coin"};
    private List<Vector2> spriteScls = new List<Vector2>(){new Vector2(50, 50), new Vector2(38, 38)};

    public LoginBonusBase specialLoginBonusBase;
    private List<LoginBonusBase> specialbonusList = new List<LoginBonusBase>();
    public MessageWindow specialLoginWindow;
    /// <summary>
    /// Column and row spacing of the special grid, 5 cells per row; the negative Y puts each row
    /// below the previous one.
    /// </summary>
    private const float specialoffsetX = 85;
    private const float specialoffsetY = -106;

    void Start()
    {
        // The bonus opens only in the start scene cageStartFlag selects: Cage when set,
        // StageSelect000 when not.
        if((SaveData.instance.data.cageStartFlag && Application.loadedLevelName == "Cage")
            || (!SaveData.instance.data.cageStartFlag && Application.loadedLevelName == "StageSelect000"))
        {
            InitOpenAnimation();
        }
    }

    void Update()
    {
        UpdateOpenAnimation();
    }

    public void InitOpenAnimation()
    {
        // Panel, filter and logo start hidden; Open shows them once the answer says a bonus is
        // due.
        loginBonusPanel.SetActive(false);
        dispFilter.gameObject.SetActive(false);

        if(catBonusFlag)
            loginBonusLogo.spriteName = "cat_bonus_tx";

        loginBonusLogo.alpha = 0;
        loginBonusLogoFade = false;

        // The normal instance asks URL.UtilFlags; the cat instance goes straight to the success
        // handler with null and relies on the static state the normal instance set.
        if(!catBonusFlag)
            JsonManager.Create(URL.UtilFlags, LoginBonusFlagSuccess, LoginBonusFlaggFailure, null, "device_id", Global.deviceId, "app_ver", 65.ToString(), "country_code",Global.country.ToLower(),"sale_first",SaveData.instance.data.packageFirst.ToString()).Start();
        else
            LoginBonusFlagSuccess(null);

    }

    private void UpdateOpenAnimation()
    {
        if(loginBonusLogoFade)
        {
            // Alpha grows by the frame time, so the logo reaches full opacity in about one second
            // before the message window opens.
            loginBonusLogo.alpha += Time.deltaTime;
            if(loginBonusLogo.color.a >= 1)
            {
                loginBonusLogoFade = false;

                ResultFadeFinish();
            }
        }
    }

    void LoginBonusFlagSuccess(JsonOperation jo)
    {
        var bonusFlag = 0;

        // Builds DiamondShop.LoginBonusItemList, which InitLoginBonus reads for grid size and
        // rewards, so it must run first.
        DiamondShop.SetLoginBonusList();

        if(jo != null)
        {
            loginBonusFlag = jo.GetJson<LoginBonusFlag>();

            bonusFlag = loginBonusFlag.bonus_flg;

            continueFlag = loginBonusFlag.is_renzoku;

           
        }

        // bonusFlag stays 0 when jo is null, so the cat instance can only take the else-if branch.
        if(bonusFlag == 1)
        {
            isBonus = true;

            // A new day's bonus also resets these daily counters and lowers NewsLaterDay by one.
            SaveData.instance.data.friendStrokeGetNum = 0;
            SaveData.instance.data.facebookInviteNum = 0;
            SaveData.instance.data.raceDaily = 0;
            MainManager.NewsLaterDay --;


            InitLoginBonus();
            Open();

            if (loginBonusFlag != null)
            {
                // Roulette state from the answer replaces RouletteManager's, and the list is saved
                // to PlayerPrefs for DeserializeRouletteList.
                RouletteManager.RouletteBonusCount = 4;

                PlayerPrefs.SetFloat("RouletteTimerKey", RouletteManager.RouletteTimer);
                RouletteManager.roulette_list = loginBonusFlag.roulette_list;

                SerializeRouletteList(loginBonusFlag.roulette_list);
                RouletteManager.DispPercentageEqualFlag = loginBonusFlag.roulette_haba_type == 1 ? true : false;
            }

            DiamondShop.InitUnityAdsDailyAll();

            SaveData.instance.data.packageFirst = 0;
        }else if(catBonusFlag && isBonus)
        {
            isBonus = false;
            InitLoginBonus();
            Open();
        }

        
        

        // Applied only when no earlier package timer is still running; the cat instance, passing
        // null, has no loginBonusFlag and skips this.
        if(loginBonusFlag != null && loginBonusFlag.salepackage != null && SaveData.instance.data.packageTimer<=0)
        {
            PackageManager.SaleId = loginBonusFlag.salepackage.id;
            PackageManager.SaleProductId = loginBonusFlag.salepackage.product_id;
            PackageManager.Salecoin = loginBonusFlag.salepackage.coin;
            PackageManager.Salediamond = loginBonusFlag.salepackage.diamond;
            PackageManager.SalePriceEn = loginBonusFlag.salepackage.price_en;
            PackageManager.SalePriceJp = loginBonusFlag.salepackage.price_jp;
            PackageManager.SalePercentext = loginBonusFlag.salepackage.percent_text;
            PackageManager.SaleTitleEn = loginBonusFlag.salepackage.title_en;
            PackageManager.SaleTitleJp = loginBonusFlag.salepackage.title_jp;
            PackageManager.SalePrice = loginBonusFlag.salepackage.price;
            SaveData.instance.data.packageTimer = 3600 * loginBonusFlag.salepackage.time;
            packageOpenFlag = true;
        }
    }

    //ルーレットの設定を保存する
    public static void SerializeRouletteList<T>(T obj)
    {
        // Saved as a JSON string under rouletteListKey, the key DeserializeRouletteList reads
        // back.
        PlayerPrefs.SetString(rouletteListKey, JsonFx.Json.JsonWriter.Serialize(obj));
    }

    //ルーレットの情報を呼び出す
    public static T DeserializeRouletteList<T>()
    {
        var str = PlayerPrefs.GetString(rouletteListKey, string.Empty);
        return JsonFx.Json.JsonReader.Deserialize<T>(str);
    }

    /// <summary>
    /// A failed request leaves the panel hidden and grants nothing.
    /// </summary>
    void LoginBonusFlaggFailure(JsonOperation jo)
    {

    }

    public void Open()
    {
        if(loginBonusLogoFade)
            return;

        loginBonusLogoFade = true;
        loginBonusPanel.SetActive(true);
        dispFilter.gameObject.SetActive(true);
    }

    void ResultFadeFinish()
    {
        // Runs when the logo fade completes.
        messageWindow.Open();

        // The particle appears only when today's cell was marked by InitLoginBonus or
        // InitLoginSpecialBonus.
        if(!bonusParticle.activeSelf && particleFlag)
            bonusParticle.SetActive(true);
    }

    public void InitLoginBonus()
    {
        var checkId = 0;
        // Example: 28 items over 4 rows give 7 columns.
        var bonusTotalX = DiamondShop.LoginBonusItemList.Count / bonusTotalY;
        particleFlag = false;
        // Cat and normal bonuses keep separate streak and total counters in SaveData, but both
        // follow the static continueFlag.
        if(catBonusFlag)
        {
            if(continueFlag == 1)
                SaveData.instance.data.continueLoginTotalCat += 1;
            else
                SaveData.instance.data.continueLoginTotalCat = 1;

            continueDay = SaveData.instance.data.continueLoginTotalCat;

            SaveData.instance.data.totalLoginDayCat += 1;
            totalDay = SaveData.instance.data.totalLoginDayCat;
        }else
        {
            if(continueFlag == 1)
                SaveData.instance.data.continueLoginTotal += 1;
            else
                SaveData.instance.data.continueLoginTotal = 1;

            continueDay = SaveData.instance.data.continueLoginTotal;

            SaveData.instance.data.totalLoginDay += 1;
            totalDay = SaveData.instance.data.totalLoginDay;
        }
            
        continueLabel.text = LocalizationCustom.Get("351") + continueDay + LocalizationCustom.Get("352");
        totalLabel.text = LocalizationCustom.Get("353") + totalDay + LocalizationCustom.Get("354");

		for(int i = 0;i < bonusTotalY;i ++)
		{
	        for(int j = 0;j < bonusTotalX;j++)
	        {
	            bonusList.Add(GameObject.Instantiate(bonusBase) as LoginBonusBase);

				// Row-major index: with 7 columns, row 1 column 3 is 10.
				checkId = j + (i * bonusTotalX);
	            pos = Vector3.zero;
	            pos.x = offsetPos.x * j + bonusBase.transform.localPosition.x;
	            // Rows are centred on row floor(bonusTotalY / 2), which sits at the template's
	            // height; with 4 rows the multipliers for rows 0 to 3 are 2, 1, 0 and -1.
	            pos.y = (float)(offsetPos.y * -(i - System.Math.Floor(bonusTotalY / 2f))) + bonusBase.transform.localPosition.y;
                pos.z = offsetPos.z;

	            bonusList[checkId].transform.parent = bonusBase.transform.parent;
	            bonusList[checkId].transform.localScale = bonusBase.transform.localScale;
	            bonusList[checkId].transform.localRotation = bonusBase.transform.localRotation;
	            bonusList[checkId].transform.localPosition = pos;
				bonusList[checkId].name = "bonus_" + j + "_"  + i;

                if(bonusList[checkId].iconLabel != null)
                    bonusList[checkId].iconLabel.text = (j + 1).ToString();

                if(bonusList[checkId].NextLine_Down != null && bonusList[checkId].NextLine_Up != null)
                {
                    // The last column has no connector; the others alternate, even columns showing
                    // the down line and odd columns the up line.
                    if(j >= bonusTotalX - 1)
                    {
                        bonusList[checkId].NextLine_Down.SetActive(false);
                        bonusList[checkId].NextLine_Up.SetActive(false);
                    }else
                    {
                        if(j % 2 == 0)
                        {
                            bonusList[checkId].NextLine_Up.SetActive(false);
                            bonusList[checkId].NextLine_Down.SetActive(true);
                        }else if(j % 2 == 1)
                        {
                            bonusList[checkId].NextLine_Down.SetActive(false);
                            bonusList[checkId].NextLine_Up.SetActive(true);
                        }
                    }
                }

                // Today's cell is (continueDay - 1) modulo the item count, so the cycle repeats:
                // with 28 items, day 30 lands on index 1. Later cells lose their check and
                // breathing animation.
                if(checkId > ((continueDay - 1) % DiamondShop.LoginBonusItemList.Count))
                {
                    bonusList[checkId].check.gameObject.SetActive(false);
                    Destroy(bonusList[checkId].icon.gameObject.GetComponent<BreathMove>());
                }else if(checkId == ((continueDay - 1) % DiamondShop.LoginBonusItemList.Count))
                {
                    // Today's cell gets the check and the particle in front of it at z -100, and
                    // presentBonus pays and saves the reward.
                    bonusList[checkId].check.gameObject.SetActive(true);

                    pos = bonusList[checkId].transform.localPosition;
                    pos.z = -100;
                    bonusParticle.transform.localPosition = pos;

                    presentBonus(DiamondShop.LoginBonusItemList[checkId]);

                    particleFlag = true;

                }else
                {
                    // Past days show the check and point marker with the icon and count hidden.
                    bonusList[checkId].check.gameObject.SetActive(true);
                    bonusList[checkId].icon.gameObject.SetActive(false);
                    bonusList[checkId].pointOn();
                    
                    if(bonusList[checkId].itemNumFrame != null)
                        bonusList[checkId].itemNumFrame.SetActive(false);
                        
                    Destroy(bonusList[checkId].icon.gameObject.GetComponent<BreathMove>());
                }

                if(checkId < DiamondShop.LoginBonusItemList.Count)
                {
                    // Diamond items use index 0 of the sprite tables, coins index 1.
                    var itemType = DiamondShop.LoginBonusItemList[checkId].diamond ? 0 : 1;
                    bonusList[checkId].icon.spriteName = spriteItemNames[itemType];
                    bonusList[checkId].icon.SetDimensions((int)spriteScls[itemType].x,
                        (int)spriteScls[itemType].y);

                    if(bonusList[checkId].desLabel != null)
                    {
                        bonusList[checkId].desLabel.text = string.Empty;

                        if(LocalizationCustom.Japanese())
                            bonusList[checkId].desLabel.text = DiamondShop.LoginBonusItemList[checkId].des;
                        else
                            bonusList[checkId].desLabel.text = DiamondShop.LoginBonusItemList[checkId].desEn;
                    }
                }   
	        }
		}

        // The template is hidden once all clones exist.
        bonusBase.gameObject.SetActive(false);
    }
    

    void close()
    {
        messageWindow.Close();
    }

    void FinishClose()
    {
        // A live campaign id leads to the special bonus, which ends in FinishSpecialClose;
        // otherwise the panel closes here.
        if(loginBonusFlag != null && loginBonusFlag.slogin_id > 0)
        {
            loginBonusLogo.alpha = 0;
            InitLoginSpecialBonus();
        }else
        {
            loginBonusPanel.SetActive(false);
            dispFilter.gameObject.SetActive(false);
            if(packageOpenFlag)
            {
                // Logs the sale package display (action category 10 with the sale id) before its
                // window opens.
                var jo = JsonManager.Create(URL.InsertUserAction_2, "device_id", Global.deviceId, "action_category", "10",
                    "action_state01", PackageManager.SaleId.ToString(), 
                    "app_ver", "1");
                jo.Start();

                packageWindow.Open();
            }
        }
    }

    void FinishSpecialClose()
    {
        loginBonusPanel.SetActive(false);
        dispFilter.gameObject.SetActive(false);
            
       // Same package step as FinishClose, reached after the special bonus or when its campaign
       // has no day left.
       if(packageOpenFlag)
        {
            var jo = JsonManager.Create(URL.InsertUserAction_2, "device_id", Global.deviceId, "action_category", "10",
                "action_state01", PackageManager.SaleId.ToString(), 
                "app_ver", "1");
            jo.Start();

            packageWindow.Open();
        }
    }

    //ボーナス受け取り処理
    void presentBonus(DiamondShop.LoginBonusItem item)
    {
        var text = string.Empty;

        // The count is added to diamonds or coins, its message shown and SaveData saved at once.
        if(item.diamond)
        {
            SaveData.instance.data.diamondPoint += item.itemNum;

            text = GetDiamondText(item.itemNum);
        }
        else
        {
            SaveData.instance.data.coinNum += item.itemNum;
            
            text = GetCoinText(item.itemNum);
        }

        itemLabel.text = text;

        SaveData.instance.Save();
    }

    string GetDiamondText(int itemNum)
    {
        // The two texts differ only in the item name key in the middle.
        return LocalizationCustom.Get("355")
            + LocalizationCustom.Get("49")
            + LocalizationCustom.Get("356")
            + itemNum
            + LocalizationCustom.Get("357");
    }

    string GetCoinText(int itemNum)
    {
        return LocalizationCustom.Get("355")
            + LocalizationCustom.Get("85")
            + LocalizationCustom.Get("356")
            + itemNum
            + LocalizationCustom.Get("357");
    }

    public void InitLoginSpecialBonus()
    {

        // A new campaign id restarts the count, so its first login becomes day 1.
        if(loginBonusFlag.slogin_id != SaveData.instance.data.specialLoginId)
        {
            SaveData.instance.data.specialLoginId = loginBonusFlag.slogin_id;
            SaveData.instance.data.specialLoginDay = 0;
        }       

        SaveData.instance.data.specialLoginDay++;

        // Once the day passes the number of rewards, the campaign is over for this player and only
        // the package step runs.
        if(loginBonusFlag.slogin_reward.Count <SaveData.instance.data.specialLoginDay)
        {
            FinishSpecialClose();
            return;
        }
        //報酬配布

        for(var j = 0; j < loginBonusFlag.slogin_reward.Count; j++)
        {
            // Each reward whose day matches today is granted and logged with category 800,
            // campaign id and day.
            if(loginBonusFlag.slogin_reward[j].day == SaveData.instance.data.specialLoginDay)
            {
                BuyDiamondWindow.GetItem((BuyDiamondWindow.Category)loginBonusFlag.slogin_reward[j].item_type
                    , loginBonusFlag.slogin_reward[j].item_id, loginBonusFlag.slogin_reward[j].item_num,0, true);
                var jo = JsonManager.Create(URL.InsertUserAction, "device_id", Global.deviceId,
                    "action_state01", loginBonusFlag.slogin_id.ToString(),
                    "action_state02",SaveData.instance.data.specialLoginDay.ToString(),
                    "action_category", "800",
                    "app_ver", "1");
                jo.Start();
            }

            //ログインボーナスの枠を表示
            var tmpBonus = GameObject.Instantiate(specialLoginBonusBase) as LoginBonusBase;
            tmpBonus.transform.parent = specialLoginBonusBase.transform.parent;
            tmpBonus.transform.localScale = specialLoginBonusBase.transform.localScale;
            var pos = specialLoginBonusBase.transform.localPosition;
            // Five cells per row: index 7 is column 2, row 1, so it moves 170 in x and -106 in y.
            pos.x += (j%5) *specialoffsetX;
            pos.y += (j/5) * specialoffsetY;
            tmpBonus.transform.localPosition = pos;
            // Cell state compares the list index with day - 1, not the reward's day field.
            if(j > (SaveData.instance.data.specialLoginDay -1 ))
            {
                tmpBonus.check.gameObject.SetActive(false);
                tmpBonus.icon.gameObject.SetActive(true);
                Destroy(tmpBonus.icon.gameObject.GetComponent<BreathMove>());
            }else if(j == (SaveData.instance.data.specialLoginDay -1 ))
            {
                // Today's check stays hidden until CheckAnimation's scale starts.
                tmpBonus.check.enabled = false;
                CheckAnimation(tmpBonus);
                tmpBonus.icon.gameObject.SetActive(true);
                pos = tmpBonus.transform.localPosition;
                pos.z = -100;
                bonusParticle.transform.localPosition = pos;
                particleFlag = true;
            }else
            {
                tmpBonus.check.gameObject.SetActive(true);
                tmpBonus.icon.gameObject.SetActive(false);
                tmpBonus.pointOn();
                
                if(tmpBonus.itemNumFrame != null)
                    tmpBonus.itemNumFrame.SetActive(false);

                Destroy(tmpBonus.icon.gameObject.GetComponent<BreathMove>());
            }
            BuyDiamondWindow.SetSpriteName(tmpBonus.icon, (BuyDiamondWindow.Category)loginBonusFlag.slogin_reward[j].item_type
                , loginBonusFlag.slogin_reward[j].item_id,false);
            if(tmpBonus.desLabel != null)
            {
                tmpBonus.desLabel.text = string.Empty;
                tmpBonus.desLabel.text ="x" +loginBonusFlag.slogin_reward[j].item_num;
            }

            if(tmpBonus.iconLabel != null)
                tmpBonus.iconLabel.text = (j + 1).ToString();
            
            specialbonusList.Add(tmpBonus);
        }

        // rewardCountHalf counts full rows of 5. moveObj rises 106 per step (Vector3.down times
        // the negative offset is positive), one step per 6 days, capped at rows minus 3: with 30
        // rewards, day 14 gives 212 and day 20 reaches the cap, 318.
        var rewardCountHalf = loginBonusFlag.slogin_reward.Count/5;
        var rewardBonusDay = SaveData.instance.data.specialLoginDay/6;
        if(rewardCountHalf-3 > rewardBonusDay)
        {
            moveObj.transform.localPosition = Vector3.down * rewardBonusDay *specialoffsetY;
        }else
        {
            moveObj.transform.localPosition = Vector3.down * (rewardCountHalf-3) *specialoffsetY;
        }
        specialLoginBonusBase.gameObject.SetActive(false);

        //情報表示
        titleLabel.text = LocalizationCustom.Japanese()?loginBonusFlag.slogin_title_jp:loginBonusFlag.slogin_title;
        description.text = LocalizationCustom.Japanese()?loginBonusFlag.slogin_description_jp:loginBonusFlag.slogin_description;
        // Campaign period shown as start～end.
        day.text = loginBonusFlag.slogin_start + "～"+ loginBonusFlag.slogin_end;

        specialLoginWindow.Open();
    }

    /// <summary>
    /// Holds the cell for CheckAnimationStart, since iTween calls that method by name without
    /// arguments.
    /// </summary>
    private LoginBonusBase target;
    private void CheckAnimation(LoginBonusBase target)
    {
        this.target = target;
        // The check starts at 3x size and shrinks to 1x after a 0.5 s delay, over 0.5 s, with a
        // bouncing ease.
        target.check.transform.localScale = Vector3.one*3;
        iTween.ScaleTo(target.check.gameObject,iTween.Hash("x",1f,"y",1f,"islocal",true,"easetype",iTween.EaseType.easeInOutBounce,"delay",0.5f,"time",0.5f,"onstart","CheckAnimationStart","onstarttarget",gameObject));
    }

    private void CheckAnimationStart()
    {
        // Called by iTween when the scale starts, so the check appears only as it begins
        // shrinking.
        target.check.enabled = true;
    }
}
