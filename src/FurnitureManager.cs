/*
 * Shows one placed room item as a sprite. It picks which owned item to show from visit data or the
 * local save, sizes the sprite, collider and wall gaps to match, and writes the item's position
 * back to storage. Start runs Init before ChangeSprite, so ChangeSprite draws the item number that
 * Init resolved. Update spins the object when rotation is on and, for the listed decoration
 * numbers, swaps sprite names on a timer.
 */
using UnityEngine;

public class FurnitureManager : MonoBehaviour {
	public ORMAccess.CategoryType itemType = ORMAccess.CategoryType.Max;
	/// <summary>
	/// 表示するアイテムのID.
	/// </summary>
	public int itemNo = 1;
	public StationaryMove stationaryMove;
	public BoxCollider boxCollider;
	public UIPanel panel;
	public UISprite itemSprite;
	public bool always;
	public bool posUpdateFlag;
	public UIAtlas decorationAtlas2;
	public int identityNo;
	public Tbl_User_Item useItem;
	public bool initFlag = true;
	public bool colliderSizeAuto;
	[SerializeField] private bool rotFlag;
	[SerializeField] private float rotValue;
	private void Start () {
		Init();
		ChangeSprite(itemNo);
	}

	/// <summary>
	/// In visit mode the item comes from visit data, with -1 meaning none. Otherwise the first
	/// non-null item with use_flag 0 wins, falling back to the first with state05 of 2. A preset
	/// useItem skips the search.
	/// </summary>
	protected void Init(){
		if(VisitManager.VisitMode){
			if(itemType != ORMAccess.CategoryType.Decoration){
				VisitManager.Item item = VisitManager.GetItemInfo(itemType);
				itemNo = item != null ? item.id : -1;
				// A coordinate of -9999 leaves the scene's own placement untouched.
				if(item != null && posUpdateFlag && item.x != -9999 && item.y != -9999) this.transform.localPosition = new Vector3(item.x, item.y, this.transform.localPosition.z);
			}
		}else{
			if(useItem == null){
				System.Collections.Generic.List<Tbl_User_Item> items = SaveData.instance.oRMAccess.GetDataItemList(itemType);
				for(int i = 0, max = items.Count; i < max; i++){
					if(items[i] == null){
						continue;
					}
					if(items[i].use_flag == 0){
						useItem = items[i];
						break;
					}
				}
				if(useItem == null){
					for(int i = 0, max = items.Count; i < max; i++){
						if(items[i] == null){
							continue;
						}
						if(items[i].state05 == 2){
							useItem = items[i];
							break;
						}
					}
				}
			}
			// An itemNo of -1 makes ChangeSprite hide the sprite, unless always is set.
			itemNo = useItem != null ? useItem.item_id : -1;
			if(useItem != null && posUpdateFlag){
				// Only state05 values 1 or 2 restore the stored coordinates; other states keep the
				// position set in the scene.
				if(useItem.state05 == 1 || useItem.state05 == 2) UpdatePositionFromDatabase();
			}
		}
		if(stationaryMove != null){
			stationaryMove.InitWall();
			// Decorations skip the wall collision check here.
			if(itemType != ORMAccess.CategoryType.Decoration){
				stationaryMove.CheckCollisionWall(false);
			}
		}
	}

	public void UpdatePositionFromDatabase(){
		if(useItem != null){
			this.transform.localPosition = new Vector3((float)useItem.state01, (float)useItem.state02, this.transform.localPosition.z);
		}
	}

	private void Update () {
		UpdateRotate();
		UpdateDecoration();
	}

	private void OnClick(){
		if(itemType != ORMAccess.CategoryType.Decoration){
			return;
		}
		// Clicking one of these decorations restores the base sprite and restarts the blink count;
		// animationTime keeps running.
		if(itemNo == 57 || itemNo == 58 || itemNo == 59 ){
			animationcount = 0f;
			this.itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName((BuyDiamondWindow.Category)((int)itemType - 1 + 41), itemNo);
		}
	}

