/*
 * Holds the per-product purchase logic for the Android billing flow on top of BillingController.
 * Each product type has a pair of methods. The SetData method fills four preview values
 * (ItemCount, Before, After, Yen) from SaveData and shop tables without changing them. The
 * BuySuccess method applies the purchase to the player's data, and some of them also report it to
 * Tapjoy or the user-action server. LateUpdate starts billing once, using the saved user id.
 */
using UnityEngine;
using Cross;
using LitJson;
using ObveZa.MonoBehaviour.WWW.Json;
using TapjoyUnity;
 
namespace Cross.Android
{
	public class BillingControllerCustom : BillingController
	{
		/// <summary>
		/// These constants feed only the continue-ticket previews, while the matching BuySuccess
		/// methods add a literal 1, so changing them does not change what is granted.
		/// </summary>
		const int ContinueTicketNum = 1;
		const int EventContinueTicketNum = 1;
		bool lateUpdate = true;
 
		/// <summary>
		/// ItemCount, Before, After and Yen read and write the nullable base fields int01 to int04,
		/// and an unset field reads as 0.
		/// </summary>
		int ItemCount {
			get { return int01 ?? 0; }
			set { int01 = value; }
		}
		int Before {
			get { return int02 ?? 0; }
			set { int02 = value; }
		}
		int After {
			get { return int03 ?? 0; }
			set { int03 = value; }
		}
		int Yen {
			get { return int04 ?? 0; }
			set { int04 = value; }
		}
 
		public BillingProductId BillingProductId
		{
			get { return billingProductId; }
			set { billingProductId = value; }
		}
 
		void LateUpdate()
		{
			if (lateUpdate)
			{
				lateUpdate = false;
				// The flag is already cleared at this point, so if save data is not loaded on that
				// first frame, Initialize is not tried again later.
				if (SaveData.instance == null || SaveData.instance.data == null)
				{ return; }
				Cross.Android.BillingController.Initialize(SaveData.instance.data.user_id);
			}
		}
 
		public override void Success(JsonOperation jo)
		{
		}
 
		public override void Failure(JsonOperation jo)
		{
		}
 
		public override void Finally(JsonOperation jo)
		{
		}
 
		/// <summary>
		/// This public entry lets code without access to the protected handler run the same
		/// purchase path as a click.
		/// </summary>
		public void OnClickExecuteOnCode()
		{
			OnClickExecute();
		}
 
		protected override void OnClickExecute()
		{
			base.OnClickExecute();
		}
 
		/// <summary>
		/// productIdからダイヤモンドのデータを取得して、マジックワードにダイヤモンドの数をセットする
		/// </summary>
		bool SetDataDiamond(string productId)
		{
			DiamondShop.DiamondInfo temp = DiamondShop.GetDiamondInfo(productId);
			// An unknown product id returns false and leaves the preview values as they were.
			if (temp == null)
			{ return false; }
			ItemCount = temp.num;
			Before = SaveData.instance.data.diamondPoint;
			// For example, 40 owned diamonds and a 100-diamond product give Before 40 and After
			// 140.
			After = SaveData.instance.data.diamondPoint + ItemCount;
			Yen = temp.valueJP;
			return true;
		}
 
		/// <summary>購入成功時、購入したダイヤモンドの数だけユーザーにダイヤモンドを与える処理</summary>
		void BuySuccessDiamond(string productId)
		{
			DiamondShop.DiamondInfo temp = DiamondShop.GetDiamondInfo(productId);
			if (temp == null)
			{ return; }
			// Grants the diamonds, reports the yen price to Tapjoy as JPY, then saves; an unknown
			// id returns before any of these.
			SaveData.instance.data.diamondPoint += temp.num;
			Tapjoy.TrackPurchase(productId, "JPY", (double)temp.valueJP, null);
			SaveData.instance.Save();
		}
 
		/// <summary>
		/// ライフ残数を+5する
		/// </summary>
		void SetDataLifePoint()
		{
			// The amount 5 is hard-coded both here and in BuySuccessLifePoint, so the two must be
			// kept equal.
			ItemCount = 5;
			Before = SaveData.instance.data.chancePoint;
			After = SaveData.instance.data.chancePoint + ItemCount;
			Yen = 99;
		}
 
		/// <summary>購入成功時、ライフ残数の購入分+5する</summary>
		void BuySuccessLifePoint()
		{
			SaveData.instance.data.chancePoint += 5;
			SaveData.instance.Save();
		}
 
