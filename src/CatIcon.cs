/*
 * Drives one cat icon in the cage's cat lists. Update runs each frame and sets dragging, pulses
 * the heart by adding the select window's shared heartScale to the base scale saved in Start,
 * greys small cats during coupling, and refreshes the skill labels and cool-down timer. SelectCat
 * handles a tap by checking cases in a fixed order: effect selection, status window open, locked
 * cat, useFlag -2, coupling toggle, useFlag -3 or -4, and otherwise an atlas change. The coupling
 * toggle and the last two cases then clear the new marker through SetNewSprite.
 */
using UnityEngine;

public class CatIcon : MonoBehaviour {

    /// <summary>
    /// When set, a tap opens the effect confirmation window and skips every other case.
    /// </summary>
    public bool         effectSelect;
    public MessageWindow   effectCheckWindow;
    public TouchMessage effectAction;
    public CageManager  cageManager;
    public CatManager   catManager;
    public UIDragScrollView dragContents;

    public UISprite     iconSprite;
    public UISprite     checkSprite;
    public UISprite     heartSprite;
    public UISprite     lockSprite;
    public UISprite     babySprite;
    public UISprite     loveSprite;
    public UISprite     loveMeterSprite;
    public UISprite     newSprite;
    public UILabel      loveMaxLabel;
    public UILabel      nameLabel;
    /// <summary>
    /// SelectCat reads this value: -2 sends the tap to cageManager.CatOpenCommunication, and -3 or
    /// -4 show message 311 instead of changing the atlas.
    /// </summary>
    public int          useFlag;
    /// <summary>
    /// Start captures this value, and Update adds heartScale to it each frame, so the pulse is an
    /// offset and never grows cumulatively.
    /// </summary>
    public Vector3      defaultHeartScale;

    public CatSkillSelectWindow catSkillSelectWindow;
    public CatSkillUnlockWindow catSkillUnlockWindow;
    public UILabel skillNormalLabel;
    public UILabel skillScoreLabel;
    public GameObject skillRestTimeObject;
    public UILabel skillRestTimeLabel;
    /// <summary>
    /// When true, dragging stays enabled even while the status window is open or cageManager is
    /// missing.
    /// </summary>
    public bool skill;
    /// <summary>
    /// mstCat supplies the skill ids for the labels. item supplies the state07 lock value and the
    /// item_id and state03 keys for the cool time, and the skill button receives it.
    /// </summary>
    public Mst_Cat mstCat;
    public Tbl_User_Item item;
    public UISprite skillLockSprite;
    public GameObject skillLockObject;
    public GameObject baloon;

    void Awake()
    {
    }

    void Start() {
        defaultHeartScale = heartSprite.transform.localScale;
    }

    void Update()
    {
        dragContents.enabled = (cageManager && !cageManager.catStatusWindow.catStatusWindow.openFlag) || skill;
        if(heartSprite.gameObject.activeSelf)
        {
            heartSprite.transform.localScale = defaultHeartScale + cageManager.catSelectWindow.heartScale;
        }
        
        // Locked icons keep their colour. Unlocked ones turn grey in coupling mode at scale 0.8 or
        // below, the same limit that stops SelectCat from adding them to a pair.
        if(!lockSprite.gameObject.activeSelf)
        {
            if(cageManager && cageManager.catSelectWindow.couplingFlag && catManager.scale <= 0.8f)
            {
                iconSprite.color = Color.grey;
            }
            else
            {
                iconSprite.color = Color.white;
            }
        }

        UpdateSkill();
    }

    /// <summary>
    /// 猫を選択してエフェクト追加
    /// </summary>
    public void EffectSelect() {
        // ショップから購入したエフェクトに変更
        catManager.SetEffect(EffectShopItem.buyItemNum);

        // 保存する為識別子を保存
        SaveData.instance.oRMAccess.UpdateDataItem(ORMAccess.CategoryType.Effect, EffectShopItem.buyItemNum, EffectShopItem.buyItemidentityNo, ORMAccess.UseFlagType.Cage1);

        cageManager.efcatWindow.Close();

        SceneManager2.instance.Load("Cage");    // 画面更新の為にシーン遷移
    }