	public void ChangeSprite(int itemNo){
		// With always set, 0 or -1 becomes 1, so the sprite stays visible.
		if(always && itemNo <= 0){
			itemNo = 1;
		}
		this.itemNo = itemNo;
		this.itemSprite.gameObject.SetActive(itemNo != -1);
		// Decoration numbers 78 and above use the second atlas. Lower numbers leave whatever atlas
		// is already assigned.
		if(itemType == ORMAccess.CategoryType.Decoration && itemNo >= 78){
			this.itemSprite.atlas = decorationAtlas2;
		}
		// The sprite category is the item type shifted by 40: a type value of 2 gives category 42.
		this.itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName((BuyDiamondWindow.Category)((int)itemType - 1 + 41), itemNo);
		if(panel != null){
			panel.gameObject.SetActive(this.itemSprite.gameObject.activeSelf);
		}
		if(boxCollider != null && colliderSizeAuto && itemType != ORMAccess.CategoryType.Decoration){
			this.boxCollider.size = new Vector3(this.itemSprite.width, this.itemSprite.height, this.boxCollider.size.z);
		}else if(itemType == ORMAccess.CategoryType.Decoration){
			Mst_Decoration data = SaveData.instance.oRMAccessMst.GetDecorationData(itemNo);
			this.stationaryMove.mst_decoration = data;
			this.boxCollider.center = new Vector3(data.collider_x, data.collider_y);
			this.boxCollider.size = new Vector3(data.collider_size_x, data.collider_size_y);
			this.itemSprite.SetDimensions(data.size_x, data.size_y);
			this.stationaryMove.WallYTopGap = data.wallYTopGap;
			this.stationaryMove.WallYUnderGap = data.wallYUnderGap;
			this.stationaryMove.wallXLeftGap = data.wallXLeftGap;
			this.stationaryMove.wallXRightGap = data.wallXRightGap;
		}
		if(stationaryMove != null){
			stationaryMove.InitWallReset();
		}
		// Every sprite change also saves the current position, subject to the checks in
		// UpdatePositionDatabase.
		UpdatePositionDatabase();
	}

	public void UpdatePositionDatabase(){
		if(!posUpdateFlag || VisitManager.VisitMode){
			return;
		}
		SaveData.instance.oRMAccess.UpdatePosition(itemType, itemNo, identityNo, (Vector2)this.gameObject.transform.localPosition, ORMAccess.State05Type.Use);
	}

	private void UpdateRotate(){
		if(!rotFlag){
			return;
		}
		// Adds rotValue degrees about z on every frame, so the spin speed follows the frame rate.
		this.gameObject.transform.localEulerAngles += Vector3.forward * rotValue;
	}

	public void SetRotate(bool rotFlag, float rotValue){
		this.rotFlag = rotFlag;
		this.rotValue = rotValue;
	}

	public void DecorationInWereHouse(){
		// Marks the decoration with the Get flag, then hides this object.
		SaveData.instance.UpdateItemUseFlag(ORMAccess.CategoryType.Decoration, itemNo, identityNo, ORMAccess.UseFlagType.Get);
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// animationcount counts steps from 0 to 4, and animationTime collects seconds since the last
	/// step.
	/// </summary>
	private float animationTime = 0f, animationcount = 0f;
	private void UpdateDecoration(){
		if(itemType != ORMAccess.CategoryType.Decoration)return;

		if(itemNo == 57 || itemNo == 58 || itemNo == 59 || itemNo == 62 || itemNo == 63 || itemNo == 65 || itemNo == 68 || itemNo == 70 || itemNo == 71 || itemNo == 73 || itemNo == 74 || itemNo == 77
			|| itemNo == 81 || itemNo == 82 || itemNo == 83 || itemNo == 87 || itemNo == 88 || itemNo == 89 || itemNo == 90 || itemNo == 92 || itemNo == 93){
			animationTime += Time.deltaTime;
			// Every 0.5 s the count rises. Steps 1 and 3 append "_1" and steps 2 and 4 restore the
			// base name, giving two blinks. After step 4, a pause of over 1.5 s resets the count
			// to 0.
			if(animationcount >= 4f && animationTime > 1.5f){
				animationcount = 0f;
				animationTime = 0f;
			}else if(animationcount < 4f && animationTime > 0.5f){
				animationcount++;
				animationTime = 0f;
				if(animationcount == 1f){
					this.itemSprite.spriteName += "_1";
				}else if(animationcount == 2f){
					this.itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName((BuyDiamondWindow.Category)((int)itemType - 1 + 41), itemNo);
				}else if(animationcount == 3f){
					this.itemSprite.spriteName += "_1";
				}else if(animationcount == 4f){
					this.itemSprite.spriteName = BuyDiamondWindow.GetItemSpriteName((BuyDiamondWindow.Category)((int)itemType - 1 + 41), itemNo);
				}
			}
		}
	}
}