		void SetDataStageUnlock()
		{
			ItemCount = 15;
			// Stage 35 gets a larger step: 35 gives After 60, while 20 gives After 35.
			if (SaveData.instance.data.playLockStage == 35)
			{
				ItemCount = 25;
			}
			Before = SaveData.instance.data.playLockStage;
			After = SaveData.instance.data.playLockStage + ItemCount;
			Yen = 99;
		}
 
		void BuySuccessStageUnlock()
		{
			// The real unlock amount is decided inside AddPlayLockStage, not by the ItemCount
			// previewed above, and this method makes no Save call of its own.
			SaveData.instance.AddPlayLockStage(SaveData.PlayUnlockType.Ticket);
		}
 
		/// <summary>つづけるチケットデータをセットする</summary>
		void SetDataContinueTicket()
		{
			ItemCount = ContinueTicketNum;
			Before = SaveData.instance.data.continuePoint;
			After = SaveData.instance.data.continuePoint + ItemCount;
			Yen = 99;
		}
 
		/// <summary>購入成功時、つづけるチケットを１増やす</summary>
		void BuySccessContinueTicket()
		{
			SaveData.instance.data.continuePoint += 1;
			SaveData.instance.Save();
		}
 
		/// <summary>
		/// イベント用つづけるチケットデータをセットする
		/// </summary>
		void SetDataEventContinueTicket()
		{
			ItemCount = EventContinueTicketNum;
			Before = SaveData.instance.data.eventContinueTicket;
			After = SaveData.instance.data.eventContinueTicket + ItemCount;
			Yen = 99;
		}
 
		/// <summary>購入成功時、つづけるチケットを１増やす</summary>
		void BuySccessEventContinueTicket()
		{
			SaveData.instance.data.eventContinueTicket += 1;
			SaveData.instance.Save();
		}
 
		void SetDataItemPack()
		{
			ItemCount = DiamondShop.ItemPackNum;
			Before = SaveData.instance.data.hammerPoint;
			After = SaveData.instance.data.hammerPoint + ItemCount;
			Yen = DiamondShop.ItemPackPriceJp;
			// When ABTest_Starter_Flag is 0, showing the pack logs an action whose category is 6
			// followed by the A or B number padded to two digits. The parity of the user id picks
			// A or B, so an even id with A = 3 sends "603".
			if (DiamondShop.ABTest_Starter_Flag == 0)
			{
				var json
				= JsonManager.Create(URL.InsertUserAction_2,
				"device_id", Global.deviceId,
				"action_category", (SaveData.instance.data.user_id % 2 == 0) ? ("6" + string.Format("{0:00}", DiamondShop.ABTest_Starter_A)) : ("6" + string.Format("{0:00}", DiamondShop.ABTest_Starter_B)),
				"app_ver", "1"
			 );
				json.Start();
			}
		}

