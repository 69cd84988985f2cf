/*
 * A shop tab button for one category. Each frame it repaints its sprite and label from
 * BuyDiamondWindow, or only the item-name label when the shop has no tabs. On click, Bird, Cat,
 * Decoration and Effect open their own windows; any other category rebuilds the shop list and
 * opens the category window. The click then plays a sound, retitles the category window, hides the
 * focus icon and passes the category to the cage manager.
 */
using UnityEngine;

public class TabItem : MonoBehaviour 
{
	public ShopWindow shopWindow;
	public BuyDiamondWindow.Category category;
	
	public UISprite tabSprite;
	public UILabel tabLabel;
	public UISprite newSprite;
	
	public UISprite focus;//選択中のアイコン用

	public UILabel itemNameLabel;
	
	public bool newFlag = false;
	
	public MessageWindow categoryWindow;//ショップカテゴリーウィンドウ
	public MessageWindow birdBuyWindow;//購入ウィンドウ
	public MessageWindow shopOnlybirdBuyWindow;//飛ばしなし鳥購入ウィンドウ
	public MessageWindow decorationWindow;//デコレーションウィンドウ
	public MessageWindow effectWindow;//エフェクトウィンドウ
	public CageManager cageManager;//かご管理
	public MessageWindow preparationWindow;//準備中ウィンドウ

	public HelpManager decorationTutorialWindow;//デコレーション・かご部分チュートリアルウィンドウ
	public const string DecorationTutorialKey = "DecorationTutorialKey";//デコレーション・かご部分チュートリアル押下確認キー

	void Awake()
	{

	}

	void Start()
	{
		// Renames the GameObject to the enum name, so a Decoration tab becomes "Decoration".
		this.gameObject.name = category.ToString();
	}



	public void InitNew()
	{
		// newFlag starts false, so until InitNew runs the click handlers never clear the badge.
		newFlag = BuyDiamondWindow.GetTabIsNew(category);
		newSprite.gameObject.SetActive(newFlag);
	}
	
	void Update()
	{
		if(!shopWindow.nonTab)
		{
			BuyDiamondWindow.SetTabSprite(tabSprite, category);
			BuyDiamondWindow.SetTabLabel(tabLabel, category);
		}
		else
		{
			if(itemNameLabel != null) itemNameLabel.text = BuyDiamondWindow.GetItemName(category);
		}
	}


	/// <summary>
	/// タブクリックブロック処理.
	/// </summary>
	void OnClick()
	{
		if(category == BuyDiamondWindow.Category.Bird)//鳥購入
		{
			birdBuyWindow.Open();
		}
		else if (category == BuyDiamondWindow.Category.Cat)//飛ばしなし鳥
		{
			shopOnlybirdBuyWindow.Open();
			// Clearing hides the badge and records the category through UpdateTabKeyValue; the
			// Bird branch does neither.
			if(newFlag)
			{
				newFlag = false;
				newSprite.gameObject.SetActive( newFlag );
				BuyDiamondWindow.UpdateTabKeyValue(category);
			}
		}
		else if(category == BuyDiamondWindow.Category.Decoration)//デコレーション
		{
			decorationWindow.Open();
			if(newFlag)
			{
				newFlag = false;
				newSprite.gameObject.SetActive( newFlag );
				BuyDiamondWindow.UpdateTabKeyValue(category);
			}
			// A missing key reads as 0, so the tutorial opens on the first click only, with the
			// key set to 1 beforehand.
			if (PlayerPrefs.GetInt(DecorationTutorialKey,0) == 0) 
			{
				PlayerPrefs.SetInt(DecorationTutorialKey,1);
				decorationTutorialWindow.OpenHelp();
			}
		}
		else if(category == BuyDiamondWindow.Category.Effect)//エフェクト
		{
			effectWindow.Open();
			if(newFlag)
			{
				newFlag = false;
				newSprite.gameObject.SetActive( newFlag );
				BuyDiamondWindow.UpdateTabKeyValue(category);
			}
		}
		else
		{
			// Clicking the already selected category skips the rebuild and scroll reset and only
			// reopens the window.
			if(shopWindow.baseCategory != category)
			{
				shopWindow.baseCategory = category;
				shopWindow.CreateShopitemList();

				Vector2 vec = shopWindow.draggablePanel.clipOffset;
				vec.y = 9f;		// タブでページを開いたときのスクロールバーの位置
				shopWindow.draggablePanel.clipOffset = vec;

				Vector3 pos = shopWindow.draggablePanel.transform.localPosition;
				pos.y = 0;		// とりあえず真上になるように設定
				shopWindow.draggablePanel.transform.localPosition = pos;

				if(newFlag)
				{
					newFlag = false;
					newSprite.gameObject.SetActive( newFlag );
					BuyDiamondWindow.UpdateTabKeyValue(category);
				}
			}
			categoryWindow.Open();
		}
		MainManager.instance.PlaySound(MainManager.SoundType.ChangeShopCategory);
		//各ウィンドウにカテゴリー名表示
		categoryWindow.titleLabel.text =  BuyDiamondWindow.GetItemName(category);
		if(shopWindow.nonTab && shopWindow.messageWindow != null) shopWindow.messageWindow.openFlag = true;
		
		//選択のフォーカスを隠す
		focus.gameObject.SetActive(false);
		
		// Unity's bool check skips an unassigned or destroyed cageManager.
		if (cageManager) {
			cageManager.ClickShopBowlTab (category);
		}
	}
}
