/*
 * Drives the cat cage scene. Start builds a fixed pool of CreateCatMax cat instances from save
 * data or from visited-user data, wires the furniture callbacks, spawns dust and starts the
 * tutorials in a fixed order. Update then re-sorts draw depths, runs the first-play finger
 * tutorial, fades the stroke counter and the welcome wallpaper, and runs the dress-up and breeding
 * tutorials. The first-play tutorial is a step machine on fingerIndex (FingerIndex values) driven
 * by SetFinger. UI callbacks such as ClickShopButton and ClickBowl choose the next step from the
 * bowl and shop state. catList and catNum are the shared pool and its active count, and several
 * static flags persist through PlayerPrefs or across reloads of this scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Cross.Android.Analytics;
using TapjoyUnity;

public partial class CageManager : MonoBehaviour
{
    public CatManager catBase;
    public CatSelectWindow catSelectWindow;
    public AchieveManager achieveManager;
    public BowlManager bowl;
    public BedManager bed;
    public FurnitureManager pool;
    public FurnitureManager parch;
    public FurnitureManager hurdle;
    public FurnitureManager toy;
    public FurnitureManager slide;
    public WheelManager wheel;
    public SwingManager swing;
    public PerchManager perch;
    public DecorationManager decorationManager;
    public EmptyCollision emptyCollision;
    public GameObject background;
    public List<StationaryMove> moveItemList = new List<StationaryMove>();
    public Camera catCamera;
    public VisitManager visitManager;
    public Animator hurdleAnimator;
    public MessageWindow catOverWindow;
    public UnlockManager unlockManager;
    public AchiveUnlockManage achiveUnlockManager;
    public UIScrollView catDraggablePanel;
    public GameObject achieveButton;
    public MessageWindow menuWindow;
    public UIScrollView shopDraggablePanel;
    public UIScrollView shopTabDraggablePanel;
    public ShopWindow furniturShopWindow;
    public List<GameObject> tutorialFlontObj;
    public List<FurnitureManager> ground = new List<FurnitureManager>();
    public List<FurnitureManager> backGround = new List<FurnitureManager>();
    public List<FurnitureManager> fence = new List<FurnitureManager>();
    public List<CatManager> catList = new List<CatManager>();

    /// <summary>
    /// Current first-play tutorial step, or -1 before the first SetFinger. It indexes fingerPos,
    /// fingerRot, tutorialBackPanelList and tutorialMessageList, each of which has 11 entries
    /// matching FingerIndex 0 to 10.
    /// </summary>
    private int fingerIndex = -1;
    /// <summary>
    /// Finger position for each FingerIndex step. The ClickBowl and StrokeCat entries are replaced
    /// in SetFinger by a point above the bowl. UpdateTutorial then makes the StrokeCat and
    /// ClickDust fingers follow a moving cat or dust object.
    /// </summary>
    private List<Vector3> fingerPos = new List<Vector3>()
    {
        new Vector3 (61f, 318f, 0f),
        new Vector3 (-116f, 46f, 0f),
        new Vector3 (201f, 220f, 0f),
        new Vector3 (120f, -212f, 0f),
        new Vector3 (40f, -212f, 0f),
        new Vector3 (-5f, 235f, 0f),
        new Vector3 (155f, 95f, 0f),
        new Vector3 (200f, 220f, 0f),
        new Vector3 (145f, 205f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 0f),
    };

    /// <summary>
    /// A z rotation of 180 turns the finger upside down, for targets it should point up at from
    /// below.
    /// </summary>
    private List<Vector3> fingerRot = new List<Vector3>()
    {
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
    };

    /// <summary>
    /// Background panel per tutorial step. SetFinger raises the tutorial panel over the one at
    /// fingerIndex when that panel is active.
    /// </summary>
    [SerializeField]
    private List<UIPanel> tutorialBackPanelList = new List<UIPanel>();

    /// <summary>
    /// A position and panel pair that UpdateCatDepth sorts by y to give cats and furniture a shared
    /// drawing order.
    /// </summary>
    public class CatObject
    {
        public Vector3 pos;
        public UIPanel panel;
        public CatObject(Vector3 pos, UIPanel panel)
        {
            this.pos = pos;
            this.panel = panel;
        }
    }

    /// <summary>
    /// Step order of the first-play tutorial. Max equals 11, the length of the per-step tables.
    /// </summary>
    private enum FingerIndex
    {
        Default = -1,
        OpenCatSelect = 0,
        SelectCat = 1,
        CloseCatSelect = 2,
        ClickStageButton = 3,
        OpenShopWindow = 4,
        SelectBowlTab = 5,
        ClickUseButton = 6,
        CloseShopWindow = 7,
        ClickBowl = 8,
        StrokeCat = 9,
        ClickDust = 10,
        Max,
    }

    /// <summary>
    /// Filled in Start with Resources.FindObjectsOfTypeAll, which also returns inactive objects.
    /// That lets CheckWindowOpen see windows that are currently hidden.
    /// </summary>
    private MessageWindow[] messageWindowList;

    /// <summary>
    /// Cage whose cats are shown. Its value is also written as a cat's use flag when the cat is
    /// placed in the cage.
    /// </summary>
    private int cageNo = 0;

    public const int XMax = 1;

    /// <summary>
    /// Scratch vector shared by GetRandomPosition, SetCatOverWindow and ChangeItemDepth. Vector3 is
    /// a struct, so callers get a copy and later reuse does not change it.
    /// </summary>
    private Vector3 pos;

    public UIDragCamera dragcollider;


    public GameObject werehouseIcon;
    public GameObject werehouseInIconScale;
    public Animation werehouseInAnimation;

    /// <summary>
    /// The static banner counter makes the banner start once even though Awake runs again on every
    /// scene load. Cage size below 1 disables camera dragging, so a small cage cannot be scrolled.
    /// </summary>
    private void Awake()
    {
        // 多重で呼ばないように回避
        if (BannerObject.bannerviewCount <= 0)
        {
            BannerObject.bannerviewCount++;
            BannerObject.controller.Play();
        }

        MainManager.instance.SetBGM(MainManager.BgmType.BgmCage);
        if (SaveData.instance.data.cagesize < 1)
        {
            dragcollider.enabled = false;
        }

		ZoomOutButton.zoomeOutFlag = false;

	}

    public const int ScaleX = 480;

    /// <summary>
    /// Number of active cats in the pool. CreateCat resets it and ChangeCatAtlas adjusts it. It is
    /// static, and InitTutorial reads it to detect a player who already has cats.
    /// </summary>
    public static int catNum = 0;

    /// <summary>
    /// Both the pool size and the most cats GetCageCats returns. ChangeCatAtlas loops over exactly
    /// this many slots, so catList must hold this many entries.
    /// </summary>
    public const int CreateCatMax = 12;
    /// <summary>
    /// Half the base sprite width, used as a margin so random positions keep the whole cat inside
    /// the cage.
    /// </summary>
    private float catScaleHalf;

    private const string CatTutorialFlagKey = "CatTutorialFlagKey";

    /// <summary>
    /// Persisted completion of the first-play tutorial. The setter writes only true, so assigning
    /// false changes nothing and the flag cannot be reset from here.
    /// </summary>
    public static bool CatTutorialFlag
    {
        get { return (PlayerPrefs.GetInt(CatTutorialFlagKey) == 1); }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(CatTutorialFlagKey, 1);
            }
        }
    }

    [SerializeField]
    public UISprite finger;
    [SerializeField]
    public GameObject tutorialMessage;
    [SerializeField]
    public UILabel tutorialLabel;

    [SerializeField]
    public GameObject trainingLevelWindow;

    [SerializeField]
    public BoxCollider furnitureShopButtonCollider;

    /// <summary>
    /// Set by InitFinger once a starter cat item exists. It gates SetFinger and UpdateTutorial, so
    /// the finger never appears before that.
    /// </summary>
    private bool tutorialFlag = false;
    /// <summary>
    /// True during the feeding phase, after the cat has been placed and stroked. It gates the shop
    /// and bowl callbacks, and SetFinger uses it to block a return to the cat-select steps.
    /// </summary>
    private bool trainingTutorialFlag;
    public HelpManager catHelpManager;
    public NameInputWindow nameInputWindow;
    public MessageWindow nameInputMessageWindowPanel;

    [SerializeField]
    private UIPanel tutorialPanel;
    private const int tutorialDefaultDepth = 0;

    /// <summary>
    /// Messages indexed by fingerIndex. The empty entries at CloseCatSelect and CloseShopWindow
    /// make UpdateTutorial hide the bubble on those steps.
    /// </summary>
    private List<string> tutorialMessageList
    {
        get
        {
            List<string> message = new List<string>()
            {
                LocalizationCustom.Get("611", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("612", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("613", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("614", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("615", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("616", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("617", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("618", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("619", LocalizationCustom.LocalizeType.Normal)
            };
            return message;
        }
    }

    /// <summary>
    /// Skipped in visit mode. If help has not been shown and there is no old-user record, existing
    /// cats, existing strokes or a missing starter item (category Cat, id 1, identity 0) all mark
    /// the tutorial finished and skip straight to name input. Otherwise a first-time user sees the
    /// welcome wallpaper and others see help. If help was already shown, an unfinished tutorial
    /// resumes through InitFinger.
    /// </summary>
    void InitTutorial()
    {
        if (VisitManager.VisitMode)
            return;

        if (!catHelpManager.HelpFlag)
        {
            if (SaveData.instance.oldUser == null)
            {
                Tbl_User_Item userItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0);
                if (catNum > 0 || CatManager.StrokeNum > 0 || userItem == null)
                {
                    // チュートリアル途中からだったらとばす
                    CatTutorialFlag = true;
                    catHelpManager.HelpFlag = true;
                    trainingTutorialFlag = false;
                    nameInputWindow.Start();
                    tutorialMessage.SetActive(false);
                    return;
                }
            }
            // 初回起動時処理
            if (MainManager.FirstUserFlag)
            {
                InitFirstWallPaper();
            }
            else
            {
                catHelpManager.OpenHelp();
            }
        }
        else if (!CatTutorialFlag)
        {
            InitFinger();
        }
    }

    /// <summary>
    /// Runs every frame while tutorialFlag is set. It tracks moving targets, places the message
    /// bubble on the side of the screen away from the finger, refreshes the text, and hides finger,
    /// bubble and filter while an overlay window is open.
    /// </summary>
    void UpdateTutorial()
    {
        if (tutorialFlag)
        {
            // 指の動き
            finger.gameObject.SetActive(!nameInputMessageWindowPanel.gameObject.activeInHierarchy);

            // StrokeCat follows the first pooled cat, 70 units above it. If that cat is inactive,
            // the step falls back to SelectCat.
            if (fingerIndex == (int)FingerIndex.StrokeCat)
            {
                if (catList[0].gameObject.activeInHierarchy)
                {
                    finger.transform.localPosition = new Vector3(catList[0].transform.localPosition.x, catList[0].transform.localPosition.y + 70f, catList[0].transform.localPosition.z);
                }
                else
                {
                    SetFinger(1);
                }
            }

            // チュートリアン文章表示位置
            if (finger.transform.localPosition.y >= 0f)
            {
                // A finger in the upper half (y of 0 or more) puts the bubble at y of -200, and
                // otherwise at +200, so the two never overlap.
                tutorialMessage.transform.localPosition = new Vector3(0f, -200f, tutorialMessage.transform.localPosition.z);
            }
            else
            {
                tutorialMessage.transform.localPosition = new Vector3(0f, 200f, tutorialMessage.transform.localPosition.z);
            }

            if (tutorialMessageList.Count > 0)
            {
                if (fingerIndex != -1)
                {
                    if (tutorialMessageList[fingerIndex].Length > 0)
                    {
                        tutorialMessage.SetActive(true);
                    }
                    else
                    {
                        tutorialMessage.SetActive(false);
                    }
                }

                if (tutorialLabel != null)
                {
                    tutorialLabel.text = tutorialMessageList[fingerIndex];
                }
            }

            // While dust remains, the finger follows the first one found. When none is left, the
            // tutorial finishes. SetFinger must run before CatTutorialFlag becomes true, because
            // SetFinger returns early once that flag is set.
            if (fingerIndex == (int)FingerIndex.ClickDust)
            {
                DustManager dust = CheckActiveDust();
                if (dust)
                {
                    finger.transform.localPosition = new Vector3(dust.transform.localPosition.x, (dust.transform.localPosition.y) + 70f, finger.transform.localPosition.z);
                }
                else
                {
                    SetFinger((int)FingerIndex.ClickStageButton);
                    CatTutorialFlag = true;
                    trainingTutorialFlag = false;
                }
            }

            // ヘルプ等が出ていたら指とメッセージを隠す
            if (fingerIndex > -1 && tutorialMessageList[fingerIndex].Length > 0)
            {
                // Applies only to steps that have a message. Steps with an empty message keep
                // whatever visibility the code above set.
                if (trainingLevelWindow.activeSelf || catHelpManager.helpPaper.activeSelf || nameInputMessageWindowPanel.gameObject.activeSelf)
                {
                    finger.gameObject.SetActive(false);
                    tutorialMessage.SetActive(false);
                    tutorialFillter.SetActive(false);
                }
                else
                {
                    finger.gameObject.SetActive(true);
                    tutorialMessage.SetActive(true);
                    tutorialFillter.SetActive(true);
                }
            }
        }
    }

    [SerializeField]
    public GameObject tutorialFillter;

    /// <summary>
    /// Starts the finger only if the starter cat item exists. A use_flag of 0 matches cage 0,
    /// meaning the cat is already placed. In that case it goes to the feeding phase: ClickBowl if
    /// the bowl is out, with the shop button disabled, or OpenShopWindow if not. Otherwise it
    /// points at cat selection and locks the cat list scrolling. Both shop scroll views are locked
    /// in either case.
    /// </summary>
    void InitFinger()
    {
        Tbl_User_Item userItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 1, 0);

        if (userItem != null)
        {
            tutorialFlag = true;
            tutorialMessage.SetActive(true);
            if (userItem.use_flag == 0)
            {
                if (bowl.gameObject.activeInHierarchy)
                {
                    SetFinger((int)FingerIndex.ClickBowl);
                    if (furnitureShopButtonCollider != null)
                    {
                        furnitureShopButtonCollider.enabled = false;
                    }
                }
                else
                {
                    SetFinger((int)FingerIndex.OpenShopWindow);
                }
                trainingTutorialFlag = true;
            }
            else
            {
                SetFinger((int)FingerIndex.OpenCatSelect);
                catDraggablePanel.enabled = false;
            }
            if (shopDraggablePanel && shopTabDraggablePanel)
            {
                shopDraggablePanel.enabled = false;
                shopTabDraggablePanel.enabled = false;
            }
        }
    }

    /// <summary>
    /// Picks the step from the cage contents. No cats means OpenCatSelect. A placed cat that has
    /// not been stroked means StrokeCat. A stroked first cat moves on to feeding, exactly as in
    /// InitFinger. Cat scrolling is unlocked once a cat is present.
    /// </summary>
    private void CheckCatDisp()
    {
        // チュートリアル終了後はチェックしない
        if (CatTutorialFlag)
        {
            return;
        }
        
        if (catNum > 0)
        {
            if (catList[0].thisStrokeNum > 0)
            {
                if (bowl.gameObject.activeInHierarchy)
                {
                    SetFinger((int)FingerIndex.ClickBowl);
                    if (furnitureShopButtonCollider != null)
                    {
                        furnitureShopButtonCollider.enabled = false;
                    }
                }
                else
                {
                    SetFinger((int)FingerIndex.OpenShopWindow);
                }
                trainingTutorialFlag = true;
            }
            else
            {
                SetFinger((int)FingerIndex.StrokeCat);
            }
            catDraggablePanel.enabled = true;
        }
        else
        {
            SetFinger((int)FingerIndex.OpenCatSelect);
        }
    }

    /// <summary>
    /// Feeding phase only. Once the bowl is placed, the finger goes to the bowl, shop scrolling is
    /// restored and the shop button is disabled, so the player cannot leave the bowl step.
    /// </summary>
    private void CheckBowlDisp()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)FingerIndex.ClickBowl);
            shopDraggablePanel.enabled = true;
            shopTabDraggablePanel.enabled = true;
            if (furnitureShopButtonCollider != null)
            {
                furnitureShopButtonCollider.enabled = false;
            }
        }
        else
        {
            SetFinger((int)FingerIndex.OpenShopWindow);
        }
    }

    /// <summary>
    /// The shop-button branch: bowl already placed means close the shop; shop closed means select
    /// the bowl tab; shop open means press use.
    /// </summary>
    private void ClickShopButton()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)FingerIndex.CloseShopWindow);
        }
        else if (!ShopWindow.openFlag)
        {
            SetFinger((int)FingerIndex.SelectBowlTab);
        }
        else
        {
            SetFinger((int)FingerIndex.ClickUseButton);
        }
    }

    /// <summary>
    /// Same choice as ClickShopButton, but it checks the open state first. An open shop leads to
    /// the use button and a closed one to the bowl tab.
    /// </summary>
    private void ClickShopUseButton()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)FingerIndex.CloseShopWindow);
        }
        else if (ShopWindow.openFlag)
        {
            SetFinger((int)FingerIndex.ClickUseButton);
        }
        else
        {
            SetFinger((int)FingerIndex.SelectBowlTab);
        }
    }

    /// <summary>
    /// After feeding, the finger goes to the first dust, 70 units above it. With no dust the
    /// tutorial ends on ClickStageButton. SetFinger runs before the flag is set, because SetFinger
    /// returns early once CatTutorialFlag is true.
    /// </summary>
    public void ClickBowl()
    {
        if (!trainingTutorialFlag)
        {
            return;
        }

        DustManager dust = CheckActiveDust();
        if (dust)
        {
            SetFinger((int)FingerIndex.ClickDust);
            finger.transform.localPosition = new Vector3(dust.transform.localPosition.x,(dust.transform.localPosition.y) + 70f, finger.transform.localPosition.z);
        }
        else
        {
            SetFinger((int)FingerIndex.ClickStageButton);
            CatTutorialFlag = true;
            trainingTutorialFlag = false;
        }
    }

    /// <summary>
    /// The category argument is not read. Any tab click re-evaluates the same bowl and shop state
    /// as ClickShopUseButton.
    /// </summary>
    public void ClickShopBowlTab(BuyDiamondWindow.Category category)
    {
        if (!trainingTutorialFlag)
        {
            return;
        }

        if (bowl.gameObject.activeInHierarchy)
        {
            SetFinger((int)FingerIndex.CloseShopWindow);
        }
        else if (ShopWindow.openFlag)
        {
            SetFinger((int)FingerIndex.ClickUseButton);
        }
        else
        {
            SetFinger((int)FingerIndex.SelectBowlTab);
        }
    }

    /// <summary>
    /// Acts only on the StrokeCat step. The first stroke moves the tutorial into feeding and arms
    /// trainingTutorialFlag for the shop callbacks.
    /// </summary>
    public void HamsterStrokeTutorial()
    {
        if (fingerIndex == (int)FingerIndex.StrokeCat)
        {
            if (bowl.gameObject.activeInHierarchy)
            {
                SetFinger((int)FingerIndex.ClickBowl);
            }
            else
            {
                SetFinger((int)FingerIndex.OpenShopWindow);
            }
            trainingTutorialFlag = true;
        }
    }

    /// <summary>
    /// String overload for UI event bindings. int.Parse throws on text that is not an integer.
    /// </summary>
    void SetFinger(string index)
    {
        SetFinger(int.Parse(index));
    }

    /// <summary>
    /// Changes the tutorial step. It sends an analytics event for the tracked steps, tells the shop
    /// window the tutorial is running, ignores backward moves into cat selection, then positions
    /// and rotates the finger and sets the tutorial panel depth. An out-of-range index is still
    /// stored in fingerIndex but moves nothing.
    /// </summary>
    void SetFinger(int index)
    {
        // UI移動
        if (!tutorialFlag)
        {
            return;
        }

        // チュートリアル終了後は指を表示しない
        if (CatTutorialFlag)
        {
            return;
        }

        tutorialFillter.SetActive(true);

        if (index == (int)FingerIndex.SelectCat)
        {
            Tapjoy.TrackEvent("BirdselectWindow", 0L);
        }
        else if (index == (int)FingerIndex.SelectBowlTab)
        {
            Tapjoy.TrackEvent("ShopButton", 0L);
        }
        else if (index == (int)FingerIndex.ClickUseButton)
        {
            Tapjoy.TrackEvent("BowlButton", 0L);
        }
        else if (index == (int)FingerIndex.CloseShopWindow)
        {
            Tapjoy.TrackEvent("SetBowl", 0L);
        }
        else if (index == (int)FingerIndex.ClickBowl)
        {
            Tapjoy.TrackEvent("SetFood", 0L);
        }
        else if (index == (int)FingerIndex.ClickStageButton)
        {
            Tapjoy.TrackEvent("GoPuzzle", 0L);
        }


        furniturShopWindow.StartShopTutorial();

        // The cat-select steps are refused once feeding has started or while waiting for a stroke.
        // This stops a late window event from pulling the finger backwards.
        if (index == (int)FingerIndex.OpenCatSelect ||
            index == (int)FingerIndex.SelectCat ||
            index == (int)FingerIndex.CloseCatSelect)
        {
            if (trainingTutorialFlag)
            {
                return;
            }

            if (fingerIndex == (int)FingerIndex.StrokeCat)
            {
                return;
            }
        }

        fingerIndex = index;

        // Checked after fingerIndex is stored. An index of 11 therefore becomes current without
        // moving the finger.
        if ((fingerPos.Count <= index) || (fingerRot.Count <= index) || (index < 0))
        {
            return;
        }
        finger.gameObject.SetActive(true);
        
        if (index == (int)FingerIndex.ClickBowl)
        {
            // Both steps start 50 units above the bowl. UpdateTutorial moves the StrokeCat finger
            // onto the cat on the next frame.
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0f, 50f, 0f);
        }
        else if (index == (int)FingerIndex.StrokeCat)
        {
            finger.transform.localPosition = bowl.gameObject.transform.localPosition + new Vector3(0f, 50f, 0f);
        }
        else
        {
            finger.transform.localPosition = fingerPos[fingerIndex];

            // バナーがある場合
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // Only the bottom-row buttons (stage and shop) move by the banner offset. The
                // other fixed positions stay as they are.
                if (index == (int)FingerIndex.ClickStageButton || index == (int)FingerIndex.OpenShopWindow)
                {
                    finger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        // Depth 101 when the step's own back panel is active. Inactive panels before it reset the
        // depth to 0. If neither happens, the previous depth is kept.
        for (int i = 0, max = tutorialBackPanelList.Count; i < max; i++)
        {
            if (tutorialBackPanelList[i] == null || tutorialPanel == null)
            {
                continue;
            }
            if (tutorialBackPanelList[i].gameObject.activeInHierarchy)
            {
                if (i == fingerIndex)
                {
                    tutorialPanel.depth = 101;
                    break;
                }
            }
            else
            {
                tutorialPanel.depth = tutorialDefaultDepth;
            }
        }
        finger.transform.localEulerAngles = fingerRot[fingerIndex];
    }

    /// <summary>
    /// Called when the help paper closes. Name input opens unless already done, and the finger
    /// tutorial starts only if it is unfinished.
    /// </summary>
    private void EndPaper()
    {
        if (!NameInputWindow.AlreadyNameInputFlag)
        {
            Tapjoy.TrackEvent("HelpEnd", 0L);
            nameInputWindow.Start();
        }

        if (!CatTutorialFlag)
        {
            InitFinger();
        }
    }

    void DebugAchieveButton()
    {
    }

    public CatStatusWindow catStatusWindow;

    /// <summary>
    /// Opens the status window only for a cat whose icon is unlocked. An unknown cat/identity pair
    /// does nothing.
    /// </summary>
    public void OpenCatStatusWindow(int catNo, int identityNo, float scale)
    {
        CatIcon catIcon = catSelectWindow.GetCatIcon(catNo, identityNo);
        if (catIcon == null)
        {
            return;
        }

        if (!catIcon.lockSprite.gameObject.activeSelf)
        {
            catSelectWindow.SetDesLabel();
            catStatusWindow.Open(catNo, identityNo, scale, catIcon);
        }
    }

    public MessageWindow ShopWindow;
    public MessageWindow userTiredWindow;
    public MessageWindow userTiredMaxWindow;
    public UILabel buyLifeLabel;

    [SerializeField]
    UISprite strokeNumSprite;
    [SerializeField]
    UISprite strokeNumFrame;
    [SerializeField]
    UILabel strokeNumLabel;
    [SerializeField]
    GameObject rouletteButton;
    /// <summary>
    /// Stroke counter timing: about 2.5 s in total, fading in over the first 0.5 s and fading out
    /// over the last 0.5 s.
    /// </summary>
    private const float StrokeNumStartClearlyDispTime = 0.5f;
    private float strokeNumStartClearDsipTimer;
    private const float StrokeNumDispTime = 2.5f;
    private const float StrokeNumClearlyDispTime = 2f;
    private float strokeNumDispTimer;

    /// <summary>
    /// Template cloned by InitDust. dustList keeps the clones, and the dust steps of the tutorial
    /// find remaining dust through it.
    /// </summary>
    public DustManager dustManagerBase;
    private List<DustManager> dustList = new List<DustManager>();
    private int dustPosX1;
    private int dustPosY1;
    private int dustPosX2;
    private int dustPosY2;
    /// <summary>
    /// Dust stays within ±240 by ±200 around the parent origin. Each new piece lands within
    /// ±DustLen of the previous piece in its cluster.
    /// </summary>
    private const int DustMaxX = 240;
    private const int DustMaxY = 200;
    private const int DustLen = 32;
    /// <summary>
    /// Integer Random.Range excludes its maximum, so a new dust count is 5, 6 or 7.
    /// </summary>
    private const int DustNumMin = 5;
    private const int DustNumMax = 8;

    [SerializeField]
    private GameObject firstWallPaper;
    [SerializeField]
    private UIPanel firstWallPaperPanel;
    [SerializeField]
    private UISprite firstSprite;
    /// <summary>
    /// Drops by FirstWallPaperAlphaSpeed per second, so the welcome wallpaper fades out in about
    /// one second.
    /// </summary>
    private float firstWallPaperAlpha = 1f;
    private bool firstWallPaperAnime;
    private const float FirstWallPaperAlphaSpeed = 1f;

    public List<ParticleSystem> addParticleList = new List<ParticleSystem>();

    /// <summary>
    /// Static, so the out-of-life window opens at most once per app run, however many times this
    /// scene loads.
    /// </summary>
    private static bool TiredFirst = true;

    public List<GameObject> dressUpSceneObjectList;
    public List<GameObject> nomalCageObjectList;
    /// <summary>
    /// Static so the choice survives SetDressUpScene reloading this same scene. Start and
    /// InitDressUpScene read it to choose the variant.
    /// </summary>
    public static bool DressUpScene;
    public static bool DressUpScenePrev;
    [SerializeField]
    private BannerAdBalance bannerAdBalance;
    /// <summary>
    /// Makes InitBannerAdBalance shift the layout only once, on the first frame the banner reports
    /// success.
    /// </summary>
    private bool initBannerAdBalance;

    public GameObject gachaAnimation;
    public EffectSetCatList efcatWindow;

    /// <summary>
    /// The order matters. CreateCat sets catNum, which InitTutorial reads to decide whether to
    /// skip. InitDust fills dustList, which the tutorial's dust steps read. The window list is
    /// gathered after those calls, and the dress-up objects are switched before the dress and
    /// breeding tutorials start.
    /// </summary>
    private void Start()
    {
        if (DressUpScene)
            AnalyticsManager.SendScreenView("Playground");
        else
            AnalyticsManager.SendScreenView("Cage");

        CreateBackground();
        CreateCat();
        InitAchieve();
        InitTutorial();
        InitItem();
        InitDust();

        messageWindowList = (MessageWindow[])Resources.FindObjectsOfTypeAll(typeof(MessageWindow));

        // ガシャフィーバー中ならお知らせ表示
        MainManager.instance.OpenInformationDialog(MainManager.InformationDialogType.GachaFever);

        InitDressUpScene();
        InitDressUpTutorial();
        InitMixTutorial();

        SetDressLock();
    }

    /// <summary>
    /// Depth sorting runs first, so the tutorial code in the same frame sees current positions. The
    /// banner adjustment runs last and does nothing after its first successful pass.
    /// </summary>
    void Update()
    {
        UpdateCatDepth();
        UpdateTutorial();
        UpdateStrokeNumLabel();
        UpdateFirstWallPaper();
        UpdateDressTutorial();
        UpdateMixTutorial();
        InitBannerAdBalance();
    }

    /// <summary>
    /// Picks one random active cat that accepts a double-touch and sends it toward the touch point.
    /// Integer Random.Range excludes its maximum, so every candidate can be chosen.
    /// </summary>
    public void DoubleTouch(Vector3 touchPos)
    {
        List<CatManager> catManagerList = new List<CatManager>();
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].CheckDoubleTouchCome())
            {
                catManagerList.Add(catList[i]);
            }
        }

        if (catManagerList.Count > 0)
        {
            catManagerList[UnityEngine.Random.Range(0, catManagerList.Count)].SetTouchVelocity(touchPos, true);
        }
    }

    private void CreateBackground()
    {
    }

    /// <summary>
    /// Rebuilds the pool of CreateCatMax instances. Each slot is filled in order from the visited
    /// user's cats or from this cage's saved cats. A slot becomes active only if real data filled
    /// it and its index is under the cage capacity. Other slots get a placeholder cat number 1 and
    /// stay inactive, ready for ChangeCatAtlas. The template is shown during cloning and hidden at
    /// the end.
    /// </summary>
    public void CreateCat()
    {
        catNum = 0;
        Vector3 pos;
        CatManager cat = null;
        catList.Clear();
        catBase.gameObject.SetActive(true);

        catScaleHalf = catBase.catSprite.width / 2f;

        // 表示するネコをセット
        List<Tbl_User_Item> getCat = GetCageCats(cageNo);
        int catListNum = 0; // マスターデータから取得したネコの数
        bool catActiveFlag = false;

        for (int i = 0; i < CreateCatMax; i++)
        {
            cat = Instantiate(catBase);
            if (VisitManager.VisitMode)
            {
                if (VisitManager.userOuchiInfo != null && VisitManager.userOuchiInfo.cats != null && catListNum < VisitManager.userOuchiInfo.cats.Length &&
                    SaveData.instance.oRMAccessMst.GetMstCat(VisitManager.userOuchiInfo.cats[catListNum].id) != null)
                {
                    cat.catNo = VisitManager.userOuchiInfo.cats[catListNum].id;
                    cat.identityNo = -1;
                    cat.ChangeInfo(-1, -1, 0, 0);
                    if (VisitManager.userOuchiInfo.cats[catListNum].s > 0)
                    {
                        // Scale is stored as a percentage. For example, s = 120 gives 1.2, and 0
                        // or less keeps the default.
                        cat.scale = VisitManager.userOuchiInfo.cats[catListNum].s / 100f;
                    }
                    catActiveFlag = true;
                    catListNum++;
                }
                else
                {
                    cat.catNo = 1;
                    cat.identityNo = 0;
                    cat.scale = 1.0f;
                    catActiveFlag = false;
                }
                // In visit mode, camera dragging is enabled when any of bowl, swing, trimmer or
                // wheel sits beyond its x threshold, so the player can scroll to see it.
                if (VisitManager.userOuchiInfo != null &&
                    (VisitManager.userOuchiInfo.bowl != null && VisitManager.userOuchiInfo.bowl.x > 185 ||
                    VisitManager.userOuchiInfo.swing != null && VisitManager.userOuchiInfo.swing.x > 110 ||
                    VisitManager.userOuchiInfo.trimmer != null && VisitManager.userOuchiInfo.trimmer.x > 110 ||
                    VisitManager.userOuchiInfo.wheel != null && VisitManager.userOuchiInfo.wheel.x > 170))
                {
                    dragcollider.enabled = true;
                }
                else
                {
                    dragcollider.enabled = false;
                }
            }
            else if (catListNum < getCat.Count && SaveData.instance.oRMAccessMst.GetMstCat(getCat[catListNum].item_id) != null)
            {
                cat.catNo = getCat[catListNum].item_id;
                cat.identityNo = getCat[catListNum].state03;
                Mst_Cat catData = SaveData.instance.SearchCat(getCat[catListNum].item_id);
                cat.ChangeInfo(getCat[catListNum].state01, getCat[catListNum].state02, catData.need_stroke, catData.need_eat);
                cat.ChangeEffect(getCat[catListNum].state09);
                if (getCat[catListNum].state04 > 0)
                {
                    cat.scale = getCat[catListNum].state04 / 100f;
                }
                catActiveFlag = true;
                catListNum++;
            }
            else
            {
                cat.catNo = 1;
                cat.identityNo = 0;
                cat.scale = 1.0f;
                catActiveFlag = false;
            }
            cat.name = "Cat" + cat.catNo.ToString();

            cat.transform.parent = catBase.transform.parent;
            cat.transform.localScale = catBase.transform.localScale;
            cat.transform.localEulerAngles = catBase.transform.localEulerAngles;

            pos = GetRandomPosition();
            cat.transform.localPosition = pos;

            // Capacity is checked per slot index. With a capacity of 3, only slots 0 to 2 can be
            // active, even if more cats are assigned to the cage.
            if (catActiveFlag && CheckCatCapacity(i))
            {
                catNum++;
                cat.gameObject.SetActive(true);
            }
            else
            {
                cat.gameObject.SetActive(false);
            }
            
            catList.Add(cat);
        }
        catBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// In visit mode the visited user's cat count is the capacity. Otherwise it is the saved
    /// current capacity.
    /// </summary>
    bool CheckCatCapacity(int num)
    {
        if (VisitManager.VisitMode && VisitManager.userOuchiInfo != null && VisitManager.userOuchiInfo.cats != null && VisitManager.userOuchiInfo.cats.Length > 0)
        {
            return VisitManager.userOuchiInfo.cats.Length > num;
        }

        return SaveData.instance.data.catCapacityCurrent > num;
    }

    /// <summary>
    /// Returns the cats whose use flag equals the cage number, in save order, capped at
    /// CreateCatMax.
    /// </summary>
    public static List<Tbl_User_Item> GetCageCats(int cageNo)
    {
        List<Tbl_User_Item> getCat = new List<Tbl_User_Item>();
        for (int i = 0, max = SaveData.instance.tbl_user_catList.Count; i < max; i++)
        {
            if (SaveData.instance.tbl_user_catList[i].use_flag == cageNo)
            {
                getCat.Add(SaveData.instance.tbl_user_catList[i]);
                if (getCat.Count >= CreateCatMax)
                {
                    break;
                }
            }
        }
        return getCat;
    }

    /// <summary>
    /// Writes the effect value to the first saved cat matching both item id and identity number. It
    /// changes save data only, not an instance already shown.
    /// </summary>
    public static void CageCatsEffectUpdate(int catid, int identifer, int effect)
    {
        List<Tbl_User_Item> _getCat = new List<Tbl_User_Item>();
        for (int i = 0, max = SaveData.instance.tbl_user_catList.Count; i < max; i++)
        {
            if (SaveData.instance.tbl_user_catList[i].item_id == catid && SaveData.instance.tbl_user_catList[i].state03 == identifer)
            {
                SaveData.instance.tbl_user_catList[i].state09 = effect;
                break;
            }
        }
    }

    /// <summary>
    /// Same filter and cap as GetCageCats. It then draws random entries, removing each one from the
    /// source list, so each cat appears at most once. For example, with 3 cats the draws pick from
    /// 3, then 2, then 1 remaining.
    /// </summary>
    public static List<Tbl_User_Item> GetCageCatsShuffle(int cageNo)
    {
        List<Tbl_User_Item> getCat = new List<Tbl_User_Item>();
        for (int i = 0, max = SaveData.instance.tbl_user_catList.Count; i < max; i++)
        {
            if (SaveData.instance.tbl_user_catList[i].use_flag == cageNo)
            {
                getCat.Add(SaveData.instance.tbl_user_catList[i]);
                
                if (getCat.Count >= CreateCatMax)
                {
                    break;
                }
            }
        }

        List<Tbl_User_Item> shuffleCat = new List<Tbl_User_Item>();
        int ranNum = 0;
        for (int i = getCat.Count - 1; i >= 0; i--)
        {
            ranNum = Random.Range(0, getCat.Count);
            if (getCat[ranNum] == null)
            {
                continue;
            }
            shuffleCat.Add(getCat[ranNum]);
            getCat.RemoveAt(ranNum);
        }
        return shuffleCat;
    }

    /// <summary>
    /// Lowers the top of the random cat area. InitBannerAdBalance also adds it to wall gaps to move
    /// everything down when a banner is shown.
    /// </summary>
    public const float WallYUnderCap = -80f;

    /// <summary>
    /// Random point around the template position, inset by half the sprite width. For a sprite
    /// width of 100 the x offset lies in [-190, 190]. The y range also allows for the template's
    /// bottom wall gap and the -80 cap.
    /// </summary>
    private Vector3 GetRandomPosition()
    {
        pos = catBase.transform.localPosition;
        pos.x += Random.Range(-240f + catScaleHalf, 240f - catScaleHalf);
        pos.y += Random.Range(-400f + catScaleHalf + catBase.WallYUnderGap, 400f - catScaleHalf + WallYUnderCap);
        return pos;
    }

    public void OpenCatSelectWindow()
    {
        catSelectWindow.Open();
    }

    /// <summary>
    /// Shows a message-only popup. Buttons are hidden and the text is centred.
    /// </summary>
    public void OpenCatOverWindow(string text)
    {
        SetCatOverWindow(false);
        catOverWindow.text = text;
        catOverWindow.Open();
    }

    /// <summary>
    /// With buttons the text moves up 30 units to make room. This method only hides buttons;
    /// callers that want them switch them on afterwards.
    /// </summary>
    void SetCatOverWindow(bool buttonActive)
    {
        pos = catOverWindow.textMesh.transform.localPosition;
        pos.y = buttonActive ? 30f : 0f;
        catOverWindow.textMesh.transform.localPosition = pos;
        if (!buttonActive)
        {
            catSelectWindow.catBuyButtonObject.SetActive(buttonActive);
            catSelectWindow.selectButtonObject.SetActive(buttonActive);
        }
    }

    public void OpenMenuWindow()
    {
        menuWindow.Open();
    }

    /// <summary>
    /// True if any MessageWindow found in Start is currently shown in the hierarchy.
    /// </summary>
    public bool CheckWindowOpen()
    {
        if (messageWindowList != null)
        {
            for (int i = 0, max = messageWindowList.Length; i < max; i++)
            {
                if (messageWindowList[i] == null)
                {
                    continue;
                }
                if (messageWindowList[i].GetWindowActiveInHierarchy())
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckEmptyCollisionCatch()
    {
        return emptyCollision.catchFlag;
    }

    public bool CheckCatsCatch()
    {
        return catBase.CheckCatchAll();
    }

    /// <summary>
    /// True while the player is holding any active movable item.
    /// </summary>
    public bool CheckItemCatch()
    {
        for (int i = 0, max = moveItemList.Count; i < max; i++)
        {
            if (moveItemList[i] != null && moveItemList[i].gameObject.activeInHierarchy)
            {
                if (moveItemList[i].catchFlag)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void InitStationaryNotCat()
    {
        emptyCollision.InitStationary();
    }

    /// <summary>
    /// Toggles a cat in the cage. If it is shown, it is hidden, the icon check is cleared and the
    /// saved use flag is set to Get. If not, and catNum is below capacity, the first inactive slot
    /// takes the cat with its saved state and the tutorial moves to CloseCatSelect. At capacity it
    /// offers a capacity upgrade and returns false.
    /// </summary>
    public bool ChangeCatAtlas(int catNo, int identityNo, float scale)
    {
        CatIcon catIcon = catSelectWindow.GetCatIcon(catNo, identityNo);
        if (catIcon == null)
        {
            return false;
        }

        for (int i = 0; i < CreateCatMax; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].catNo == catNo && catList[i].identityNo == identityNo)
            {
                catList[i].gameObject.SetActive(false);
                catList[i].gameObject.transform.localEulerAngles = Vector3.zero;
                catIcon.checkSprite.gameObject.SetActive(false);
                catNum--;

                SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, ORMAccess.UseFlagType.Get);
                SaveData.instance.CageOutFeelingTimeCat(catNo, identityNo);
                return true;
            }
        }

        if (catNum < SaveData.instance.data.catCapacityCurrent)
        {
            for (int i = 0; i < CreateCatMax; i++)
            {
                if (!catList[i].gameObject.activeInHierarchy)
                {
                    catList[i].gameObject.SetActive(true);
                    // A slot reused for the same cat keeps its last position. A different cat gets
                    // a new random spot.
                    if (catList[i].catNo != catNo || catList[i].identityNo != identityNo)
                    {
                        catList[i].gameObject.transform.localPosition = GetRandomPosition();
                    }
                    catList[i].catNo = catNo;
                    catList[i].identityNo = identityNo;
                    catList[i].scale = scale;
                    catList[i].parchFlag = false;
                    catList[i].ChangeAtlas(catNo, identityNo);
                    catList[i].ChangeMotion(CatManager.MotionType.None);

                    Tbl_User_Item userItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, catNo, identityNo);
                    Mst_Cat catData = SaveData.instance.SearchCat(userItem.item_id);
                    catList[i].ChangeInfo(userItem.state01, userItem.state02, catData.need_stroke, catData.need_eat);
                    catList[i].ChangeEffect(userItem.state09);

                    catIcon.checkSprite.gameObject.SetActive(true);
                    catNum++;

                    SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Cat, catNo, identityNo, (ORMAccess.UseFlagType)cageNo);
                    SaveData.instance.CageInFeelingTimeCat(catNo, identityNo);
                    catList[i].UpdateFeeling();
                    SetFinger((int)FingerIndex.CloseCatSelect);
                    break;
                }
            }
        }
        else
        {
            OpenCatMaxUp();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Below the pool maximum, the capacity upgrade for the current size is opened; for example,
    /// capacity 3 gives item type 43 + 3 - 1 = 45. At the maximum a plain message is shown instead.
    /// </summary>
    void OpenCatMaxUp()
    {
        if (CreateCatMax > SaveData.instance.data.catCapacityCurrent)
        {
            catSelectWindow.button.itemType = (BuyDiamondButton.ItemType)(43 + SaveData.instance.data.catCapacityCurrent - 1);
            catSelectWindow.button.OpenBuyWindow();
        }
        else
        {
            OpenCatOverWindow(LocalizationCustom.Get("303", LocalizationCustom.LocalizeType.Normal));
        }
    }

    /// <summary>
    /// Shows one message if SendGetCatData reports success, and hides the back button in that case.
    /// It shows the other message otherwise.
    /// </summary>
    public void CatOpenCommunication(int catNo, int identityNo, int scale)
    {
        if (SaveData.instance.SendGetCatData(catNo, identityNo, scale, ORMAccess.CategoryType.Cat, catSelectWindow.SetUseFlag))
        {
            OpenCatOverWindow(LocalizationCustom.Get("305", LocalizationCustom.LocalizeType.Normal));
            catSelectWindow.catOverBackButton.SetActive(false);
        }
        else
        {
            OpenCatOverWindow(LocalizationCustom.Get("304", LocalizationCustom.LocalizeType.Normal));
        }
    }

    /// <summary>
    /// Shows the description. When buying is allowed, it raises the text and shows the buy button.
    /// </summary>
    public void DispCatOpenDescription(string openDescription, bool catBuyButtonActive)
    {
        OpenCatOverWindow(openDescription);

        if (catBuyButtonActive)
        {
            SetCatOverWindow(true);
            catSelectWindow.catBuyButtonObject.SetActive(true);
        }
    }

    /// <summary>
    /// Offers the select button only while the cat select window itself is not showing.
    /// </summary>
    public void BabyCatMaxOpenDescription(string openDescription)
    {
        OpenCatOverWindow(openDescription);

        if (!catSelectWindow.catSelectWindow.GetWindowActiveInHierarchy())
        {
            SetCatOverWindow(true);
            catSelectWindow.selectButtonObject.SetActive(true);
            catSelectWindow.selectButtonLabel.text = LocalizationCustom.Get("306", LocalizationCustom.LocalizeType.Button);
        }
    }

    void InitAchieve()
    {
        
    }

    public void ShowAchievementsUI()
    {
        
    }

    void DebugCatButton()
    {
        
    }

    /// <summary>
    /// With no chance points left, the max window opens on the first call of the run. Later calls
    /// show the regular tired window, unless the max window is already open.
    /// </summary>
    public void OpenUserTiredWindow()
    {
        if (SaveData.instance.data.chancePoint <= 0 && TiredFirst)
        {
            OpenUserTiredMaxWindow();
        }
        else
        {
            if (userTiredMaxWindow.openFlag)
            {
                return;
            }
            userTiredWindow.text = LocalizationCustom.Get("307", LocalizationCustom.LocalizeType.Normal);
            userTiredWindow.openFlag = true;
        }

    }

    /// <summary>
    /// Once per run, and not while the regular tired window is open. TiredFirst is cleared before
    /// the window opens.
    /// </summary>
    public void OpenUserTiredMaxWindow()
    {
        if (!TiredFirst || userTiredWindow.openFlag)
        {
            return;
        }

        TiredFirst = false;
        userTiredMaxWindow.text = LocalizationCustom.Get("308", LocalizationCustom.LocalizeType.Normal);
        buyLifeLabel.text = LocalizationCustom.Get("309", LocalizationCustom.LocalizeType.Normal);
        userTiredMaxWindow.openFlag = true;
    }

    /// <summary>
    /// Restarts the display timer. A call while the counter is still visible keeps it fully
    /// visible, because the fade-in phase is skipped.
    /// </summary>
    public void PlayStrokeNum()
    {
        strokeNumDispTimer = StrokeNumDispTime;
    }

    /// <summary>
    /// Hidden while the roulette button is shown. Otherwise it fades in over the first 0.5 s: while
    /// the remaining time is at least 2 s, alpha = elapsed / 0.5. After that, alpha = remaining /
    /// 0.5, which is at least 1 until the last 0.5 s. For example, 1.2 s remaining gives 2.4, and
    /// 0.25 s gives 0.5. Setting the start timer to remaining time keeps the fade-in skipped on a
    /// restart.
    /// </summary>
    void UpdateStrokeNumLabel()
    {
        if (strokeNumLabel == null || strokeNumSprite == null)
        {
            return;
        }

        if (rouletteButton != null && rouletteButton.activeInHierarchy)
        {
            strokeNumSprite.alpha = 0f;
            strokeNumStartClearDsipTimer = 0f;
            return;
        }

        if (strokeNumDispTimer > 0)
        {
            strokeNumDispTimer -= Time.deltaTime;
            if (strokeNumDispTimer <= 0.0f)
            {
                strokeNumDispTimer = 0.0f;
            }
            
            float alphaVal = 0.0f;
            if (strokeNumStartClearDsipTimer < StrokeNumStartClearlyDispTime && strokeNumDispTimer >= StrokeNumClearlyDispTime)
            {
                strokeNumStartClearDsipTimer += Time.deltaTime;
                alphaVal = strokeNumStartClearDsipTimer / StrokeNumStartClearlyDispTime;
            }
            else
            {
                float alphaTime = StrokeNumStartClearlyDispTime;
                if (alphaTime <= 0)
                {
                    alphaTime = 0.001f;     //ゼロ除算対策用
                }

                alphaVal = strokeNumDispTimer / alphaTime;
                strokeNumStartClearDsipTimer = alphaVal * StrokeNumStartClearlyDispTime;
            }

            strokeNumSprite.alpha = alphaVal;
            strokeNumLabel.text = CatManager.StrokeNum + string.Empty;
        }
        else
        {
            strokeNumSprite.alpha = 0.0f;
            strokeNumStartClearDsipTimer = 0f;
        }
    }

    /// <summary>
    /// A new dust count is rolled only when the saved timer has run out. The saved count is placed
    /// again on every load. Pieces go at random into one of two clusters around random centres,
    /// each within ±32 of the previous piece of its cluster. They are clamped inside the area by
    /// half the collider size, and the timer is set to 9000. The template is hidden afterwards,
    /// also in visit mode.
    /// </summary>
    void InitDust()
    {
        if (!VisitManager.VisitMode)
        {
            if (SaveData.instance.data.dustTimer <= 0.0f)
            {
                SaveData.instance.data.dustNum = UnityEngine.Random.Range(DustNumMin, DustNumMax);
            }

            // ゴミ
            if (SaveData.instance.data.dustNum > 0)
            {
                dustPosX1 = UnityEngine.Random.Range(-1 * DustMaxX, DustMaxX);
                dustPosY1 = UnityEngine.Random.Range(-1 * DustMaxY, DustMaxY);
                dustPosX2 = UnityEngine.Random.Range(-1 * DustMaxX, DustMaxX);
                dustPosY2 = UnityEngine.Random.Range(-1 * DustMaxY, DustMaxY);
                DustManager dust1 = null;
                DustManager dust2 = null;

                for (int i = 0; i < SaveData.instance.data.dustNum; i++)
                {
                    if (dustManagerBase == null)
                    {
                        return;
                    }

                    DustManager dust = UnityEngine.Object.Instantiate(dustManagerBase);
                    dust.transform.parent = dustManagerBase.transform.parent;
                    dust.transform.localScale = Vector3.one;
                    Vector3 pos;
                    // Values 501 to 999 pick cluster 1, so slightly under half of the pieces go
                    // there.
                    if (UnityEngine.Random.Range(0, 1000) > 500)
                    {
                        if (dust1)
                        {
                            pos = dust1.transform.localPosition;
                            pos.x += UnityEngine.Random.Range(-1 * DustLen, DustLen);
                            pos.y += UnityEngine.Random.Range(-1 * DustLen, DustLen);
                            pos.z = dustManagerBase.transform.localPosition.z;
                        }
                        else
                        {
                            pos = new Vector3(dustPosX1, dustPosY1, dustManagerBase.transform.localPosition.z);
                        }
                        dust1 = dust;
                    }
                    else
                    {
                        if (dust2)
                        {
                            pos = dust2.transform.localPosition;
                            pos.x += UnityEngine.Random.Range(-1 * DustLen, DustLen);
                            pos.y += UnityEngine.Random.Range(-1 * DustLen, DustLen);
                            pos.z = dustManagerBase.transform.localPosition.z;
                        }
                        else
                        {
                            pos = new Vector3(dustPosX2, dustPosY2, dustManagerBase.transform.localPosition.z);
                        }
                        dust2 = dust;
                    }

                    float halfX = dust.boxCollider.size.x / 2;
                    float halfY = dust.boxCollider.size.y / 2;
                    if (pos.x <= -DustMaxX + halfX)
                    {
                        pos.x = -DustMaxX + halfX;
                    }
                    if (pos.x >= DustMaxX - halfX)
                    {
                        pos.x = DustMaxX - halfX;
                    }
                    if (pos.y <= -DustMaxY + halfY)
                    {
                        pos.y = -DustMaxY + halfY;
                    }
                    if (pos.y >= DustMaxY - halfY)
                    {
                        pos.y = DustMaxY - halfY;
                    }
                    dust.transform.localPosition = pos;
                    dustList.Add(dust);
                }
                SaveData.instance.data.dustTimer = 9000;
            }
        }
        dustManagerBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first entry that still exists. Destroyed Unity objects compare equal to null, so
    /// cleaned-up dust is skipped.
    /// </summary>
    private DustManager CheckActiveDust()
    {
        for (int i = 0, max = dustList.Count; i < max; i++)
        {
            if (dustList[i] == null)
            {
                continue;
            }
            return dustList[i];
        }
        return null;
    }

    /// <summary>
    /// True if any active pooled cat, or the hamster, is sleeping in the bed.
    /// </summary>
    public bool CheckBedSleepCat()
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }

            if (catList[i].gameObject.activeInHierarchy && catList[i].bedSleepFlag)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckHurdleCat()
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }

            if (catList[i].gameObject.activeInHierarchy && catList[i].hurdleFlag)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckSwingCat()
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }

            if (catList[i].gameObject.activeInHierarchy && catList[i].swingFlag)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the welcome wallpaper fully opaque, with its sprite name taken from localization, for
    /// a first-time user only.
    /// </summary>
    void InitFirstWallPaper()
    {
        if (firstWallPaper == null || firstWallPaperPanel == null)
        {
            return;
        }
        if (MainManager.FirstUserFlag)
        {
            if (firstSprite != null)
            {
                firstSprite.spriteName = LocalizationCustom.Get("Sprite63", LocalizationCustom.LocalizeType.Normal);
            }
            firstWallPaper.SetActive(true);
            firstWallPaperPanel.alpha = 1f;
        }
    }

    /// <summary>
    /// Runs once FirstWallPaperAmime has started the fade, and deactivates the wallpaper when alpha
    /// reaches 0.
    /// </summary>
    void UpdateFirstWallPaper()
    {
        if (!firstWallPaperAnime || firstWallPaper == null || firstWallPaperPanel == null)
        {
            return;
        }

        firstWallPaperAlpha -= Time.deltaTime * FirstWallPaperAlphaSpeed;
        firstWallPaperPanel.alpha = firstWallPaperAlpha;
        if (firstWallPaperPanel.alpha <= 0f)
        {
            // 消す処理
            firstWallPaper.SetActive(false);
        }

    }

    /// <summary>
    /// Starts the fade once, clears the first-user flag so the wallpaper is not shown again, logs
    /// the event and opens help.
    /// </summary>
    void FirstWallPaperAmime()
    {
        if (!firstWallPaperAnime)
        {
            firstWallPaperAnime = true;
            firstWallPaperAlpha = 1f;
            MainManager.FirstUserFlag = false;
            Tapjoy.TrackEvent("Welcome", 0L);
            catHelpManager.OpenHelp();
        }
    }

    /// <summary>
    /// New list holding the pool plus the hamster, so checks and item callbacks treat the hamster
    /// like a cat.
    /// </summary>
    public List<CatManager> GetCatManagerList()
    {
        List<CatManager> catManagerList = new List<CatManager>();
        if (catList != null)
        {
            catManagerList.AddRange(catList);
        }
        if (hamsterAnimation != null)
        {
            catManagerList.Add(hamsterAnimation);
        }
        return catManagerList;
    }

    /// <summary>
    /// Shows one object set or the other, depending on the static DressUpScene.
    /// </summary>
    private void InitDressUpScene()
    {
        for (int i = 0, max = dressUpSceneObjectList.Count; i < max; i++)
        {
            if (dressUpSceneObjectList[i] == null)
            {
                continue;
            }
            dressUpSceneObjectList[i].SetActive(DressUpScene);
        }
        for (int i = 0, max = nomalCageObjectList.Count; i < max; i++)
        {
            if (nomalCageObjectList[i] == null)
            {
                continue;
            }
            nomalCageObjectList[i].SetActive(!DressUpScene);
        }
    }

    /// <summary>
    /// Flips the variant and reloads the scene, so Start builds the other variant.
    /// </summary>
    private void SetDressUpScene()
    {
        DressUpScene = !DressUpScene;
        SceneManager2.instance.Load("Cage");
    }

    /// <summary>
    /// Once the banner reports success, everything near the bottom moves up by the cap. Furniture,
    /// perch, decorations and cats get it added to their wall gaps or positions, and the warehouse
    /// position is set. The flag is set before the BannerDisp check, so that case also stops
    /// further tries.
    /// </summary>
    private void InitBannerAdBalance()
    {
        if (bannerAdBalance == null || !bannerAdBalance.success || initBannerAdBalance)
        {
            return;
        }
        initBannerAdBalance = true;
        if (DiamondShop.BannerDisp)
        {
            return;
        }

        InitFurnitureBannerAdBalance(bowl);
        InitFurnitureBannerAdBalance(bed);
        InitFurnitureBannerAdBalance(pool);
        InitFurnitureBannerAdBalance(parch);
        InitFurnitureBannerAdBalance(hurdle);
        InitFurnitureBannerAdBalance(toy);
        InitFurnitureBannerAdBalance(slide);
        InitFurnitureBannerAdBalance(wheel);
        InitFurnitureBannerAdBalance(swing);
        InitPerchBannerAdBalance(perch);
        for (int i = 0, max = decorationManager.decorationList.Count; i < max; i++)
        {
            if (decorationManager.decorationList[i] == null)
            {
                continue;
            }
            InitFurnitureBannerAdBalance(decorationManager.decorationList[i]);
        }
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            if (catList[i] == null)
            {
                continue;
            }
            InitCatBannerAdBalance(catList[i]);
        }
        StationaryMove.WereHousePosition = -330f;
    }

    private void InitFurnitureBannerAdBalance(FurnitureManager furnitureManager)
    {
        if (furnitureManager == null || furnitureManager.stationaryMove == null)
        {
            return;
        }
        // Changes the wall limit and then re-applies it, so an item already placed is moved inside
        // the new bounds.
        furnitureManager.stationaryMove.WallYUnderGap += WallYUnderCap;
        furnitureManager.stationaryMove.InitWallReset();
    }

    private void InitCatBannerAdBalance(CatManager catManager)
    {
        if (catManager == null)
        {
            return;
        }
        catManager.WallYUnderGap += WallYUnderCap;
        catManager.InitWall();
    }

    private void InitPerchBannerAdBalance(PerchManager perch)
    {
        if (perch == null)
        {
            return;
        }
        // The perch has no wall limit, so it is moved directly.
        Vector3 perchPos = perch.transform.localPosition;
        perchPos.y += WallYUnderCap;
        perch.transform.localPosition = perchPos;
    }

    /// <summary>
    /// Recomputes panel depths every frame. Active cats and furniture are sorted by y, highest
    /// first, so lower objects get larger depths and draw in front. For example, a cat at y = -100
    /// is drawn over a toy at y = 50. Cats that are sliding, drinking or swinging are then
    /// re-layered against their furniture. Cat overlay sprites go above all panels, and furniture z
    /// is updated.
    /// </summary>
    private void UpdateCatDepth()
    {
        List<CatManager> depthUpdateTargetList = new List<CatManager>();
        List<CatObject> depthCalcList = new List<CatObject>();
        for (int i = 0, max = catList.Count; i < max; i++)
        {
            if (catList[i] == null || !catList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            depthUpdateTargetList.Add(catList[i]);
            depthCalcList.Add(new CatObject(catList[i].transform.localPosition, catList[i].panel));
        }
        depthCalcList.Add(new CatObject(toy.transform.localPosition, toy.panel));
        depthCalcList.Add(new CatObject(hurdle.transform.localPosition, hurdle.panel));
        depthCalcList.Add(new CatObject(wheel.transform.localPosition, wheel.panel));
        for (int i = 0, max = decorationManager.decorationList.Count; i < max; i++)
        {
            if (decorationManager.decorationList[i] == null || !decorationManager.decorationList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            depthCalcList.Add(new CatObject(decorationManager.decorationList[i].panel.transform.localPosition, decorationManager.decorationList[i].panel));
        }
        depthCalcList.Add(new CatObject(pool.transform.localPosition, pool.panel));
        depthCalcList.Add(new CatObject(bed.transform.localPosition, bed.panel));
        depthCalcList.Add(new CatObject(slide.transform.localPosition, slide.panel));
        if (swing != null)
        {
            depthCalcList.Add(new CatObject(swing.transform.localPosition, swing.panel));
        }
        if (hamsterAnimation != null && hamsterAnimation.gameObject.activeInHierarchy)
        {
            depthCalcList.Add(new CatObject(hamsterAnimation.transform.localPosition, hamsterAnimation.panel));
            depthUpdateTargetList.Add(hamsterAnimation);
        }

        // y values are truncated to int before comparing, so objects within the same whole unit,
        // such as y 10.2 and 10.8, may come out in either order.
        depthCalcList.Sort((CatObject a, CatObject b) => (int)b.pos.y - (int)a.pos.y);
        for (int i = 0, max = depthCalcList.Count; i < max; i++)
        {
            if (depthCalcList[i] == null || depthCalcList[i].panel == null)
            {
                continue;
            }
            depthCalcList[i].panel.depth = i;
        }

        for (int i = 0, max = depthUpdateTargetList.Count; i < max; i++)
        {
            if (depthUpdateTargetList[i] == null)
            {
                continue;
            }
            if (depthUpdateTargetList[i].slideFlag)
            {
                // A sliding cat is drawn just over the slide, and a drinking cat just under the
                // pool, whatever their y positions.
                depthUpdateTargetList[i].panel.depth = slide.panel.depth + 1;
            }
        }
        for (int i = 0, max = depthUpdateTargetList.Count; i < max; i++)
        {
            if (depthUpdateTargetList[i] == null)
            {
                continue;
            }
            if (depthUpdateTargetList[i].drinkWaterFlag)
            {
                depthUpdateTargetList[i].panel.depth = pool.panel.depth - 1;
            }
        }

        // Twice the panel count stays above every panel depth from the sort. Bubbles use maxZ,
        // feelings +1, hearts and exclamations +2, and a held cat's sprite +3.
        int maxZ = depthCalcList.Count * 2;
        for (int i = 0, max = depthUpdateTargetList.Count; i < max; i++)
        {
            if (depthUpdateTargetList[i] == null)
            {
                continue;
            }
            if (depthUpdateTargetList[i].catchFlag)
            {
                depthUpdateTargetList[i].catSprite.depth = maxZ + 3;
            }
            depthUpdateTargetList[i].heartSprite.depth = maxZ + 2;
            depthUpdateTargetList[i].exclamationSprite.depth = maxZ + 2;
            if (depthUpdateTargetList[i].fukidasiSprite != null)
            {
                depthUpdateTargetList[i].fukidasiSprite.depth = maxZ;
            }
            if (depthUpdateTargetList[i].feelingSprite != null)
            {
                depthUpdateTargetList[i].feelingSprite.depth = maxZ + 1;
            }
        }

        // The swing is given its z before swinging cats are set one depth above its panel.
        ChangeItemDepth(swing);
        for (int i = 0, max = depthUpdateTargetList.Count; i < max; i++)
        {
            if (depthUpdateTargetList[i] == null)
            {
                continue;
            }
            if (depthUpdateTargetList[i].swingFlag)
            {
                depthUpdateTargetList[i].panel.depth = swing.panel.depth + 1;
            }
        }

        depthCalcList.Clear();
        depthCalcList = null;
        depthUpdateTargetList.Clear();
        depthUpdateTargetList = null;

        ChangeItemDepth(toy);
        ChangeItemDepth(hurdle);
        ChangeItemDepth(wheel);

        for (int i = 0, max = decorationManager.decorationList.Count; i < max; i++)
        {
            if (decorationManager.decorationList[i] == null || !decorationManager.decorationList[i].gameObject.activeInHierarchy)
            {
                continue;
            }
            ChangeItemDepth(decorationManager.decorationList[i]);
        }

        ChangeItemDepth(pool);
        ChangeItemDepth(bed);
        ChangeItemDepth(slide);
    }

    /// <summary>
    /// Sets z from y: z = catBase z + (y - 400) / 800 * 100. For example, y = 400 adds 0, y = 0
    /// adds -50 and y = -400 adds -100.
    /// </summary>
    private void ChangeItemDepth(FurnitureManager item)
    {
        if (item == null)
        {
            return;
        }
        pos = item.gameObject.transform.localPosition;
        pos.z = catBase.transform.localPosition.z;
        pos.z += ((pos.y - 400f) / 800f) * 100f;
        item.gameObject.transform.localPosition = pos;
    }

    /// <summary>
    /// Attaches this manager's handlers to the movable items, so dragging an item moves the cats
    /// using it.
    /// </summary>
    void InitItem()
    {
        if (bed != null && bed.stationaryMove != null)
        {
            bed.stationaryMove.catchAction = CatchBed;
        }
        
        if (toy != null && toy.stationaryMove != null)
        {
            toy.stationaryMove.throwAction = ThrowToy;
            toy.stationaryMove.stopAction = StopToy;
        }
        
        if (wheel != null && wheel.stationaryMove != null)
        {
            wheel.stationaryMove.catchAction = CatchWheel;
        }
        
        if (swing != null && swing.stationaryMove != null)
        {
            swing.stationaryMove.catchAction = CatchSwing;
        }
    }

    /// <summary>
    /// Moves each sleeping cat along with the dragged bed.
    /// </summary>
    void CatchBed(Vector3 movePos)
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].bedSleepFlag)
            {
                catList[i].SetItemPos(movePos);
            }
        }
    }

    void CatchWheel(Vector3 movePos)
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].wheelFlag)
            {
                catList[i].SetItemPos(movePos);
            }
        }
    }

    void CatchSwing(Vector3 movePos)
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].swingFlag)
            {
                catList[i].SetItemPos(movePos);
            }
        }
    }

    /// <summary>
    /// Prefers a cat already watching the toy. Otherwise it takes the nearest active cat that
    /// accepts a double-touch, measured in x and y only. If no cat is found, nothing happens.
    /// </summary>
    public void CatchToy(Vector3 toyPos)
    {
        CatManager cat = catBase.CheckSeeToyCat();
        if (cat == null)
        {
            List<CatManager> catList = GetCatManagerList();
            float longDistance = 99999f;
            float distance = 99999f;
            for (int i = 0; i < catList.Count; i++)
            {
                if (catList[i].gameObject.activeInHierarchy && catList[i].CheckDoubleTouchCome())
                {
                    distance = Vector2.Distance(catList[i].gameObject.transform.localPosition, toyPos);
                    if (longDistance > distance)
                    {
                        longDistance = distance;
                        cat = catList[i];
                    }
                }
            }
        }

        if (cat != null)
        {
            cat.SetToy(toyPos);
        }
    }

    /// <summary>
    /// Sends every watching cat after the thrown toy and spins the toy at -0.5 times its z value.
    /// </summary>
    public void ThrowToy(Vector3 toyPos)
    {
        List<CatManager> catList = GetCatManagerList();
        for (int i = 0; i < catList.Count; i++)
        {
            if (catList[i].gameObject.activeInHierarchy && catList[i].toySeeFlag)
            {
                catList[i].SetTouchVelocityToy(toyPos);
            }
        }
        toy.SetRotate(true, toyPos.z * -0.5f);
    }

    void StopToy(Vector3 toyPos)
    {
        toy.SetRotate(false, 0.0f);
    }

    // ガチャの排出アイテムと、ショップで変えるアイテムの種類が違うため家具を直接操作（名前でCompの持ち方を変えれると楽でした)
    public void ChangeFurnitureSprite(BuyDiamondWindow.Category category, int itemId, int oldItemId)
    {
        switch (category)
        {
            case BuyDiamondWindow.Category.Cat:
                break;
            case BuyDiamondWindow.Category.Bed:
                bed.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Bowl:
                bowl.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Pool:
                pool.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Ground:
                ground[0].ChangeSprite(itemId);
                ground[1].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Food:
                bowl.ChangeFoodSprite(itemId);
                break;
            case BuyDiamondWindow.Category.BackGround:
                backGround[0].ChangeSprite(itemId);
                backGround[1].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Fence:
                fence[0].ChangeSprite(itemId);
                fence[1].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Hurdle:
                hurdle.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Toy:
                toy.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Decoration:
                decorationManager.decorationList[oldItemId - 1].ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Wheel:
                wheel.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Slide:
                slide.ChangeSprite(itemId);
                break;
            case BuyDiamondWindow.Category.Swing:
                swing.ChangeSprite(itemId);
                break;
        }
    }

    public HamsterAnimation hamsterAnimation;

    /// <summary>
    /// Hides the hurdle sprite while a cat is on it.
    /// </summary>
    public void ChangeHurdleSprite()
    {
        if (hurdle == null)
        {
            return;
        }
        bool catFlag = CheckHurdleCat();
        if (hurdle.itemSprite != null)
        {
            hurdle.itemSprite.alpha = catFlag ? 0.0f : 1.0f;
        }
    }

    /// <summary>
    /// Hides the swing's sprites and roof while a cat uses it.
    /// </summary>
    public void ChangeSwingSprite()
    {
        if (swing == null)
        {
            return;
        }
        bool catFlag = CheckSwingCat();
        if (swing.useHideSprite != null)
        {
            swing.useHideSprite.alpha = catFlag ? 0.0f : 1.0f;
        }
        if (swing.itemSprite != null)
        {
            swing.itemSprite.alpha = catFlag ? 0.0f : 1.0f;
        }

        if (swing.roof != null)
        {
            swing.roof.alpha = catFlag ? 0.0f : 1.0f;
        }
    }

    #region ネコのコスチューム機能

    [SerializeField]
    GameObject dressUpLock;
    [SerializeField]
    GameObject dressGachaLock;
    [SerializeField]
    DressUpWindow dressWindow;

    /// <summary>
    /// New users only. The dress-up window always opens, and its text shows the unlock level only
    /// once the cat tutorial is finished and its finger is gone.
    /// </summary>
    public void CheckTrainingLevel()
    {
        if (SaveData.instance.data.newUser == 1)
        {
            if (dressUpWindow != null)
            {
                dressUpWindow.openFlag = true;
            }

            if (dressUpLabel != null)
            {
                if (!CatTutorialFlag || finger.gameObject.activeInHierarchy)
                {
                    dressUpLabel.text = LocalizationCustom.Get("639", LocalizationCustom.LocalizeType.Normal);
                }
                else
                {
                    dressUpLabel.text = LocalizationCustom.Get("640", LocalizationCustom.LocalizeType.Normal) + LocalizationCustom.Get("344", LocalizationCustom.LocalizeType.Normal) + DiamondShop.DressUpUnlockLevel + LocalizationCustom.Get("641", LocalizationCustom.LocalizeType.Normal);
                }
            }
        }
    }

    /// <summary>
    /// Dress-up and dress gacha stay locked below the unlock level, while the cat tutorial is
    /// unfinished, or while the tutorial finger is still shown.
    /// </summary>
    public void SetDressLock()
    {
        int trainingNow = TrainingLevelManager.ChangeLevelNum();

        bool isLock = trainingNow < DiamondShop.DressUpUnlockLevel || (!CatTutorialFlag || finger.gameObject.activeInHierarchy);

        if (dressUpLock != null)
        {
            dressUpLock.SetActive(isLock);
        }
        if (dressGachaLock != null)
        {
            dressGachaLock.SetActive(isLock);
        }
    }

    private const string DressUpTutorialFlagKey = "DressTutorialFlagKey";

    /// <summary>
    /// Persisted current dress tutorial step. -1 marks it finished, and a missing key reads as 0.
    /// </summary>
    public static int DressUpTutorialFlag
    {
        get { return (PlayerPrefs.GetInt(DressUpTutorialFlagKey)); }
        set { PlayerPrefs.SetInt(DressUpTutorialFlagKey, value); }
    }

    [SerializeField]
    private UIPanel dressUpTutorialPanel;

    [SerializeField]
    private MessageWindow dressUpWindow;
    [SerializeField]
    private UILabel dressUpLabel;
    [SerializeField]
    private GameObject dressFinger;
    [SerializeField]
    private GameObject dressItemParentObj;
    [SerializeField]
    private GameObject dressTutorialMessage;
    [SerializeField]
    private UILabel dressTutorialLabel;

    /// <summary>
    /// The tab and item picked by step 5 for step 6 to point at. EndDressTutorial checks them to
    /// recognise the correct choice.
    /// </summary>
    private int dressUpTabNo;
    private int dressUpItemNo;
    private float dressUpTabOffsetX;
    /// <summary>
    /// The finger's parent before step 6 attached it to the item list, restored when the finger
    /// leaves the list.
    /// </summary>
    private Transform orgFingerParent;
    /// <summary>
    /// Must be true for SetDressFinger, EndDressTutorial and SetDressFingerTransform to act.
    /// SetDressFingerTransform(3) clears it.
    /// </summary>
    public static bool DressTutorialFinishFlag;

    /// <summary>
    /// Eight messages indexed by dress step. Step 2 has none, and step 7 is also used after the
    /// tutorial ends.
    /// </summary>
    private List<string> dressTutorialMessageList
    {
        get
        {
            List<string> message = new List<string>()
            {
                LocalizationCustom.Get("659", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("660", LocalizationCustom.LocalizeType.Normal),
                string.Empty,
                LocalizationCustom.Get("661", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("662", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("663", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("664", LocalizationCustom.LocalizeType.Normal),
                LocalizationCustom.Get("665", LocalizationCustom.LocalizeType.Normal),
            };
            return message;
        }
    }

    /// <summary>
    /// Dress finger positions and rotations for steps 0 to 7, matching the message list.
    /// </summary>
    private List<Vector3> fingerPosDress = new List<Vector3>()
    {
        new Vector3 (-120f, -210f, 0f),
        new Vector3 (100f, -140f, 0f),
        new Vector3 (205f, 175f, 0f),
        new Vector3 (42f, -208f, 0f),
        new Vector3 (61f, 318f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (207f, 160f, 0f),
    };

    private List<Vector3> fingerRotDress = new List<Vector3>()
    {
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 0f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 180f),
        new Vector3 (0f, 0f, 0f),
    };

    [SerializeField]
    private List<GameObject> parentListDress = new List<GameObject>();

    [SerializeField]
    private List<UIPanel> dressUpTutorialBackPanelList = new List<UIPanel>();

    public void InitDressUpTutorial()
    {
    }

    /// <summary>
    /// 着せ替え画面での指設定
    /// </summary>
    /// <param name="index"></param>
    public void SetDressFinger(string index)
    {
        SetDressFinger(int.Parse(index));
    }
    /// <summary>
    /// Moves the dress finger to a step, redirecting from saved progress. Step 0 goes to 7 after a
    /// dress has been used, or to 4 while a free gacha remains. Step 1 goes to 2 with a free gacha.
    /// Step 3 goes back to 0 or on to 4. Steps 5 and 6 find an owned dress item and redirect to 7
    /// if none exists. The final step is saved, its message shown and the panel depth raised as in
    /// SetFinger.
    /// </summary>
    public void SetDressFinger(int index)
    {
        // ネコのチュートリアル終了後は今は度外視
        if (index < 0 || !DressTutorialFinishFlag || DressUpTutorialFlag < 0 || !CatTutorialFlag)
        {
            return;
        }
        
        // (ガチャ)
        if (dressFinger != null)
        {
            if (fingerPosDress.Count > index)
            {
                dressFinger.transform.localPosition = fingerPosDress[index];
            }

            if (fingerRotDress.Count > index)
            {
                dressFinger.transform.localEulerAngles = fingerRotDress[index];
            }

            // バナーがある場合
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                // Steps 0 and 3 are on the bottom row, so they move with the banner offset.
                if (index == 0 || index == 3)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }

            bool activeFlag = true;
            if (index == 0)
            {
                if (SaveData.instance.data.gachaFree == 1)
                {
                    if (SaveData.instance.GetDressUseNum() > 0)
                    {
                        SetDressFinger(7);
                        return;
                    }
                    
                    if (orgFingerParent != null && dressFinger != null)
                    {
                        dressFinger.transform.parent = orgFingerParent;
                    }
                    SetDressFinger(4);
                    return;
                }
            }
			else if (index == 1)
			{
                if (SaveData.instance != null && SaveData.instance.data != null && SaveData.instance.data.gachaFree == 1)
                {
                    SetDressFinger(2);
                    return;
                }
            }
            else if (index == 3)
            {
                if (DressUpTutorialFlag == 1 && SaveData.instance.data.gachaFree == 0)
                {
                    //一度リアルマネーよりガチャを行ったらガチャには帰ってほしくなくなった（指は隠す）
                    SetDressFinger(0);
                    return;
                }
                //無料ガチャと着せ替えのどちらか消費したら直接リターン
                if (DressUpScene)
                {
                    SetDressFinger(4);
                    return;
                }
            }
            else if (index == 5)
            {
                // Searches head, clothes, then face lists for the first non-zero entry. The found
                // tab and item are stored, and the finger goes over that tab using the tab's x
                // offset. A missing list aborts the whole call.
                bool findFlag = false;
                for (int i = 0; i < 3; i++)
                {
                    List<int> dressUpList = new List<int>();
                    switch (i)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.headDressList;
                            dressUpTabOffsetX = 110f;
                            break;
                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.clothesDressList;
                            dressUpTabOffsetX = -130f;
                            break;
                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.faceDressList;
                            dressUpTabOffsetX = 0f;
                            break;
                    }
                    

                    for (int j = 0, max = dressUpList.Count; j < max; j++)
                    {
                        if (Mathf.Abs(dressUpList[j]) > 0)
                        {
                            dressUpTabNo = i;
                            dressUpItemNo = j;
                            findFlag = true;
                            break;
                        }
                    }
                    if (findFlag)
                    {
                        break;
                    }
                }

                if (!findFlag)
                {
                    SetDressFinger(7);
                    return;
                }


                if (dressFinger != null)
                {
                    if (orgFingerParent != null)
                    {
                        dressFinger.transform.parent = orgFingerParent.transform;
                    }
                    dressFinger.transform.localScale = Vector3.one;
                    dressFinger.transform.localPosition = new Vector3(dressUpTabOffsetX, 20f, dressFinger.transform.localPosition.z);
                }

            }
            else if (index == 6)
            {
                // Repeats the existence check only. It relies on tabNo and itemNo from step 5. If
                // the open tab matches, the finger is attached to the item list at 0.8 scale, 70
                // up and 10 left of the item; otherwise it goes back to step 5.
                bool findFlag = false;
                for (int i = 0; i < 3; i++)
                {
                    List<int> dressUpList = new List<int>();
                    switch (i)
                    {
                        case 0:
                            if (SaveData.instance.headDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.headDressList;
                            break;
                        case 1:
                            if (SaveData.instance.clothesDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.clothesDressList;
                            break;
                        case 2:
                            if (SaveData.instance.faceDressList == null)
                            {
                                return;
                            }
                            dressUpList = SaveData.instance.faceDressList;
                            break;
                    }


                    for (int j = 0, max = dressUpList.Count; j < max; j++)
                    {
                        if (Mathf.Abs(dressUpList[j]) > 0)
                        {
                            findFlag = true;
                            break;
                        }
                    }
                }

                if (!findFlag)
                {
                    SetDressFinger(7);
                    return;
                }


                // タブに合致するアイテムがリストにあるか
                if (dressUpTabNo == (int)dressWindow.baseCategory)
                {
                    if (dressFinger != null)
                    {
                        if (orgFingerParent == null)
                        {
                            orgFingerParent = dressFinger.transform.parent;
                        }
                        dressFinger.transform.parent = dressItemParentObj.transform;
                        dressFinger.transform.localScale = Vector3.one * 0.8f;
                        dressFinger.transform.localPosition = dressWindow.dressUpItemList[dressUpItemNo].transform.localPosition + (Vector3.up * 70f) + (Vector3.left * 10f);
                    }
                }
                else
                {
                    if (orgFingerParent != null && dressFinger != null)
                    {
                        dressFinger.transform.parent = orgFingerParent;
                    }
                    SetDressFinger(5);
                    return;
                }
            }

            // 保存する
            DressUpTutorialFlag = index;

            dressFinger.gameObject.SetActive(activeFlag);

            SetDressUpMessage(DressUpTutorialFlag);
            dressUpTutorialPanel.depth = 0;
            // Same depth rule as SetFinger, but the panel goes one above the active back panel of
            // the current step.
            for (int i = 0, max = dressUpTutorialBackPanelList.Count; i < max; i++)
            {
                if (dressUpTutorialBackPanelList[i] == null || dressUpTutorialPanel == null)
                {
                    continue;
                }

                if (dressUpTutorialBackPanelList[i].gameObject.activeInHierarchy)
                {
                    if (i == DressUpTutorialFlag)
                    {
                        dressUpTutorialPanel.depth = dressUpTutorialBackPanelList[i].depth + 1;
                        break;
                    }
                }
                else
                {
                    dressUpTutorialPanel.depth = 0;
                }
            }
        }
    }

    /// <summary>
    /// アイテムを選択した際のチュートリアルを終了させる
    /// </summary>
    /// <param name="no">選択したアイテムのNo</param>
    public void EndDressTutorial(int no)
    {
        if (!DressTutorialFinishFlag || !CatTutorialFlag)
        {
            return;
        }

        if (dressWindow != null && (int)dressWindow.baseCategory == dressUpTabNo && dressWindow.dressUpItemList != null &&
            dressWindow.dressUpItemList.Count > dressUpItemNo && dressWindow.dressUpItemList[dressUpItemNo] != null && dressWindow.dressUpItemList[dressUpItemNo].itemNo == no)
        {
            SetDressUpMessage(7);
            DressUpTutorialFlag = -1;
            SetDressFingerTransform(7);
            if (dressUpTutorialPanel != null)
            {
                dressUpTutorialPanel.depth = 0;
            }
            return;
        }
    }

    /// <summary>
    /// 終了後に行うアイテムボタンの指設定
    /// </summary>
    public void SetDressFingerTransform(string index)
    {
        SetDressFingerTransform(int.Parse(index));
    }

    /// <summary>
    /// 終了後に行うアイテムボタンの指設定
    /// </summary>
    public void SetDressFingerTransform(int index)
    {
        if (DressUpTutorialFlag != -1 || !DressTutorialFinishFlag)
        {
            return;
        }

   
        if (dressFinger != null)
        {
            if (orgFingerParent != null)
            {
                dressFinger.transform.parent = orgFingerParent;
            }
            dressFinger.transform.localPosition = fingerPosDress[index];
            dressFinger.transform.localEulerAngles = fingerRotDress[index];
            dressFinger.SetActive(true);

            // バナーがある場合
            if (bannerAdBalance != null && bannerAdBalance.success)
            {
                if (index == 0 || index == 3)
                {
                    dressFinger.transform.localPosition += bannerAdBalance.differencePos;
                }
            }
        }

        if (index == 3)
        {
            DressTutorialFinishFlag = false;
        }
    }

    /// <summary>
    /// Re-applies the message text every frame while the bubble is shown, after the cat tutorial.
    /// Finished progress (-1) shows message 7.
    /// </summary>
    void UpdateDressTutorial()
    {
        if (!CatTutorialFlag || tutorialFlag || !dressTutorialMessage.activeInHierarchy)
        {
            return;
        }

        if (dressTutorialLabel != null)
        {
            if (DressUpTutorialFlag != -1)
            {
                dressTutorialLabel.text = dressTutorialMessageList[DressUpTutorialFlag];
            }
            else
            {
                dressTutorialLabel.text = dressTutorialMessageList[7];
            }
        }

    }

    public void DressFingerActiveFalse()
    {
        if (dressFinger != null)
        {
            dressFinger.SetActive(false);
        }
        if (dressTutorialMessage != null)
        {
            dressTutorialMessage.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the label and bubble only for non-empty text. The bubble goes opposite the finger,
    /// except at steps 6 and 7, where it is always at +200. At step 7, with no free gacha left, the
    /// bubble stays hidden.
    /// </summary>
    void SetDressUpMessage(int index)
    {
        if(index < 0)
        {
            return;
        }

        if (dressTutorialLabel != null)
        {
            dressTutorialLabel.text = dressTutorialMessageList[index];
            dressTutorialLabel.gameObject.SetActive(!string.IsNullOrEmpty(dressTutorialLabel.text));
        }
        if (dressTutorialMessage != null)
        {
            dressTutorialMessage.SetActive(!string.IsNullOrEmpty(dressTutorialMessageList[index]));

            // 指は下にあるのに吹き出しが上に現れてしまうことを回避
            if (dressFinger != null)
            {
                if (index == 7 || index == 6)   //7は初期位置設定で使用 6が下に行かないように
                {
                    dressTutorialMessage.transform.localPosition = new Vector3(0f, 200f, dressTutorialMessage.transform.localPosition.z);
                }
                else if (dressFinger.transform.localPosition.y >= 0f)
                {
                    dressTutorialMessage.transform.localPosition = new Vector3(0f, -200f, dressTutorialMessage.transform.localPosition.z);
                }
                else
                {
                    dressTutorialMessage.transform.localPosition = new Vector3(0f, 200f, dressTutorialMessage.transform.localPosition.z);
                }
            }

            //初期位置設定でメッセージを出さないようにする
            if(SaveData.instance == null || SaveData.instance.data == null)
            {
                return;
            }
            if (index == 7 && SaveData.instance.data.gachaFree == 0)
            {
                dressTutorialMessage.SetActive(false);
            }
        }
    }


    #endregion
}
