/*
 * Builds and refreshes a scrolling shop list from template objects. For the current category it
 * derives a run of consecutive item types, then clones or reuses one row per type, with an
 * optional possession icon for each new row. It hides leftover rows and marks each row as owned,
 * in use or locked from saved user items. On the first build it also lays out category tabs in
 * rows of four, with one background per row. The create flag ties the lifecycle together: OnEnable
 * or Start builds once, tab selection rebuilds for a new category, and Update keeps the new-badge
 * in step with the tabs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopWindow : MonoBehaviour
{

    public MessageWindow messageWindow;
    public ShopItem shopItemBase;
    public GameObject shopbackGroundBase;
    public ShopItem itemPack;
    public PossessionItem possessionItemBase;
    public TabItem tabItemBase;
    public GameObject tabItemObject;
    /// <summary>
    /// Item types shown as rows; replaced by a consecutive run when the category yields one,
    /// otherwise the serialized contents are used as they are.
    /// </summary>
    public List<BuyDiamondButton.ItemType> itemTypeList = new List<BuyDiamondButton.ItemType>();
    public List<BuyDiamondWindow.Category> tabCategoryList = new List<BuyDiamondWindow.Category>();
    public List<ShopItem> shopItemList = new List<ShopItem>();
    public List<TabItem> tabItemList = new List<TabItem>();
    public UIPanel draggablePanel;
    public UIPanel tabDraggablePanel;
    public UIScrollView tabScrollView;
    public MessageWindow buySuccessWindow;

    public BuyDiamondWindow.Category baseCategory = BuyDiamondWindow.Category.None;
    public UILabel haveItemLabel;
    public UISprite haveItemSprite;
    public bool nonTab;

	/// <summary>
	/// Set at the end of the first CreateShopitemList; it guards one-time tab creation and lets
	/// Start, OnEnable and SetTabOpen skip a second initial build.
	/// </summary>
	private bool create;
    public GameObject newLogo;

    /// <summary>
    /// Layout spacing in local units: rows step down 110, possession icons step right 90, and tabs
    /// form rows of four stepping 106 across and 120 down.
    /// </summary>
    const float itemDistanceY = 110;
    const float possessionDistanceX = 90;
    const float tabDistanceX = 106;
    const float tabDistancey = -120;

    /// <summary>
    /// Scratch position reused by every layout calculation, so its value only matters within one
    /// step.
    /// </summary>
    Vector3 pos;

    private bool initFurnitureDressUp;
    private bool initTabScrollView;

    private Vector2 tabPanelClipOffsetDefault;
    private Vector3 tabPanelPosDefault;

    /// <summary>
    /// Category remembered while the feeling check window is open, then replayed by the
    /// parameterless SetTabOpen.
    /// </summary>
    private BuyDiamondWindow.Category tabOpenCategory;

    [SerializeField]
	private FeelingCheckWindow feelingCheckWindow;

    void Awake()
    {

    }

	// Use this for initialization
	void Start ()
    {
        // OnEnable runs before Start in Unity, so this usually finds the list already built;
        // InitNew still runs for every tab afterwards.
        if( !create )
        {
            CreateShopitemList();
        }

        for( int i = 0; i < tabItemList.Count; ++ i )
        {
            tabItemList[i].InitNew();
        }
    }

    void OnEnable()
    {
        if( !create )
        {
            CreateShopitemList();
        }

        if( haveItemLabel != null )
        {
            haveItemLabel.text = LocalizationCustom.Get( "365" ,LocalizationCustom.LocalizeType.Normal );
        }

        if( haveItemSprite != null )
        {
            // Picks a language-specific sprite rather than setting localized text.
            haveItemSprite.spriteName = LocalizationCustom.Japanese( LocalizationCustom.LocalizeType.Normal ) ? "tx_item_jp" : "tx_item";
        }
    }

    /// <summary>
    /// 商品表示の位置を設定する
    /// </summary>
    void SetShopItemPosition()
    {
        // Restacks rows from the template's position; null entries are skipped without leaving a
        // gap, so the next row takes their slot.
        pos = shopItemBase.transform.localPosition;
        for( int i = 0, max = shopItemList.Count; i < max; ++ i )
        {
            if( shopItemList[i] == null )
            {
                continue;
            }

	        shopItemList[i].transform.localPosition = pos;
	        pos.y -= itemDistanceY;
        }
    }

    void Update()
    {
        // The badge stays visible while any tab has its new flag; the early return skips hiding
        // it.
        for( int i = 0; i < tabItemList.Count; ++ i )
        {
            if( tabItemList[i].newFlag )
            {
                newLogo.SetActive( true );
                return;
            }
        }

        newLogo.SetActive( false );
    }

    public void CreateShopitemList()
    {
        // Both calls run once only, and the dress-up setup must come first because it can replace
        // baseCategory and the tab list used below.
        InitFurnitureDressUp();
        InitTabScrollView();

        ShopItem copy     = null;
        PossessionItem possessionCopy = null;
        TabItem tabCopy   = null;
        // Templates are switched on while cloning and off again at the end, so only the copies
        // stay visible.
        shopItemBase.gameObject.SetActive( true );
       
        if( possessionItemBase != null )
        {
            possessionItemBase.gameObject.SetActive( true );
        }

        if( tabItemBase != null )
        {
            tabItemBase.gameObject.SetActive( true );
        }

        BuyDiamondButton.ItemType firstItemType = BuyDiamondWindow.GetItemType( baseCategory );
        // Max means the category has no item range; in that case, or when the count is zero,
        // itemTypeList keeps its previous contents.
        if( firstItemType != BuyDiamondButton.ItemType.Max )
        {
            int itemNum = BuyDiamondWindow.GetItemNum( baseCategory );

            if( itemNum > 0 )
            {
                itemTypeList.Clear();
                for ( int item_id = 0; item_id < itemNum; ++item_id )
                {
                    // Types are consecutive enum values: a first type of 20 with three items gives
                    // 20, 21 and 22.
                    itemTypeList.Add( (BuyDiamondButton.ItemType)( (int)firstItemType + item_id ) );
                }
            }
        }

        // Carried across rows through CheckHaveItem, so an unowned non-Decoration row locks the
        // rows after it.
        bool lockFlag = false;
        //通常アイテム
        for( int i = 0, max = itemTypeList.Count; i < max; ++ i )
        {
            // Rows beyond the existing list are cloned; existing rows are reused and
            // re-initialised with the new type and category.
            if( shopItemList.Count < i + 1 )
            {
                copy                        = Instantiate( shopItemBase ) as ShopItem;
                copy.transform.parent       = shopItemBase.transform.parent;
                copy.transform.localScale   = shopItemBase.transform.localScale;
                copy.transform.localEulerAngles = shopItemBase.transform.localEulerAngles;
                copy.itemType               = itemTypeList[i];

                pos                         = shopItemBase.transform.localPosition;
                // Row i sits i*110 below the template; for example, row 2 is 220 lower.
                pos.y                       -= i * itemDistanceY;

                copy.transform.localPosition = pos;
                copy.gameObject.SetActive( true );
                shopItemList.Add( copy );

                if( possessionItemBase != null )
                {
                    possessionCopy                       = Instantiate( possessionItemBase ) as PossessionItem;
                    possessionCopy.transform.parent      = possessionItemBase.transform.parent;
                    possessionCopy.transform.localScale  = possessionItemBase.transform.localScale;
                    possessionCopy.transform.localEulerAngles  = possessionItemBase.transform.localEulerAngles;
                    possessionCopy.itemType              = itemTypeList[i];

                    pos                         = possessionItemBase.transform.localPosition;
                    // Possession icons run sideways at 90 per item and are not kept in any list
                    // here.
                    pos.x                       += i * possessionDistanceX;

                    possessionCopy.transform.localPosition = pos;
                    possessionCopy.gameObject.SetActive( true );
                }

            }
            else
            {
                copy            = shopItemList[i];
                copy.itemType   = itemTypeList[i];
                shopItemList[i].category = baseCategory;
                shopItemList[i].Init();
            }

            shopItemList[i].gameObject.SetActive( true );
            // copy is the row just cloned or reused, so this always checks the current row.
            CheckHaveItem( copy, ref lockFlag );
        }

        // Hides surplus rows left from a larger category: with 8 rows and 5 types, max is 3 and
        // indices 7, 6 and 5 are hidden.
        for ( int i = 1, max = shopItemList.Count - itemTypeList.Count; i <= max; ++ i )
        {
            if( (shopItemList == null) ||
                shopItemList.Count - i < 0 ||
                shopItemList.Count <= shopItemList.Count - i ||
                shopItemList[ shopItemList.Count - i] == null )
            {
                continue;
            }

            shopItemList[shopItemList.Count - i].gameObject.SetActive( false );
        }



        if( !nonTab )
        {
            //タブボタン
            if( !create )
            {
                for( int i = 0, max = tabCategoryList.Count; i < max; ++ i )
                {
                    if( tabItemBase != null )
                    {
                        tabCopy                     = Instantiate( tabItemBase ) as TabItem;
                        tabCopy.transform.parent    = tabItemBase.transform.parent;
                        tabCopy.transform.localScale = tabItemBase.transform.localScale;
                        tabCopy.transform.localEulerAngles = tabItemBase.transform.localEulerAngles;
                        tabCopy.category = tabCategoryList[i];

                        pos                         = tabItemBase.transform.localPosition;
                        // Four tabs per row: tab 5 lands one step right and one row down (x+106,
                        // y-120).
                        pos.x                       += (i%4) * tabDistanceX;
			            pos.y                       += (i/4) * tabDistancey;
			            tabCopy.transform.localPosition = pos;
                        tabCopy.gameObject.SetActive( true );
                        tabItemList.Add( tabCopy );

                        // One background is cloned at the start of each row of four.
                        if( i % 4 == 0 )
                        {
                            GameObject backGroundObject = Instantiate( shopbackGroundBase ) as GameObject;
                            backGroundObject.transform.SetParent( shopbackGroundBase.transform.parent );
                            backGroundObject.transform.localScale = shopbackGroundBase.transform.localScale;
                            backGroundObject.transform.localEulerAngles = shopbackGroundBase.transform.localEulerAngles;
                            pos = shopbackGroundBase.transform.localPosition;
                            pos.y += i / 4 * tabDistancey;
                            backGroundObject.transform.localPosition = pos;
                        }
                    }
                }
            }
        }
        else
        {
            if( tabItemObject != null )
            {
                tabItemObject.SetActive( false );
            }

            if( draggablePanel != null )
            {
                // With no tabs, the item panel's clip region (centre x, centre y, width, height in
                // NGUI) is set to a fixed size.
                draggablePanel.baseClipRegion = new Vector4( 0, 5, 360, 420 );
            }
        }

        shopItemBase.gameObject.SetActive( false );
       
        if( possessionItemBase != null )
        {
            possessionItemBase.gameObject.SetActive( false );
        }

        if( tabItemBase != null )
        {
            tabItemBase.gameObject.SetActive( false );
        }
        create = true;
    }

    /// <summary>
    /// 持ってるかどうか
    /// </summary>
    private void CheckHaveItem( ShopItem shopItemCopy, ref bool lockFlag )
    {
	    List<Tbl_User_Item> dataList = null;
        if( baseCategory != BuyDiamondWindow.Category.None )
        {
            // Maps the category to the save data's category type by a fixed offset: a category
            // value of 41 gives 1.
            dataList = SaveData.instance.oRMAccess.GetDataItemList( (ORMAccess.CategoryType)( (int)baseCategory - 41 + 1 ) );
        }
        
	    // Resets the row state first, so a row with no save data ends unowned, unused and
	    // unlocked.
	    shopItemCopy.category = baseCategory;
        shopItemCopy.haveFlag = false;
        shopItemCopy.useFlag = false;
        shopItemCopy.lockFlag = false;

        if( dataList != null )
        {
            //猫
            if( shopItemCopy.category == BuyDiamondWindow.Category.Cat )
            {
                // Cat rows recompute the lock from scratch instead of inheriting it from earlier
                // rows; an unlock level of zero means no requirement.
                lockFlag = false;

                //レベルロック
                if( SaveData.instance.data.level < BuyDiamondButton.itemList[(int)shopItemCopy.itemType].unlockLevel &&
                    BuyDiamondButton.itemList[(int)shopItemCopy.itemType].unlockLevel > 0 )
                {
                    lockFlag = true;
                }

                //トレーニングロック
                if( TrainingLevelManager.ChangeLevelNum() < BuyDiamondButton.itemList[(int)shopItemCopy.itemType].unlockTrainingLevel &&
                    BuyDiamondButton.itemList[(int)shopItemCopy.itemType].unlockTrainingLevel > 0 )
                {
                    lockFlag = true;
                }
            }

	        // For non-Cat categories this is the value carried over from earlier rows.
	        shopItemCopy.lockFlag = lockFlag;

            for( int i = 0, max = dataList.Count; i < max; ++ i )
            {
                if( dataList[i] == null )
                {
                    continue;
                }

                // A row is owned when a saved item_id equals the addNum of its item type entry;
                // owning clears any lock.
                if( dataList[ i ].item_id == BuyDiamondButton.itemList[ (int)shopItemCopy.itemType ].addNum )
                {
                    shopItemCopy.haveFlag = true;
                    shopItemCopy.lockFlag = false;

                    // useFlag is set when use_flag is 0.
                    if( dataList[ i ].use_flag == 0 )
                    {
                        shopItemCopy.useFlag = true;
                    }

                    break;
                }
            }

            // Feeds the next row's lock; Decoration rows never lock the rows after them.
            if( !shopItemCopy.haveFlag &&
                 shopItemCopy.category != BuyDiamondWindow.Category.Decoration )
            {
                lockFlag = true;
            }
        }
    }

    /// <summary>
    /// Opens the purchase success window.
    /// </summary>
    private void OpenBuySuccessWindow()
    {
        buySuccessWindow.text = LocalizationCustom.Get("386", LocalizationCustom.LocalizeType.Normal);
        buySuccessWindow.Open();
    }

    /// <summary>
    /// 猫を選択する
    /// </summary>
    private void CheckBuyCat()
    {
        if( baseCategory == BuyDiamondWindow.Category.Cat )
        {
            CatSelectWindow.CatSelectOpenFlag = true;
            // Sets the static flag before reloading the current scene by name.
            SceneManager2.instance.Load( Application.loadedLevelName );
        }
    }

    private void InitFurnitureDressUp()
    {
        if( initFurnitureDressUp )
        {
            return;
        }

        initFurnitureDressUp = true;

        // The dress-up scene forces the Toy category and a fixed four-tab set, and turns off tab
        // scrolling.
        if( CageManager.DressUpScene )
        {
            baseCategory = BuyDiamondWindow.Category.Toy;
            tabCategoryList.Clear();
            tabCategoryList.Add( BuyDiamondWindow.Category.Toy );
            tabCategoryList.Add( BuyDiamondWindow.Category.Hurdle );
            tabCategoryList.Add( BuyDiamondWindow.Category.Slide );
            tabCategoryList.Add( BuyDiamondWindow.Category.Swing );
        
            if( tabScrollView != null )
            {
                tabScrollView.enabled = false;
            }
        }
    }

    private void InitTabScrollView()
    {
        if( initTabScrollView )
        { 
            return;
        }

        initTabScrollView = true;

        if( tabDraggablePanel != null )
        {
            // Outside the dress-up scene, the clip offset x is set to -4.5 before the defaults are
            // recorded.
            if( !CageManager.DressUpScene )
            {
                tabDraggablePanel.clipOffset = new Vector2( -9 + 4.5f, tabDraggablePanel.clipOffset.y );
            }
            tabPanelClipOffsetDefault = tabDraggablePanel.clipOffset;
            tabPanelPosDefault = tabDraggablePanel.transform.localPosition;
        }
    }

    public void SetTabOpen()
    {
        // Replays the category stored by SetTabOpen(category, false), this time opening the shop.
        SetTabOpen( tabOpenCategory, true );
    }

    public void SetTabFocus( BuyDiamondWindow.Category category )
    {
	    for( int i = 0, max = tabItemList.Count; i < max; ++ i )
        {
            if( tabItemList[i].category == category )
	        {
                // Only switches matching focus objects on; the others are left as they are.
                tabItemList[i].focus.gameObject.SetActive( true );
            }
        }
    }

	/// <summary>
	/// Only the tab matching category acts. With shopOpen, the list is rebuilt for that category
	/// and the message window opens; otherwise the category is stored and the feeling check window
	/// opens with a reference back to this window.
	/// </summary>
	public void SetTabOpen( BuyDiamondWindow.Category category, bool shopOpen )
    {
        // Ensures tabItemList exists before it is searched.
        if( !create )
        {
	        CreateShopitemList();
        }

        for( int i = 0, max = tabItemList.Count; i < max; ++ i )
        {
            if( tabItemList[i] == null )
            {
                continue;
            }

	        if( tabItemList[i].category == category )
	        {
		        if( shopOpen )
		        {
                    baseCategory = category;
				    CreateShopitemList();

                    if( messageWindow != null )
                    {
                        messageWindow.Open();
                    }
                }
                else
                {
                    tabOpenCategory = category;
                    if( feelingCheckWindow != null )
                    {
                        feelingCheckWindow.furnitureShopWindow = this;
                        feelingCheckWindow.OpenWindow();
                    }
		        }
                break;
	        }
        }
    }
    /// <summary>
    /// ショップのチュートリアル開始
    /// </summary>
    public void StartShopTutorial()
    {
        // Every tab except Bowl is greyed out and made unclickable by disabling its BoxCollider.
        for ( int i = 0; i < tabItemList.Count; i++ )
        {
            if ( tabItemList[i].category != BuyDiamondWindow.Category.Bowl )
            {
                tabItemList[i].tabSprite.color = Color.gray;
                tabItemList[i].gameObject.GetComponent<BoxCollider>().enabled = false;
            }
        }
    }
    //ショップのチュートリアル終了
    public void EndShopTutorial()
    {
        // Undoes StartShopTutorial for the same set of tabs, restoring white and re-enabling their
        // colliders.
        for ( int i = 0; i < tabItemList.Count; i++ )
        {
            if ( tabItemList[i].category != BuyDiamondWindow.Category.Bowl )
            {
                tabItemList[i].tabSprite.color = Color.white;
                tabItemList[i].gameObject.GetComponent<BoxCollider>().enabled = true;
            }
        }
    }
}