		void BuySuccessItemPack()
		{
			int num = DiamondShop.ItemPackNum;
			// Grants ItemPackNum of each of the four items plus a fixed 25 diamonds. It clears
			// ItemPackFlag and moves itemPack from 1 to 2, and any other itemPack value is left
			// unchanged.
			SaveData.instance.data.firstPlayTimer = 0;
			DiamondShop.ItemPackFlag = false;
			SaveData.instance.data.crossPoint += num;
			SaveData.instance.data.bombPoint += num;
			SaveData.instance.data.rainbowPoint += num;
			SaveData.instance.data.hammerPoint += num;
			SaveData.instance.data.diamondPoint += 25;
			if (SaveData.instance.data.itemPack == 1)
			{
				SaveData.instance.data.itemPack = 2;
			}
			Tapjoy.TrackPurchase(Cross.Android.BillingProductId.starterpack.ToString(), "JPY", (double)DiamondShop.ItemPackPriceJp, null);
			if (DiamondShop.ABTest_Starter_Flag == 0)
			{
				var json
				= JsonManager.Create(URL.InsertUserAction_2,
				"device_id", Global.deviceId,
				"action_category", (SaveData.instance.data.user_id % 2 == 0) ? ("7" + string.Format("{0:00}", DiamondShop.ABTest_Starter_A)) : ("7" + string.Format("{0:00}", DiamondShop.ABTest_Starter_B)),
				"app_ver", "1"
			 );
				json.Start();
			}
			SaveData.instance.Save();
		}
		/// <summary>
		/// パッケージのデータをセットする
		/// </summary>
		void SetDataPackage(string productId)
		{
			for (int i = 0; i < DiamondShop.saleList.Count; i++)
			{
				// Only an entry in group saleid + 1 with the same product id matches, and the
				// first match wins. If nothing matches, the preview keeps whatever the previous
				// SetData call left.
				if (DiamondShop.saleList[i].groupId == SaveData.instance.data.saleid + 1 && productId == DiamondShop.saleList[i].productId)
				{
					ItemCount = DiamondShop.saleList[i].diamond;
					Before = SaveData.instance.data.diamondPoint;
					After = SaveData.instance.data.diamondPoint + DiamondShop.saleList[i].diamond;
					Yen = DiamondShop.saleList[i].priceJp;
					break;
				}
			}
		}
		/// <summary>企画ものパッケージ処理</summary>
		void BuySuccessPackage(string productId)
		{
			for (int i = 0; i < DiamondShop.saleList.Count; i++)
			{
				// Grants every amount listed on the matching entry and marks it bought in
				// PlayerPrefs under PackageBuyKey_ plus the entry id. The windows are refreshed
				// and the data saved even when nothing matched.
				if (DiamondShop.saleList[i].groupId == SaveData.instance.data.saleid + 1 && productId == DiamondShop.saleList[i].productId)
				{
					SaveData.instance.data.diamondPoint += DiamondShop.saleList[i].diamond;
					SaveData.instance.data.coinNum += DiamondShop.saleList[i].coin;
					SaveData.instance.data.crossPoint += DiamondShop.saleList[i].cross;
					SaveData.instance.data.rainbowPoint += DiamondShop.saleList[i].rainbow;
					SaveData.instance.data.hammerPoint += DiamondShop.saleList[i].hammer;
					SaveData.instance.data.bombPoint += DiamondShop.saleList[i].bomb;
					SaveData.instance.data.colorhammerPoint += DiamondShop.saleList[i].colorhammer;
					SaveData.instance.data.continuePoint += DiamondShop.saleList[i].continueticket;
					Tapjoy.TrackPurchase(productId, "JPY", (double)DiamondShop.saleList[i].priceJp, null);
					PlayerPrefs.SetInt("PackageBuyKey_" + DiamondShop.saleList[i].id, 1);				//購入履歴のセット
					break;
				}
			}
			if (DiamondShop.instance != null)
			{
				DiamondShop.instance.UpdatePackage();
			}
			if (PackageWindow.instance != null)
			{
				PackageWindow.instance.UpdatePackage();
			}
			SaveData.instance.Save();
		}
 
		/// <summary>
		/// 新パッケージのデータをセットする
		/// </summary>
		void SetDataNewPackage()
		{
			// Logs category 12 with the sale id each time the preview is built.
			ItemCount = PackageManager.Salediamond;
			Before = SaveData.instance.data.diamondPoint;
			After = SaveData.instance.data.diamondPoint + PackageManager.Salediamond;
			Yen = PackageManager.SalePrice;
			var json
			= JsonManager.Create(URL.InsertUserAction_2,
			"device_id", Global.deviceId,
			"action_category", "12",
			"action_state01", PackageManager.SaleId.ToString(),
			"app_ver", "1"
		   );
			json.Start();
		}
		/// <summary>新パッケージ処理</summary>
		void BuySuccessNewPackage()
		{
			SaveData.instance.data.diamondPoint += PackageManager.Salediamond;
			SaveData.instance.data.coinNum += PackageManager.Salecoin;
			// The grant is saved before the category 13 log request is started.
			SaveData.instance.data.packageTimer = 0f;
			SaveData.instance.Save();
			var json
			= JsonManager.Create(URL.InsertUserAction_2,
			"device_id", Global.deviceId,
			"action_category", "13",
			"action_state01", PackageManager.SaleId.ToString(),
			"app_ver", "1"
		   );
			json.Start();
		}
 
		/// <summary>
		/// ねこのデータをセットする
		/// </summary>
		void SetDataCat(int catNo)
		{
			// Here ItemCount carries the cat number rather than a quantity, and Before and After
			// are left unset.
			ItemCount = catNo;
			Yen = 99;
		}
 
		/// <summary>ねこを増やす</summary>
		void BuySuccessCat(int catNo)
		{
			// The cat is granted through BuyDiamondWindow.GetItem with a count of 1, and this
			// method does not save.
			BuyDiamondWindow.GetItem(BuyDiamondWindow.Category.Cat, catNo, 1, 0, true);
		}
 
	}
}