	public void SelectCat()
    {
        if(effectSelect)
        {
            // Points the confirmation's first send target at this icon's GameObject, so the
            // confirmed action is sent to this cat.
            if(effectAction.sendObjects != null && effectAction.sendObjects.Count > 0) {
                effectAction.sendObjects[0].sendObject = this.gameObject;
            }
            effectCheckWindow.Open();
            return;
        }
        else if(cageManager && cageManager.catStatusWindow.catStatusWindow.openFlag)
        {
            // 猫ステータス画面が開いていたら猫を通常の表示にするだけに留める
            return;
        }
        else if(lockSprite.gameObject.activeSelf)
        {
            // テキストをセット
            string str = string.Empty;
            Mst_Cat mst = SaveData.instance.SearchCat( catManager.catNo );
            
            // An unknown catNo leaves the tap with no effect.
            if( mst == null ) {
                return;
            }
            
            str = LocalizationCustom.Get(mst.description, LocalizationCustom.LocalizeType.Normal);
            
            // For stage_no -2, the value label shows a price chosen by Global.country, in yen for
            // "jp" in any case and in dollars otherwise, and text 604 is shown with true. Other
            // locked cats show their localized description.
            if( mst.stage_no == -2 )
            {
                cageManager.catSelectWindow.valueLabel.text = Global.country.ToLower() == "jp"? "￥99" : "＄0.99";
                cageManager.DispCatOpenDescription( LocalizationCustom.Get("604",  LocalizationCustom.LocalizeType.Button), true);
            }
            else
            {
                cageManager.DispCatOpenDescription(str, false);
            }
        }
        else if(useFlag == -2)
        {
            // Scale is passed as a whole percentage; 0.85 becomes 85, because the cast truncates.
            cageManager.CatOpenCommunication(catManager.catNo, catManager.identityNo, (int)(catManager.scale * 100));
        }
        else
        {
            if (cageManager.catSelectWindow.couplingFlag)
            {
                if (catManager.scale <= 0.8f) { return; }   // 猫が赤ちゃん以下であれば交配リストに表示しない



                // A second tap on a chosen cat removes it from the pair. Otherwise the cat is
                // added only while one of the two pair slots is still null.
                if (heartSprite.gameObject.activeSelf)
                {
                    cageManager.catSelectWindow.RemoveCouplingCatArray(this);
                    heartSprite.gameObject.SetActive(false);
                }else if(cageManager.catSelectWindow.couplingCatList[0] == null || cageManager.catSelectWindow.couplingCatList[1] == null) {
                    heartSprite.gameObject.SetActive(true);
                    cageManager.catSelectWindow.AddCouplingCatArray(this);
                }
                else
                {
                    // 交配が二つ以上選択されていてあらたに選択しようとしたらメッセージ
                    cageManager.DispCatOpenDescription(LocalizationCustom.Get("310",  LocalizationCustom.LocalizeType.Normal), false);
                }
            }
            else if ( useFlag == -3 || useFlag == -4 )
            {
                cageManager.DispCatOpenDescription(LocalizationCustom.Get("311",  LocalizationCustom.LocalizeType.Normal), false);
            }
            else
            {
                // The home info is marked for update only when the atlas change reports success.
                if (cageManager.ChangeCatAtlas(catManager.catNo, catManager.identityNo, catManager.scale))
                {
                    MainManager.instance.updateUserOuchiInfo = true;

                }
            }

            // Every case inside this else reaches this call, except the early return for small
            // cats in coupling mode.
            SetNewSprite();
        }
	}

    /// <summary>
    /// 新規フラグ
    /// </summary>
    public void SetNewSprite() {
        // Only entries with identityNo 0 clear their marker. The flag index is catNo - 1, so cat 1
        // uses index 0.
        if(catManager != null && catManager.identityNo == 0 && cageManager != null && cageManager.catSelectWindow != null && newSprite != null) {
            newSprite.gameObject.SetActive(false);
            cageManager.catSelectWindow.SetNewFlag(catManager.catNo - 1);
        }
    }
    
