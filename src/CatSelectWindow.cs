/*
 * Runs a cat selection window in a Unity scene. It builds one icon per master cat entry, either
 * owned or locked, lays the icons out in a three-column grid, and switches the same window between
 * a normal selection mode and a coupling mode in which two icons fill a pair of slots. Start
 * creates, sorts and marks the icons. Update runs deferred window openings through two frame
 * counters that window close callbacks set, animates a heart scale and refreshes labels. Coupling
 * goes from OpenCoupling through StartCoupling, which stores rest times and closes the windows, to
 * FinishCoupling, which rolls for a baby and resets both parents. New-cat markers persist in
 * PlayerPrefs as an underscore-joined string, mirrored in the static newFlagList and read at index
 * catNo minus one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatSelectWindow : MonoBehaviour
{
    /// <summary>
    /// Reads true while the stored counter is below DesLimit. Assigning true raises the counter by
    /// one and stops at DesLimit, and assigning false does nothing. With DesLimit 3, the getter
    /// returns false after three true assignments.
    /// </summary>
    public static bool CatSelectDesFlag {
        get {
            return PlayerPrefs.GetInt(CatSelectDesKey, 0) < DesLimit;
        }
        set {
            if (value) {
                int desCount = PlayerPrefs.GetInt(CatSelectDesKey, 0);

                if (desCount < DesLimit) {
                    desCount++;
                    PlayerPrefs.SetInt(CatSelectDesKey, desCount);
                }
            }
        }
    }
    private const int DesLimit = 3;
    private const string CatSelectDesKey = "CatSelectDesKey";
    /// <summary>
    /// Start sets this and the first Update consumes it, so the auto-open check runs exactly once,
    /// after the icons exist.
    /// </summary>
    private bool catselectOpenInit = false;
    /// <summary>
    /// Static, so it survives the scene reload done by ReloadScene. Update clears it when it
    /// consumes it.
    /// </summary>
    public static bool CatSelectOpenFlag = false;

    public CageManager cageManager;
    public Header header;
    public CatIcon catIconBase;
    public GameObject line;
    public List<CatIcon> catIconList = new List<CatIcon>();
    public MessageWindow catSelectWindow;
    public UISprite newFilterBuff;

    //Scroll
    public UIPanel catDraggablePanel;
    /// <summary>
    /// Captured in CreateCatIcon. Open restores it, and OpenCoupling derives the shrunken
    /// coupling-mode clip region from it.
    /// </summary>
    Vector4 defaultClipRange;
    public GameObject dragFillter;
    public GameObject catOverBackButton;
    public GameObject babyButton;
    public GameObject babyBackButton;
    public BuyDiamondButton button;
    public GameObject catBuyButtonObject;
    public UILabel valueLabel;
    public GameObject selectButtonObject;
    public UILabel selectButtonLabel;
    public UILabel titleLabel;
    public UILabel desLabel;
    public UILabel menuCouplingTitle;
    public UILabel menuCouplingDes;
    public UILabel menuCouplingUpperLimit;
    public UILabel menuAchieveTitle;
    public UILabel menuAchieveDes;
    public UILabel menuCatSelectTitle;
    public UILabel menuCatSelectDes;
    public UILabel menuCatMaxUpTitle;
    public UILabel menuCatMaxUpDes;
    public UILabel menuHelpTitle;
    public UILabel menuHelpDes;

    //Coupling
    public CouplingCheckWindow couplingCheckWindow;
    public UISprite couplingButtonSprite;
    public BoxCollider couplingButtoncollider;
    public UILabel couplingLabel;
    public UISprite couplingLock;
    public bool couplingFlag = false;
    /// <summary>
    /// Index 0 is the left slot and index 1 is the right slot. A null entry means the slot is
    /// empty.
    /// </summary>
    public CatIcon[] couplingCatList = new CatIcon[2];
    public GameObject coupleInfo;
    /// <summary>
    /// Tracks whether the panel and drag filter are in the normal layout. Open and OpenCoupling
    /// check it, so the shrink or restore is applied only once per mode switch and never stacks.
    /// </summary>
    bool normalOpen = true;
    public GameObject catLeftObject;
    public GameObject catRightObject;
    public CatManager catLeftIcon;
    public CatManager catRightIcon;
    public UILabel catLeftName;
    public UILabel catRightName;

    // ハート処理
    public float heartTime = 4.0f;
    public float sclAmplitude = 0.1f;
    public float heartTimer = 0;
    public Vector3 heartScale;

    /// <summary>
    /// Height removed from the scroll clip region in coupling mode. Half of it shifts the region's
    /// center.
    /// </summary>
    float specialDistance = 200;

    /// <summary>
    /// Cat numbers whose newborn scale FinishCoupling raises to at least SpecialBabyCatScaleMin.
    /// </summary>
    readonly List<int> smallCatNoList = new List<int>() { 5, 10, 22, 25, 26, 31, 33, 36, 39, 42, 43, 44, 51, 52 };

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Set before building the icons, so the deferred auto-open in Update sees a complete icon
        // list.
        catselectOpenInit = true;

        // Order matters: SortIcon and CheckNewSprite both walk the catIconList that this call
        // fills.
        CreateCatIcon();
        SortIcon(SortType);
        CheckNewSprite();

        // The lock stays visible below level 3, the same threshold the coupling entry points pass
        // to header.CheckLevel.
        couplingLock.gameObject.SetActive(3 > SaveData.instance.data.level);
    }

    // Update is called once per frame
    void Update()
    {
        if (catselectOpenInit) {
            catselectOpenInit = false;

            if (CatSelectOpenFlag) {
                CatSelectOpenFlag = false;

                // Auto-opens after a reload only when both the help flag and the tutorial flag are
                // set. Otherwise the pending request is simply dropped.
                if (cageManager.catHelpManager.HelpFlag && CageManager.CatTutorialFlag) {
                    Open();
                }
            }
        }

        heartTimer += Time.deltaTime;
        // Example: with heartTime 4 and sclAmplitude 0.1, a timer of 1 gives sin(pi/2) = 1, so the
        // scale is (0.1, 0.1, 0.1). At a timer of 3 it is -0.1 on each axis.
        heartScale = Vector3.one * (float)System.Math.Sin(heartTimer / heartTime * 2 * System.Math.PI) * sclAmplitude;
        if (heartTimer >= heartTime) {
            // Subtracting the period instead of resetting to zero keeps the leftover time, so the
            // wave phase does not jump.
            heartTimer -= heartTime;
        }

        // The button looks active and accepts taps only in coupling mode with both slots filled.
        couplingButtonSprite.spriteName =
            (couplingCatList[0] != null && couplingCatList[1] != null && couplingFlag) ? "frame_1" : "frame_1_3";
        couplingButtoncollider.enabled =
            (couplingCatList[0] != null && couplingCatList[1] != null && couplingFlag);

        couplingLabel.text = LocalizationCustom.Get("312", LocalizationCustom.LocalizeType.Button);

        bool newFilterBuffFlag = false;
        // The counter is set to 2 by OpenCouplingReserve, so OpenCoupling runs on the second
        // Update after the close callback fires. While a reserve is pending, newFilterBuff blocks
        // input whenever the window's own filter is inactive.
        if (openCouplingReserve > 0) {
            openCouplingReserve--;
            if (openCouplingReserve <= 0) {
                openCouplingReserve = 0;
                OpenCoupling();
            }
            if (catSelectWindow.fillter != null) {
                newFilterBuffFlag = !catSelectWindow.fillter.activeSelf;
            }
        }

        // Same two-frame delay as above, used to reopen normal mode.
        if (openNormalReserve > 0) {
            openNormalReserve--;
            if (openNormalReserve <= 0) {
                openNormalReserve = 0;
                Open();
            }
            if (catSelectWindow.fillter != null) {
                newFilterBuffFlag = !catSelectWindow.fillter.activeSelf;
            }
        }

        // With no reserve pending the flag stays false, so the buffer filter is hidden again on
        // every frame.
        if (newFilterBuff != null) {
            newFilterBuff.gameObject.SetActive(newFilterBuffFlag);
        }

        // The menu labels are only refreshed while the menu window is open.
        if (cageManager.menuWindow.openFlag) {
            menuCouplingDes.text = LocalizationCustom.Get("96", LocalizationCustom.LocalizeType.Normal);
            // Shows the current baby count over the capacity, for example "4/10".
            menuCouplingUpperLimit.text = SaveData.instance.GetBabyCatNum() + "/" + SaveData.instance.data.babyCatCapacityCurrent;

            if (menuCouplingTitle) {
                menuCouplingTitle.text = LocalizationCustom.Get("95", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuAchieveTitle != null) {
                menuAchieveTitle.text = LocalizationCustom.Get("91", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuAchieveDes != null) {
                menuAchieveDes.text = LocalizationCustom.Get("92", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuCatSelectTitle != null) {
                menuCatSelectTitle.text = LocalizationCustom.Get("93", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuCatSelectDes != null) {
                menuCatSelectDes.text = LocalizationCustom.Get("94", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuCatMaxUpTitle != null) {
                menuCatMaxUpTitle.text = LocalizationCustom.Get("97", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuCatMaxUpDes != null) {
                menuCatMaxUpDes.text = LocalizationCustom.Get("98", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuHelpTitle != null) {
                menuHelpTitle.text = LocalizationCustom.Get("99", LocalizationCustom.LocalizeType.Normal);
            }
            if (menuHelpDes != null) {
                menuHelpDes.text = LocalizationCustom.Get("100", LocalizationCustom.LocalizeType.Normal);
            }
        }

        UpdateDiamondButton();
    }

    /// <summary>
    /// For each master cat, every owned record whose item_id matches yields its own unlocked icon,
    /// so duplicates of one cat give several icons. A master cat with no record is offered once as
    /// a locked icon, and CheckAddCatIconList may still skip it. The template is shown while it is
    /// being cloned and hidden afterwards.
    /// </summary>
    public void CreateCatIcon()
    {
        // Starts with both coupling slots empty.
        couplingCatList = new CatIcon[2];
        defaultClipRange = catDraggablePanel.baseClipRegion;

        catIconList.Clear();
        CatIcon copy = null;
        float iconStartX = -130;
        float iconStartY = catIconBase.transform.localPosition.y;

        // Scales the template so its sprite renders 100 units wide. For example, a width of 200
        // gives a factor of 0.5. Clones copy this scale.
        float scale = 100f / catIconBase.iconSprite.width;
        catIconBase.transform.localScale *= scale;

        catIconBase.gameObject.SetActive(true);

        List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        List<Mst_Cat> defaultCatList = SaveData.instance.oRMAccessMst.GetMstCatAll();
        Tbl_User_Item tblCat = null;
        bool addFlag = false;

        // The outer loop runs over the master list, so icon order, and therefore sort type 0,
        // follows master order.
        for (int i = 0, j = defaultCatList.Count; i < j; i++) {
            addFlag = false;
            tblCat = null;
            for (int h = 0, k = list.Count; h < k; h++) {
                if (list[h] == null) {
                    continue;
                }
                if (list[h].item_id == defaultCatList[i].id) {
                    tblCat = list[h];
                    addFlag = true;
                    CheckAddCatIconList(copy, tblCat, defaultCatList[i].id, true, iconStartX, iconStartY);
                }
            }
            if (!addFlag) {
                CheckAddCatIconList(copy, null, defaultCatList[i].id, false, iconStartX, iconStartY);
            }
        }
        catIconBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Persisted sort mode. 0 keeps creation order; 1 groups unlocked adults first, then babies,
    /// then locked icons.
    /// </summary>
    public static int SortType {
        get {
            return PlayerPrefs.GetInt(SortTypeKey, 0);
        }
        set {
            PlayerPrefs.SetInt(SortTypeKey, value);
        }
    }
    const string SortTypeKey = "SortTypeKey";

    void SortIcon(int type)
    {
        float iconStartX = -130;
        float iconStartY = catIconBase.transform.localPosition.y;

        if (type == 0) {
            SortPositionIcon(catIconList, iconStartX, iconStartY);
        }
        else if (type == 1) {
            List<CatIcon> lockList = new List<CatIcon>();
            List<CatIcon> newList = new List<CatIcon>();
            List<CatIcon> babyList = new List<CatIcon>();
            List<CatIcon> tempList = new List<CatIcon>();

            for (int i = 0, j = catIconList.Count; i < j; i++) {
                if (catIconList[i] == null) {
                    continue;
                }
                // Icons missing either marker sprite are left out of the regrouped list and keep
                // their previous position.
                if (catIconList[i].lockSprite == null || catIconList[i].babySprite == null) {
                    continue;
                }
                // An inactive lock sprite means the icon is owned. The baby sprite then separates
                // babies from adults.
                if (!catIconList[i].lockSprite.gameObject.activeSelf) {
                    if (!catIconList[i].babySprite.gameObject.activeSelf)
                        newList.Add(catIconList[i]);
                    else
                        babyList.Add(catIconList[i]);
                }
                else
                    lockList.Add(catIconList[i]);
            }

            tempList.AddRange(newList);
            tempList.AddRange(babyList);
            tempList.AddRange(lockList);

            SortPositionIcon(tempList, iconStartX, iconStartY);
        }
    }

    /// <summary>
    /// Places entry i in column i % 3 and row i / 3. For example, i = 4 gives x = -130 + 130 = 0
    /// and y = iconStartY - 130. The z value comes from the template through the shared pos field.
    /// </summary>
    public void SortPositionIcon(List<CatIcon> list, float iconStartX, float iconStartY)
    {
        for (int i = 0, j = list.Count; i < j; i++) {
            if (list[i] == null) {
                continue;
            }
            pos = catIconBase.transform.localPosition;
            pos.x = iconStartX + 130 * (i % 3);
            pos.y = iconStartY + -130 * (i / 3);
            list[i].transform.localPosition = pos;
        }
    }

    public void TouchSortButton()
    {
        // Cycles the mode 0, 1, 0 and saves each step to PlayerPrefs before re-laying out the
        // icons.
        SortType++;
        if (SortType > 1) {
            SortType = 0;
        }
        SortIcon(SortType);
    }

    const int Row = 3;
    const int ScaleX = 100;
    const int ScaleY = 100;
    const float DistanceX = 130f;
    const float DistanceY = 130f;
    /// <summary>
    /// Scratch vector shared by several methods. Each use reloads it first, so no value carries
    /// over between calls.
    /// </summary>
    Vector3 pos;
    Vector3 scl;
    /// <summary>
    /// Clones the template for one cat and positions it by the current list count. Owned records
    /// fill in identity, scale and status sprites. Locked candidates are drawn as black
    /// silhouettes. Records with use_flag -5 and locked cats whose master stage_no is -1 produce no
    /// icon. If catNo is not found in mst_catList, addFlag stays true and mstCat stays null.
    /// </summary>
    void CheckAddCatIconList(CatIcon copy, Tbl_User_Item tblCat, int catNo, bool openFlag, float iconStartX, float iconStartY)
    {
        bool addFlag = true;
        int stageNo = -1;
        Mst_Cat mstCat = null;

        if (tblCat != null && tblCat.use_flag == -5) {
            return;
        }

        for (int i = 0, j = SaveData.instance.mst_catList.Count; i < j; i++) {
            if (SaveData.instance.mst_catList[i].id == catNo) {
                if (SaveData.instance.mst_catList[i].stage_no == -1 && !openFlag) {
                    addFlag = false;
                }
                else {
                    addFlag = true;
                }
                stageNo = SaveData.instance.mst_catList[i].stage_no;
                mstCat = SaveData.instance.mst_catList[i];
                break;
            }
        }

        if (!addFlag) {
            return;
        }

        copy = Instantiate(catIconBase) as CatIcon;
        copy.transform.name = "CatIcon" + catNo;
        copy.transform.parent = catIconBase.transform.parent;
        copy.transform.localScale = catIconBase.transform.localScale;
        copy.transform.localEulerAngles = catIconBase.transform.localEulerAngles;

        pos = catIconBase.transform.localPosition;
        // The position uses the count before this icon is added. For example, a count of 7 gives
        // column 1 and row 2, so x = 0 and y = iconStartY - 260.
        pos.x = iconStartX + 130 * (catIconList.Count % 3);
        pos.y = iconStartY + -130 * (catIconList.Count / Row);

        // A new separator line is cloned whenever an icon starts a new row, offset 130 units down
        // per row.
        if (catIconList.Count % 3 == 0) {
            GameObject g = Instantiate(line) as GameObject;
            g.transform.parent = line.transform.parent;
            g.transform.localScale = line.transform.localScale;
            Vector3 localPosition = line.transform.localPosition;
            localPosition.y -= 130 * (catIconList.Count / 3);
            g.transform.localPosition = localPosition;
        }

        copy.transform.localPosition = pos;

        copy.catManager.catNo = catNo;
        copy.catManager.iconFlag = true;
        copy.nameLabel.text = string.Empty;

        // state04 is a size percentage. For example, 75 gives a scale of 0.75, and 0 keeps the
        // default. A non-zero value below 90 shows the baby marker. A use flag of -2 is stored as
        // -1.
        if (openFlag) {
            copy.catManager.identityNo = tblCat.state03;
            copy.transform.name += "_" + copy.catManager.identityNo;
            if (tblCat.state04 > 0) {
                copy.catManager.scale = tblCat.state04 / 100.0f;
            }
            copy.useFlag = tblCat.use_flag;
            if (copy.useFlag == -2) {
                copy.useFlag = -1;
            }
            copy.nameLabel.text = tblCat.name;

            if (tblCat.state04 != 0 && tblCat.state04 < 90) {
                copy.babySprite.gameObject.SetActive(true);
            }

            if (CatManager.CheckLoveMax(tblCat.state01, tblCat.state02,
                tblCat.item_id, tblCat.state03, mstCat.need_stroke, mstCat.need_eat)) {
                copy.loveSprite.gameObject.SetActive(true);
            }
            copy.item = tblCat;
            copy.mstCat = mstCat;
            copy.catManager.ChangeEffect(tblCat.state09);
        }
        else {
            // Locked icons get identity 0, full scale, a black tint and the lock sprite. SortIcon
            // and CheckNewSprite read that lock sprite to tell locked from owned.
            copy.catManager.identityNo = 0;
            copy.catManager.scale = 1;
            copy.iconSprite.color = Color.black;
            copy.lockSprite.gameObject.SetActive(true);
            copy.mstCat = mstCat;
        }
        copy.gameObject.SetActive(true);
        catIconList.Add(copy);
    }

    /// <summary>
    /// Shows check marks for the icons that match an active cat in the 12 cage slots by catNo and
    /// identityNo. It then swaps the check for a heart on any icon whose use flag is -3 or -4, and
    /// shows or hides every name label according to the name display setting.
    /// </summary>
    public void SetCheckMark()
    {
        CatIcon copy = null;
        for (int i = 0; i < 12; i++) {
            if (cageManager.catList[i].gameObject.activeSelf) {
                copy = GetCatIcon(cageManager.catList[i].catNo, cageManager.catList[i].identityNo);
                if (copy != null) {
                    copy.checkSprite.gameObject.SetActive(true);
                }
            }
        }
        for (int i = 0, j = catIconList.Count; i < j; i++) {
            if (catIconList[i] == null) {
                continue;
            }
            if (catIconList[i].useFlag == -3 || catIconList[i].useFlag == -4) {
                catIconList[i].checkSprite.gameObject.SetActive(false);
                catIconList[i].heartSprite.gameObject.SetActive(true);
            }
        }

        bool dispFlag = Setting.SettingNameDispFlag;
        for (int i = 0, j = catIconList.Count; i < j; i++) {
            catIconList[i].nameLabel.gameObject.SetActive(dispFlag);
        }
    }

    /// <summary>
    /// A negative catNo only changes the over-capacity message. Otherwise, the first icon with this
    /// catNo whose cat appears in tbl_user_catList gets use flag -1 and its normal tint, and the
    /// method returns.
    /// </summary>
    public void SetUseFlag(int catNo)
    {
        catOverBackButton.SetActive(true);
        if (catNo < 0) {
            cageManager.catOverWindow.text = LocalizationCustom.Get("313", LocalizationCustom.LocalizeType.Normal);
            return;
        }
        cageManager.catOverWindow.text = LocalizationCustom.Get("314", LocalizationCustom.LocalizeType.Normal);
        for (int i = 0, j = catIconList.Count; i < j; i++) {
            if (catIconList[i].catManager.catNo != catNo) {
                continue;
            }
            for (int k = 0, l = SaveData.instance.tbl_user_catList.Count; k < l; k++) {
                if (SaveData.instance.tbl_user_catList[k].item_id == catNo) {
                    catIconList[i].useFlag = -1;
                    catIconList[i].iconSprite.color = Color.white;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first icon matching both numbers, or null when there is none.
    /// </summary>
    public CatIcon GetCatIcon(int catNo, int identityNo)
    {
        for (int i = 0, j = catIconList.Count; i < j; i++) {
            if (catIconList[i].catManager.catNo == catNo && catIconList[i].catManager.identityNo == identityNo) {
                return catIconList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Switches the window into normal selection mode. It replaces the close callbacks with the
    /// cage manager's CheckCatDisp and undoes the coupling layout if it is still applied. It also
    /// empties the coupling slots before refreshing the marks and opening the window.
    /// </summary>
    public void Open()
    {
        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(cageManager.gameObject, "CheckCatDisp"));
        babyButton.SetActive(true && CageManager.CatTutorialFlag);
        babyBackButton.SetActive(false);
        if (!normalOpen) {
            normalOpen = true;
            // Reverses exactly the clip, panel and drag filter changes that OpenCoupling makes.
            catDraggablePanel.baseClipRegion = defaultClipRange;
            catDraggablePanel.clipOffset = Vector3.zero;
            catDraggablePanel.transform.localPosition = Vector3.zero;

            pos = dragFillter.transform.localPosition;
            pos.y += specialDistance / 2;
            dragFillter.transform.localPosition = pos;
            pos = dragFillter.transform.localScale;
            pos.y += specialDistance;
            dragFillter.transform.localScale = pos;
        }

        SetCouplingFlag(false);
        titleLabel.text = LocalizationCustom.Get("93", LocalizationCustom.LocalizeType.Normal);
        desLabel.text = LocalizationCustom.Get("316", LocalizationCustom.LocalizeType.Normal);
        desLabel.gameObject.SetActive(true);
        coupleInfo.SetActive(false);
        SetCheckMark();
        CheckNewSprite();
        catSelectWindow.Open();
        if (sortButton != null) {
            sortButton.SetActive(CageManager.CatTutorialFlag);
        }
    }

    [SerializeField]
    private GameObject sortButton;

    const int MixOkLevel = 3;
    /// <summary>
    /// Set by CheckCoupling when any icon has use flag -4.
    /// </summary>
    public bool couplingEnd = false;
    int openCouplingReserve = 0;
    int openNormalReserve = 0;

    /// <summary>
    /// The capacity check has side effects: when the capacity is full it opens a window itself, and
    /// the list stays open. Only when the level is 3 or more and there is room does it queue the
    /// coupling mode to open after this window closes.
    /// </summary>
    void CloseNormalAndOpenCoupling()
    {
        if (header.CheckLevel(3, true)) {
            if (!CheckBabyCapacity()) {
                catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenCouplingReserve"));
                catSelectWindow.Close();
            }
        } else {
            return;
        }
    }

    /// <summary>
    /// Queues normal mode for two frames after the close animation ends.
    /// </summary>
    void CloseCouplingAndOpenNormal()
    {
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenNormalReserve"));
        catSelectWindow.Close();
    }

    /// <summary>
    /// If CheckCoupling finds two icons already coupling, this goes straight to the check window in
    /// non-description mode instead of showing the list. Otherwise it requires free baby capacity,
    /// shrinks the layout, and opens the list in coupling mode with the slots cleared by
    /// SetCouplingFlag.
    /// </summary>
    public void OpenCoupling()
    {
        if (!header.CheckLevel(3, true)) {
            return;
        }
        catSelectWindow.closeFinishMethodList.Clear();
        catSelectWindow.closeFinishMethodList.Add(new Cross.CallMethod(cageManager.gameObject, "CheckCatDisp"));
        babyButton.SetActive(false);
        babyBackButton.SetActive(true && CageManager.CatTutorialFlag);
        if (CheckCoupling()) {
            couplingCheckWindow.Open(
                couplingCatList[0].catManager.catNo, couplingCatList[0].catManager.identityNo, couplingCatList[0].catManager.scale,
                couplingCatList[1].catManager.catNo, couplingCatList[1].catManager.identityNo, couplingCatList[1].catManager.scale,
                false);
        }
        else {
            if (CheckBabyCapacity()) {
                return;
            }
            if (normalOpen) {
                normalOpen = false;
                Vector4 clipRange = defaultClipRange;
                // Example: the clip center moves up 100 and its height drops by 200. The panel
                // moves down 180, and the drag filter moves down 100 and shrinks by 200 on y,
                // which Open later adds back.
                clipRange.y += specialDistance / 2;
                clipRange.w -= specialDistance;
                catDraggablePanel.baseClipRegion = clipRange;
                catDraggablePanel.clipOffset = Vector3.zero;
                catDraggablePanel.transform.localPosition = Vector3.down * 180;
                pos = dragFillter.transform.localPosition;
                pos.y -= specialDistance / 2;
                dragFillter.transform.localPosition = pos;
                pos = dragFillter.transform.localScale;
                pos.y -= specialDistance;
                dragFillter.transform.localScale = pos;
            }

            SetCouplingFlag(true);
            titleLabel.text = LocalizationCustom.Get("312", LocalizationCustom.LocalizeType.Normal);
            desLabel.text = LocalizationCustom.Get("317", LocalizationCustom.LocalizeType.Normal);
            desLabel.gameObject.SetActive(true);
            coupleInfo.SetActive(true);
            catLeftObject.SetActive(couplingCatList[0] != null);
            catRightObject.SetActive(couplingCatList[1] != null);
            SetCheckMark();
            CheckNewSprite();
            catSelectWindow.Open();
        }
    }

    /// <summary>
    /// Returns true when the baby count has reached the current capacity. At 30 or more babies it
    /// shows a maximum notice. Below that it opens the capacity purchase window, for example when
    /// the count is 10 and the capacity is 10.
    /// </summary>
    bool CheckBabyCapacity()
    {
        int babyNum = SaveData.instance.GetBabyCatNum();
        if (babyNum >= SaveData.instance.data.babyCatCapacityCurrent) {
            if (babyNum >= 30) {
                cageManager.BabyCatMaxOpenDescription(LocalizationCustom.Get("318", LocalizationCustom.LocalizeType.Normal));
            }
            else {
                button.itemType = BuyDiamondButton.ItemType.BabyCapacity;
                button.OpenBuyWindow();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills the slots with icons whose use flag is -3 or -4, in list order. Since
    /// AddCouplingCatArray only uses empty slots, any extra matches are ignored. The slots are not
    /// cleared first. Returns true only when a match was found and both slots end up filled.
    /// </summary>
    public bool CheckCoupling()
    {
        bool findFlag = false;
        couplingEnd = false;
        for (int i = 0, j = catIconList.Count; i < j; i++) {
            if (catIconList[i] == null) {
                continue;
            }
            if (catIconList[i].useFlag == -3) {
                findFlag = true;
                AddCouplingCatArray(catIconList[i]);
            }
            else if (catIconList[i].useFlag == -4) {
                findFlag = true;
                couplingEnd = true;
                AddCouplingCatArray(catIconList[i]);
            }
        }
        return (findFlag && couplingCatList != null && couplingCatList[0] != null && couplingCatList[1] != null);
    }

    /// <summary>
    /// 交配スロットにIconをセットする
    /// </summary>
    /// <param name="catIcon"></param>
    public void AddCouplingCatArray(CatIcon catIcon)
    {
        // Fills the first empty slot and updates the matching left or right preview's cat, scale
        // and name. If both slots are full, nothing changes.
        for (int i = 0, j = couplingCatList.Length; i < j; i++) {
            if (couplingCatList[i] == null) {
                couplingCatList[i] = catIcon;
                if (i == 0) {
                    catLeftObject.SetActive(true);
                    catLeftIcon.catNo = catIcon.catManager.catNo;
                    catLeftIcon.scale = catIcon.catManager.scale;
                    catLeftIcon.InitOnEnable();
                    catLeftName.text = catIcon.nameLabel.text;
                }
                else {
                    catRightObject.SetActive(true);
                    catRightIcon.catNo = catIcon.catManager.catNo;
                    catRightIcon.scale = catIcon.catManager.scale;
                    catRightIcon.InitOnEnable();
                    catRightName.text = catIcon.nameLabel.text;
                }
                break;
            }
        }
    }

    /// <summary>
    /// 交配スロットからIconを消す
    /// </summary>
    /// <param name="catIcon"></param>
    public void RemoveCouplingCatArray(CatIcon catIcon)
    {
        // Empties only the slot holding this icon. The other slot keeps its cat, so the next add
        // refills the freed index first.
        for (int i = 0, j = couplingCatList.Length; i < j; i++) {
            if (couplingCatList[i] == null) {
                continue;
            }

            if (couplingCatList[i] == catIcon) {
                couplingCatList[i] = null;
                if (i == 0) {
                    catLeftObject.SetActive(false);
                }
                else {
                    catRightObject.SetActive(false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Hides the heart on any icon still in a slot, then empties both slots. The slotted icons are
    /// therefore lost to any later reads.
    /// </summary>
    void SetCouplingFlag(bool couplingFlag)
    {
        this.couplingFlag = couplingFlag;
        for (int i = 0, j = couplingCatList.Length; i < j; i++) {
            if (couplingCatList[i] == null) {
                continue;
            }
            couplingCatList[i].heartSprite.gameObject.SetActive(false);
        }
        couplingCatList[0] = null;
        couplingCatList[1] = null;
    }

    /// <summary>
    /// Opens the check window in description mode, and only when both slots are filled.
    /// </summary>
    void OpenCouplingDes()
    {
        if (couplingCatList == null || couplingCatList[0] == null || couplingCatList[1] == null) {
            return;
        }
        couplingCheckWindow.Open(
            couplingCatList[0].catManager.catNo, couplingCatList[0].catManager.identityNo, couplingCatList[0].catManager.scale,
            couplingCatList[1].catManager.catNo, couplingCatList[1].catManager.identityNo, couplingCatList[1].catManager.scale,
            true
           );
    }

    /// <summary>
    /// 交配開始
    /// </summary>
    void StartCoupling()
    {
        // 大きさを保存
        couplingCheckWindow.SaveMagni();

        // Each slotted cat gets a CouplingTime rest timer and the coupling use flag in storage,
        // and use flag -3 on its icon. The caches are then reloaded so SaveData reflects the
        // change.
        for (int i = 0, j = couplingCatList.Length; i < j; i++) {
            if (couplingCatList[i] == null) {
                continue;
            }
            SaveData.instance.oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catManager.catNo, couplingCatList[i].catManager.identityNo, SaveData.CouplingTime, ORMAccess.UseFlagType.Coupling);
            couplingCatList[i].useFlag = -3;
        }
        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();

        CatIcon copy = null;
        // Active cage cats that are now coupling are hidden and removed from the cage count.
        for (int i = 0; i < 12; i++) {
            if (cageManager.catList[i].gameObject.activeSelf) {
                copy = GetCatIcon(cageManager.catList[i].catNo, cageManager.catList[i].identityNo);
                if (copy != null && copy.useFlag == -3) {
                    cageManager.catList[i].gameObject.SetActive(false);
                    CageManager.catNum--;
                }
            }
        }


        // Reopens coupling mode two frames after the check window finishes closing. The slots are
        // still filled at this point, so the report below can read both cat numbers.
        couplingCheckWindow.window.closeFinishMethodList.Add(new Cross.CallMethod(gameObject, "OpenCouplingReserve"));
        couplingCheckWindow.window.Close();
        catSelectWindow.Close();

        ObveZa.MonoBehaviour.WWW.Json.JsonOperation jsonOperation = ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create(
            ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction, new string[] { 
                "device_id",        Global.deviceId, 
                "action_state01",   couplingCatList[0].catManager.catNo.ToString(), 
                "action_state02",   couplingCatList[1].catManager.catNo.ToString(), 
                "user_state01",     SaveData.instance.data.couplingTime.ToString(), 
                "user_state02",     SaveData.instance.data.bornPercent.ToString(), 
                "action_category",  "100",
                "app_ver",          "1"
            });
        jsonOperation.Start();
    }

    void OpenCouplingReserve()
    {
        openCouplingReserve = 2;
        SetNewFilterBuff();
    }

    void OpenNormalReserve()
    {
        openNormalReserve = 2;
        SetNewFilterBuff();
    }

    void SetNewFilterBuff()
    {
        if (newFilterBuff != null && catSelectWindow.fillter != null) {
            newFilterBuff.gameObject.SetActive(!catSelectWindow.fillter.activeSelf);
        }
    }

    public class MixCat
    {
        public int catNo;
        public int percentage;

        public MixCat(int catNo, int percentage)
        {
            this.catNo = catNo;
            this.percentage = percentage;
        }
    }

    /// <summary>
    /// Returns a special cat number or -1. Each master cat with stage condition -3 is a candidate
    /// only if the user owns no adult copy of it (state04 of 0 or at least 90). Candidates are
    /// rolled in order against a per-mille chance, and the first success wins. For example, a
    /// percentage of 50 passes when Random.Range(0, 1000) returns 0 to 49, which is 5%.
    /// </summary>
    int CheckNewCat()
    {
        List<Tbl_User_Item> list = SaveData.instance.oRMAccess.GetDataItemList(ORMAccess.CategoryType.Cat);
        bool findFlag = false;

        List<Mst_Cat> specialMixList = SaveData.instance.oRMAccessMst.GetMstCatStageConditionAll(-3);

        List<MixCat> specialMixCats = new List<MixCat>();
        for (int i = 0, j = specialMixList.Count; i < j; i++) {
            if (specialMixList[i] == null) {
                continue;
            }
            specialMixCats.Add(new MixCat(specialMixList[i].id, specialMixList[i].condition_patterns1));
        }

        for (int i = 0, j = specialMixCats.Count; i < j; i++) {
            if (specialMixCats[i] == null) {
                continue;
            }

            findFlag = false;
            for (int k = 0, l = list.Count; k < l; k++) {
                if (list[k] == null) {
                    continue;
                }
                if (specialMixCats[i].catNo == list[k].item_id) {
                    if (list[k].state04 == 0 || list[k].state04 >= 90) {
                        findFlag = true;
                        break;
                    }
                }
            }
            if (!findFlag && Random.Range(0, 1000) < specialMixCats[i].percentage) {
                return specialMixCats[i].catNo;
            }
        }
        return -1;
    }

    const float BabyCatScaleMin = 0.5f;
    const float BabyCatScaleDistance = 0.1f;
    const int BabyCatScaleMaxNum = 5;
    /// <summary>
    /// Lower bound applied to the newborn scale of the cats in smallCatNoList.
    /// </summary>
    const float SpecialBabyCatScaleMin = 0.8f;

    public bool born = false;
    /// <summary>
    /// 交配終了
    /// </summary>
    public void FinishCoupling()
    {
        // Example: a bornPercent of 30 is greater than rolls 0 to 29 out of 0 to 99, so a birth
        // happens 30% of the time.
        born = (SaveData.instance.data.bornPercent > Random.Range(0, 100));
        int no = -1;
        int scale = -1;
        bool findFlag = false;
        int identityNo = -1;
        float babyScale = 0;
        if (born) {
            // A special cat takes precedence. Otherwise one parent's cat number is picked with
            // equal odds.
            no = CheckNewCat();
            findFlag = no != -1;
            if (findFlag) {
                babyScale = 1.0f;
            }
            else {
                if (Random.Range(0, 2) == 0) {
                    no = couplingCatList[0].catManager.catNo;
                }
                else {
                    no = couplingCatList[1].catManager.catNo;
                }
                scale = SaveData.instance.oRMAccessMst.GetMstCat(no).size;
                babyScale = MainManager.NewHamsterBabyScale(scale) * 0.01f;
            }

            // Falls back to cat 1 if the chosen number has no master entry.
            if (SaveData.instance.oRMAccessMst.GetMstCat(no) == null) {
                no = 1;
            }

            identityNo = MainManager.instance.GetIdentityNo(ORMAccess.CategoryType.Cat, no);
            // This decides the final scale: an identity number of 0 gives a full-size 1.0, and any
            // other value gives the size-derived percentage divided by 100. This findFlag is the
            // one passed to the animation.
            findFlag = identityNo == 0;
            if (findFlag) {
                babyScale = 1.0f;
            }
            else {
                scale = SaveData.instance.oRMAccessMst.GetMstCat(no).size;
                babyScale = MainManager.NewHamsterBabyScale(scale) * 0.01f;
            }

            for (int i = 0, j = smallCatNoList.Count; i < j; i++) {
                if (no == smallCatNoList[i]) {
                    if (babyScale < SpecialBabyCatScaleMin) {
                        babyScale = SpecialBabyCatScaleMin;
                    }
                    break;
                }
            }

            // The scale is passed as a whole percentage, for example 0.8 becomes 80.
            BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, no, 1, (int)(babyScale * 100), false);
        }
        // Runs whether or not a baby was born. With no birth, no and identityNo are both -1.
        couplingCheckWindow.StartBabyAnimation(no, identityNo, babyScale,
            couplingCatList[0], couplingCatList[1], findFlag, born);

        // Both parents have their timers cleared and the get use flag stored, and their icons
        // return to use flag -1.
        for (int i = 0, j = couplingCatList.Length; i < j; i++) {
            if (couplingCatList[i] == null) {
                continue;
            }
            SaveData.instance.oRMAccess.UpdateRestTime(ORMAccess.CategoryType.Cat, couplingCatList[i].catManager.catNo, couplingCatList[i].catManager.identityNo, 0, ORMAccess.UseFlagType.Get);
            couplingCatList[i].useFlag = -1;
        }
        SaveData.instance.LoadUserCat();
        SaveData.instance.LoadCouplingCat();
    }

    void BuySuccessCoupling()
    {
        SaveData.instance.InitCouplingCat(SaveData.CouplingTime, true);
    }

    public void SetDesLabel()
    {
        CatSelectDesFlag = true;
        if (!CatSelectDesFlag) {
        }
    }

    public BuyDiamondButton diamondButton;

    [SerializeField]
    private UILabel diamondValueLavel;

    /// <summary>
    /// Only updates the price while the buy button is visible. For example, a price of 50 shows
    /// "x50".
    /// </summary>
    void UpdateDiamondButton()
    {
        if (!catBuyButtonObject.activeSelf) {
            return;
        }

        diamondValueLavel.text = "x" + BuyDiamondButton.GetPrice(diamondButton.itemType);
    }

    void ReloadScene()
    {
        // The flag is set before loading so the reloaded scene's first Update can reopen this
        // window.
        CatSelectOpenFlag = true;
        SceneManager2.instance.Load(Application.loadedLevelName);
    }

    const string SaveNewHamsterKey = "SaveNewHamsterKey_Fix1";

    public string SaveNewHamsterString {
        get {
            if (SaveData.instance == null || SaveData.instance.data == null) {
                return string.Empty;
            }
            // The default argument is computed on every read. SetDefaultNewFlag only builds and
            // saves the initial string when the key does not exist yet, and returns an empty
            // string otherwise.
            return PlayerPrefs.GetString(SaveNewHamsterKey, SetDefaultNewFlag(PlayerPrefs.HasKey(SaveNewHamsterKey)));
        }
        set {
            PlayerPrefs.SetString(SaveNewHamsterKey, value);
        }
    }

    /// <summary>
    /// Indexed by catNo minus one. -1 means locked or never shown, 0 means already seen, and 1
    /// means marked new since the last CheckNewSprite.
    /// </summary>
    public static List<int> newFlagList = new List<int>();

    /// <summary>
    /// Builds one entry per master cat in master order: "0" if an adult icon for it is unlocked,
    /// and "-1" if that icon is locked or if there is no adult icon at all. For example, owned,
    /// locked and baby-only cats give "0_-1_-1". The result is saved immediately.
    /// </summary>
    string SetDefaultNewFlag(bool flag)
    {
        if (flag || catIconList == null) {
            return string.Empty;
        }

        string num = string.Empty;

        List<Mst_Cat> list = SaveData.instance.oRMAccessMst.GetMstCatAll();
        bool find = false;
        for (int i = 0; i < list.Count; i++) {
            find = false;
            for (int j = 0, k = catIconList.Count; j < k; j++) {
                if (catIconList[j] == null) continue;
                if (catIconList[j].catManager.catNo == list[i].id && !catIconList[j].babySprite.gameObject.activeSelf) {
                    find = true;
                    if (catIconList[j].lockSprite.gameObject.activeSelf) {
                        num += "-1_";
                    }
                    else {
                        num += "0_";
                    }
                    break;
                }
            }
            if (!find) {
                num += "-1_";
            }
        }
        num = num.TrimEnd('_');
        SaveNewHamsterString = num;

        return num;
    }

    /// <summary>
    /// Replaces entry no of the stored string with the current in-memory value, then rejoins the
    /// string. An index past the end is ignored.
    /// </summary>
    void SaveNewFlag(int no)
    {
        string[] datas = SaveNewHamsterString.Split('_');
        if (no >= datas.Length) {
            return;
        }

        if (datas[no] != null) {
            datas[no] = newFlagList[no].ToString();
        }
        string temp = string.Empty;

        for (int i = 0, j = datas.Length; i < j; i++) {
            if (datas[i] == null) {
                continue;
            }
            temp += datas[i] + "_";
        }

        temp = temp.TrimEnd('_');
        SaveNewHamsterString = temp;
    }

    /// <summary>
    /// Reloads newFlagList from storage. Each unlocked adult icon whose entry is -1 shows the new
    /// marker and is set to 1 in memory only, so the marker appears again on each call until
    /// SetNewFlag saves 0. Baby icons never show the marker.
    /// </summary>
    void CheckNewSprite()
    {
        newFlagList.Clear();
        string[] datas = SaveNewHamsterString.Split('_');
        for (int i = 0, j = datas.Length; i < j; i++)
        {
            newFlagList.Add(int.Parse(datas[i]));
        }

        int num = 0;

        for (int i = 0, j = catIconList.Count; i < j; i++)
        {
            if (catIconList[i] == null) continue;

            if (catIconList[i].newSprite != null)
            {
                if (!catIconList[i].babySprite.gameObject.activeSelf)
                {
                    num = catIconList[i].catManager.catNo - 1;

                    if (!catIconList[i].lockSprite.gameObject.activeSelf && num >= 0 && newFlagList.Count > num && newFlagList[num] == -1)
                    {
                        catIconList[i].newSprite.gameObject.SetActive(true);
                        newFlagList[num] = 1;
                    }
                    else
                    {
                        catIconList[i].newSprite.gameObject.SetActive(false);
                    }
                }
                else
                {
                    catIconList[i].newSprite.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Only the step from 1 to 0 is saved. Entries that are -1 or already 0 are left unchanged.
    /// </summary>
    public void SetNewFlag(int no)
    {
        if (newFlagList != null && no >= 0 && newFlagList.Count > no)
        { }
        else
        {
            return;
        }

        if (newFlagList[no] == 1)
        {
            newFlagList[no] = 0;
            SaveNewFlag(no);
        }
    }

    /// <summary>
    /// True while any entry is marked 1, meaning new markers are visible and not yet acknowledged.
    /// </summary>
    public static bool CheckNewHamster()
    {
        if (newFlagList == null)
        {
            return false;
        }

        for (int i = 0, j = newFlagList.Count; i < j; i++)
        {
            if (newFlagList[i] == 1)
            {
                return true;
            }
        }

        return false;
    }
}
