/*
 * Ticket exchange shop that lists event birds priced in tickets, shows the ticket count and sells
 * tickets for diamonds. Init builds the list items once from the master cat table and on later
 * calls only refreshes owned counts. BuyTicket spends diamonds, adds stamp points and starts the
 * roulette.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TicketExchangeWindow : BirdShop {

	public UILabel ticketNum;

	public DiamondShop diamondshop;

	public RouletteManager rouletteManager;

	private float itemDistanceY = -120;


	public class BirdList{
		public int birdtype;
		public int birdprice;
	}

	// Use this for initialization
	public void Start () {
		
	}

	public void Init(List<BirdList> eventBirdList){
		List<Mst_Cat> catmst = SaveData.instance.oRMAccessMst.GetMstCatAll ();

		// Items are created only on the first call. Later calls refresh the existing list, so a
		// different eventBirdList passed then has no effect.
		if (this.birdItemList.Count <= 0) {
			// The template is activated while cloning so the copies start active, then hidden
			// again.
			birdItemBase.gameObject.SetActive (true);
			for (int i = 0; i < catmst.Count; i++) {
				// Items follow the master-table order, not the eventBirdList order, and a bird
				// listed twice is added twice.
				for (int k = 0; k < eventBirdList.Count; k++) {
					if (catmst [i].id == eventBirdList [k].birdtype) {
						BirdItem prefabObject = Instantiate (birdItemBase) as BirdItem;//生成
						prefabObject.transform.parent = birdItemBase.transform.parent;//生成したテクスチャを子要素にする
						prefabObject.transform.localScale = Vector3.one;

						Vector3 pos = birdItemBase.transform.localPosition;
						// Each new item sits 120 units below the previous one, so the third is
						// placed at the template's y minus 240.
						pos.y = pos.y + itemDistanceY*this.birdItemList.Count;
						prefabObject.transform.localPosition = pos;

						prefabObject.pricetype = 2;
						prefabObject.price = eventBirdList [k].birdprice;
						prefabObject.catType = catmst [i].id;
						int catnum = SaveData.instance.oRMAccess.GetCatTypeNum (catmst [i].id).Count;
						prefabObject.catNum = catnum;
						prefabObject.detail = LocalizationCustom.Get (catmst [i].detail, LocalizationCustom.LocalizeType.Normal);
						prefabObject.nameLabel.text = LocalizationCustom.Get ("Hamster" + catmst [i].id, LocalizationCustom.LocalizeType.Normal);
						prefabObject.charaSprite.atlas = MainManager.instance.catAtlasList.GetAtlas (catmst [i].id);
						prefabObject.charaSprite.spriteName = CatManager.GetImageName (catmst [i].id, 1);

						prefabObject.priceLabel.text = "×" + eventBirdList [k].birdprice;
						prefabObject.pricetypeSprite.spriteName = "ticket_2";

						prefabObject.numLabel.text = catnum + "/" + SaveData.instance.data.catTypecapacityCurrent;
						prefabObject.buyButton.spriteName = (catnum >= SaveData.instance.data.catTypecapacityCurrent) ? "frame_1_6" : "frame_1_5";		

						prefabObject.plusObj.SetActive (catnum >= SaveData.instance.data.catTypecapacityCurrent);

						// A bird is at maximum when its owned count reaches the current per-type
						// capacity, for example 5/5. This also switches the button frame and shows
						// plusObj.
						prefabObject.maxFlag = (catnum >= SaveData.instance.data.catTypecapacityCurrent);
						birdItemList.Add (prefabObject);
					}
				}
			}
			birdItemBase.gameObject.SetActive (false);
		} else {
			for (int i = 0; i < birdItemList.Count; i++) {
			int catnum = SaveData.instance.oRMAccess.GetCatTypeNum (birdItemList[i].catType).Count;
			birdItemList[i].catNum = catnum;
			birdItemList [i].numLabel.text = catnum + "/" + SaveData.instance.data.catTypecapacityCurrent;
			birdItemList [i].buyButton.spriteName = (catnum >= SaveData.instance.data.catTypecapacityCurrent) ? "frame_1_6" : "frame_1_5";		
				birdItemList [i].plusObj.SetActive (catnum >= SaveData.instance.data.catTypecapacityCurrent);
				birdItemList[i].maxFlag = (catnum >= SaveData.instance.data.catTypecapacityCurrent);
			}
		}

	}

	void Update () {
		ticketNum.text = SaveData.instance.data.collectionTicket + "";
	}

	public void BuyTicket(){
		// Costs 15 diamonds. The report passes the balance before (current plus 15) and after, and
		// the 15 stamp points added next raise the stamp card progress.
		if (SaveData.instance.data.diamondPoint >= 15) {
			SaveData.instance.data.diamondPoint -= 15;
			BuyDiamondWindow.SendUserItemsData (Define.CatItemInputFlag.ToketExchange, 0, 0, 1, SaveData.instance.data.collectionTicket, SaveData.instance.data.collectionTicket,  15, SaveData.instance.data.diamondPoint + 15, SaveData.instance.data.diamondPoint);
			SaveData.instance.data.stampPoint += 15;
			rouletteManager.TicketRouletStart ();
		} else {
			diamondshop.OpenOrConnect ();
		}
	}
}
