/*
 * Controls one shop entry. Init binds the item type to the buy button and sets the icon. Update
 * redraws the grade, price, lock and use-button state every frame from lockFlag, haveFlag and
 * useFlag. Click switches an owned, unlocked item between used and not used in save data, updates
 * the cage sprite and rebuilds the shop list, so every entry reads the new flags.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {

	public CageManager cageManager;
	
	public ShopWindow shopWindow;
	
	public BuyDiamondButton buyDiamondButton;
	public BuyDiamondButton.ItemType itemType;
	//----↓家具一時保存用カテゴリーを取得----
	public BuyDiamondWindow.Category category;
	
	
	public GameObject useButton;

	public UISprite itemSprite;
	public UISprite lockSprite;
	
	public UILabel priceLabel;
	public UILabel descriptionLabel;
	public UILabel addNumLabel;
	public UILabel useButtonLabel;
	
	public UISprite useButtonSprite;
	
	//--↓ここから追加
	public UILabel gradeLabel;
	public UILabel gradeDesLabel;
	
	public GameObject price;
	public GameObject priceframe;
	public GameObject useLabel;
	
	public UISprite frame;
	
	/// <summary>
	/// These flags are only read here; Update and Click take all their display and behavior from
	/// them.
	/// </summary>
	public bool useFlag = false;
	public bool haveFlag = false;
	public bool lockFlag = false;
	
	public int unlockLevel = 0;
	
	/// <summary>
	/// Recorded on the first Init before any resizing, so a later non-cat Init can restore the
	/// original size after a cat Init has set it to 80 by 80.
	/// </summary>
	private Vector2 defaultSize = new Vector2(0,0);
	private int catIconSize = 80; //猫アイコンサイズ
	
	private void Awake() {
		
	}

	private void Start() {
		Init();
	}

	public void Init() {
		// Without a buy button, Init and Update leave the entry untouched.
		if (buyDiamondButton == null)
			return;
		
		int num = (int)itemType;
		buyDiamondButton.itemType = itemType;
		BuyDiamondButton.SetAtlas(BuyDiamondButton.itemList[num],itemSprite);

		addNumLabel.text = "x" + BuyDiamondButton.itemList[num].addNum;
		
		if (defaultSize.x == 0)
			defaultSize = new Vector2(itemSprite.width,itemSprite.height);

		if (category == BuyDiamondWindow.Category.Cat) {
			itemSprite.SetDimensions(catIconSize, catIconSize);
			// The cat sprite name is built from addNum; addNum 4 gives "bird_4_1".
			itemSprite.spriteName = "bird_" + BuyDiamondButton.itemList[num].addNum + "_1";
		} else {
			itemSprite.SetDimensions((int)defaultSize.x,(int)defaultSize.y);
			itemSprite.spriteName = BuyDiamondButton.itemList[num].itemSpriteName;
		}
			
		gameObject.name = BuyDiamondButton.itemList[num].itemSpriteName;
		
		
	}
	
	private void Update() {
		if (buyDiamondButton == null)
			return;
		
		descriptionLabel.text = BuyDiamondButton.GetDescriptionText(itemType);


		//--ここから変更
		if (gradeLabel != null)
		{
			gradeLabel.gameObject.SetActive(true);
	        int num = (int)itemType;
        	
        	if (category == BuyDiamondWindow.Category.Cat)//organization --↓ここから変更
        	{
				// A locked cat shows its level requirement first, or its training-level
				// requirement if the level is zero. If both are zero, the labels and price are
				// left as they are.
				if(lockFlag)
				{
					if(BuyDiamondButton.itemList[num].unlockLevel>0)
					{
						gradeDesLabel.text = LocalizationCustom.Get("378", LocalizationCustom.LocalizeType.Normal)+BuyDiamondButton.itemList[num].unlockLevel;
						gradeDesLabel.color = Color.red;
						price.SetActive(false);
					}
					else if(BuyDiamondButton.itemList[num].unlockTrainingLevel>0)
					{
						gradeDesLabel.text = LocalizationCustom.Get("379", LocalizationCustom.LocalizeType.Normal)+BuyDiamondButton.itemList[num].unlockTrainingLevel;
						gradeDesLabel.color = Color.red;
						price.SetActive(false);
					}
				}
				else
				{
					// An unlocked cat clears only gradeLabel; gradeDesLabel and price keep their
					// last state.
					gradeLabel.text = string.Empty;
					gradeLabel.color = Color.white;
				}
			}else{
				if(lockFlag)
				{
					// The requirement shown is the grade below this item. addNum 3 shows string
					// "381" with 2 and then string "382", and the grade label shows string "380"
					// with 3.
					gradeDesLabel.text = LocalizationCustom.Get("381", LocalizationCustom.LocalizeType.Button)+(BuyDiamondButton.itemList[num].addNum - 1)+LocalizationCustom.Get("382", LocalizationCustom.LocalizeType.Button);
					gradeDesLabel.color = Color.red;
					price.SetActive(false);
					gradeLabel.text = LocalizationCustom.Get("380", LocalizationCustom.LocalizeType.Button)+ BuyDiamondButton.itemList[num].addNum;
					gradeLabel.color = Color.white;
				}
				else
				{
					gradeLabel.text = LocalizationCustom.Get("380", LocalizationCustom.LocalizeType.Button)+ BuyDiamondButton.itemList[num].addNum;
					gradeLabel.color = Color.white;
					gradeDesLabel.text = string.Empty;
					price.SetActive(true);
				}
			}}
		//organization --↑ここから変更

		priceLabel.text = BuyDiamondButton.GetPriceButtonText(itemType,BuyDiamondButton.itemList[(int)itemType].currency);
			
		// Locked items are tinted to 60% grey and show the lock sprite.
		if (lockSprite != null) {
			lockSprite.gameObject.SetActive(lockFlag);
			if (lockFlag) {
				itemSprite.color = new Color(0.6f,0.6f,0.6f);
			} else {
				itemSprite.color = Color.white;
			}
		}
			
			
		// The buy button appears only for items that are unlocked and not owned, and the price
		// frame hides once the item is owned.
		buyDiamondButton.gameObject.SetActive(!lockFlag && !haveFlag);

		priceframe.SetActive(!haveFlag);
		useLabel.SetActive(false);

		if (useButton != null) {
			useButton.SetActive(haveFlag);		
		
			if (useButtonLabel != null) {
				
				//organization --↓ここから変更
				if(category == BuyDiamondWindow.Category.Cat)
				{
					frame.color = new Color(1,1,1);
					useButtonSprite.spriteName = "frame_1_5";
					useButtonLabel.text = LocalizationCustom.Get("383", LocalizationCustom.LocalizeType.Button);
				}else{
					useButtonLabel.color = Color.white;
					// An in-use item in one of the NotRemoveItem categories gets its own label and
					// sprite, because Click will not unequip it.
					if (useFlag) {
						//使用中
						frame.color = new Color(1,0.6039216f,0.6039216f);
						useButtonLabel.text = LocalizationCustom.Get("384", LocalizationCustom.LocalizeType.Button);
						useButtonSprite.spriteName = "frame_1_4";
						if (NotRemoveItem()) {
							useButtonLabel.text = LocalizationCustom.Get("377", LocalizationCustom.LocalizeType.Button);
							useButtonSprite.spriteName = "frame_1_6";
						}
					} else {
						//使用していない
						frame.color = new Color(1,1,1);
						useButtonLabel.text = LocalizationCustom.Get("385", LocalizationCustom.LocalizeType.Button);
						useButtonSprite.spriteName = "frame_1_4";
					}
				}
			}
		}		
	}
	
	/// <summary>
	/// True for Ground, Food, BackGround and Fence: categories whose in-use item Click refuses to
	/// unequip.
	/// </summary>
	private bool NotRemoveItem() {
		if (category == BuyDiamondWindow.Category.Ground ||
		    category == BuyDiamondWindow.Category.Food ||
		    category == BuyDiamondWindow.Category.BackGround ||
		    category == BuyDiamondWindow.Category.Fence) {
			return true;
		}
		return false;
	}
	
	private void Click() {
		// Only owned, unlocked, non-cat items reach the save update.
		if (lockFlag || !haveFlag)
			return;
		if (NotRemoveItem() && useFlag)
			return;
		
		if(haveFlag && category == BuyDiamondWindow.Category.Cat)
		{
			return;
		}
		
		// Shop category values map to database categories by subtracting 40; for example, value 41
		// gives category type 1.
		ORMAccess.CategoryType catType = (ORMAccess.CategoryType)((int)category - 41 + 1);
		int num = BuyDiamondButton.itemList[(int)itemType].addNum;
		if (useFlag) {
			// When the item is in use, it is written back as Get, which unequips it.
			SaveData.instance.UpdateItemUseFlag((ORMAccess.CategoryType)((int)category - 41 + 1), num, 0, ORMAccess.UseFlagType.Get);
		} else {
			// Outside Decoration, every entry in the category with use_flag 0 is rewritten as Get
			// before this item is set to Cage1.
			if (category != BuyDiamondWindow.Category.Decoration) {
				var list = SaveData.instance.oRMAccess.GetDataItemList(catType);
				for (int i = 0, max = list.Count; i < max; i++) {
					if (list[i] == null)
						continue;
					
					if (list[i].use_flag == 0) {
						SaveData.instance.UpdateItemUseFlag(catType, list[i].item_id, 0, ORMAccess.UseFlagType.Get);
					}
				}
			}
			SaveData.instance.UpdateItemUseFlag(catType, num, 0, ORMAccess.UseFlagType.Cage1);
		}
		if (cageManager != null) {
			int itemId = num;
			if (useFlag)
			{
				// When unequipping, num becomes -1 while itemId keeps the id, so id 5 calls
				// ChangeFurnitureSprite(category, -1, 5). Decoration slots are indexed by itemId -
				// 1.
				num = -1;
			}
			//jpnote 飾りだけデータベースから渡し方を変更
			if (category == BuyDiamondWindow.Category.Decoration)
			{
				cageManager.decorationManager.decorationList[itemId-1].useItem = SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Decoration, num, 0);
				cageManager.decorationManager.decorationList[itemId-1].UpdatePositionFromDatabase();
				
			}
			cageManager.ChangeFurnitureSprite(category,num,itemId);
		}
		shopWindow.CreateShopitemList();
		
	}
}