    /// <summary>
    /// 猫のスキル
    /// </summary>
    void SelectCatSkill()
    {
        if (catSkillSelectWindow == null) { return; }   // 失敗した場合は処理を抜ける

        // A locked skill icon opens the unlock window. An unlocked one loads this cat into the
        // skill button and records its item_id and state03 as the chosen skill cat.
        if (skillLockSprite.gameObject.activeSelf)
        {
            if(catSkillUnlockWindow != null) {
                catSkillUnlockWindow.OpenUnlockWindow(this);
            }
        }
        else
        {
            catSkillSelectWindow.catSkillButton.SetCat(item, true);

            catSkillSelectWindow.catSelectWindow.openFlag = false;
            catSkillSelectWindow.SaveSkillCatNo = item.item_id;
            catSkillSelectWindow.SaveSkillCatIdentity = item.state03;
            CatSkillSelectWindow.UseCat = item;
        }
    }

    /// <summary>
    /// スキルの表示を更新
    /// </summary>
    void UpdateSkill()
    {
        // Icons without a skill select window skip all skill display, including the label clears
        // in the final branch.
        if (catSkillSelectWindow == null) { return; }   // 通っていなかった場合は処理をしない

        if (item != null && skillLockSprite != null)
        {
            // A state07 of zero or less counts as locked, and skillLockObject follows this
            // sprite's state.
            skillLockSprite.gameObject.SetActive(item.state07 <= 0);
        }
        if(skillLockObject != null)
        {
            skillLockObject.SetActive(skillLockSprite.gameObject.activeSelf);
        }
        if(baloon != null && catSkillUnlockWindow != null)
        {
            // The balloon is hidden once the unlock window's SaveSkillCatTap is set.
            baloon.SetActive(!catSkillUnlockWindow.SaveSkillCatTap);
        }

        if (SaveData.instance.skillList != null && mstCat != null)
        {
            // skill_id starts at 1. An id of 0, or one beyond the list, blanks the label; skill_id
            // 3 reads skillList[2] only when the list has at least three entries. skill_score_id
            // below follows the same rule.
            if(SaveData.instance.skillList.Count > mstCat.skill_id - 1 && mstCat.skill_id - 1 >= 0) {
                // Japanese shows description, and every other language shows description_en.
                if( LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ) {
                    skillNormalLabel.text = SaveData.instance.skillList[mstCat.skill_id - 1].description;
                } else {
                    skillNormalLabel.text = SaveData.instance.skillList[mstCat.skill_id - 1].description_en;
                }
            }
            else
            {
                skillNormalLabel.text = string.Empty;
            }

            if (SaveData.instance.skillList.Count > mstCat.skill_score_id - 1 && mstCat.skill_score_id - 1 >= 0) {
                if( LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Normal) ) {
                    skillScoreLabel.text = SaveData.instance.skillList[mstCat.skill_score_id - 1].description;
                } else {
                    skillScoreLabel.text = SaveData.instance.skillList[mstCat.skill_score_id - 1].description_en;
                }
            }
            else
            {
                skillScoreLabel.text = string.Empty;
            }


            // クールタイムを残り時間に書き換える
            float coolTime = item != null ? SaveData.instance.GetSkillCoolTime(item.item_id, item.state03) : 0f;
            // The cool time is read in seconds. Without an item it is 0, and the timer is hidden.
            if (coolTime > 0)
            {
                // Formats the time as hh:mm:ss; for example, 3725 seconds gives 01:02:05.
                string CoolTime = ((int)(coolTime / 60 / 60)%60).ToString("00") + ":"
                    + ((int)(coolTime / 60)%60).ToString("00") + ":"
                    + ((int)coolTime % 60).ToString("00");
                skillRestTimeLabel.text = CoolTime;
                skillRestTimeObject.SetActive(true);
            }
            else
            {
                skillRestTimeLabel.text = string.Empty;
                skillRestTimeObject.SetActive(false);
            }
        }
        else
        {
            skillNormalLabel.text = string.Empty;
            skillScoreLabel.text = string.Empty;
            skillRestTimeLabel.text = string.Empty;
            skillRestTimeObject.SetActive(false);
        }
    }
}
