// The in-house framework's in-app purchase base (Cross.Android.BillingController), on a buy button: a click
// fills the purchase record through the subclass's SetData handler for the product, asks the store for it,
// and once the store reports it paid, grants it through the subclass's BuySuccess handler and reports it to
// the billing server.
using System.Reflection;
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

namespace Cross.Android
{
	public class BillingController : MonoBehaviour
	{
		static int? userId;

		[SerializeField]
		protected BillingProductId billingProductId;

		// The purchase record sent with the report (item count, before, after, price in yen, spare).
		protected int? int01;
		protected int? int02;
		protected int? int03;
		protected int? int04;
		protected int? int05;

		public static void Initialize(int userId)
		{
			BillingController.userId = userId;
			Store.Initialize(userId);
		}

		public virtual void Success(JsonOperation jo)
		{
		}

		public virtual void Failure(JsonOperation jo)
		{
		}

		public virtual void Finally(JsonOperation jo)
		{
		}

		void OnClick()
		{
			OnClickExecute();
		}

		protected virtual void OnClickExecute()
		{
			var handler = Handler(billingProductId);
			// SetDataDiamond answers false for a product the shop doesn't sell.
			if (Call("SetData" + handler.kind, handler.argument) is false)
			{ return; }
			int?[] record = { int01, int02, int03, int04, int05 };
			Store.Purchase(billingProductId.ToString(), receipt => {
				// The two ticket handlers are spelt "BuySccess" in the subclass.
				bool ticket = handler.kind == "ContinueTicket" || handler.kind == "EventContinueTicket";
				Call((ticket ? "BuySccess" : "BuySuccess") + handler.kind, handler.argument);
				BillingService.ReflectPurchase(userId, receipt.price, receipt.orderId, receipt.packageName, receipt.productId,
					receipt.purchaseTime, receipt.purchaseToken, record[0], record[1], record[2], record[3], record[4],
					null, null, null, null, null, Success, Failure, Finally);
			});
		}

		// The name part of the subclass's handler pair for a product, and the argument they take.
		static (string kind, object argument) Handler(BillingProductId product)
		{
			string id = product.ToString();
			switch (product)
			{
				case BillingProductId.lifepoint: return ("LifePoint", null);
				case BillingProductId.unlock: return ("StageUnlock", null);
				case BillingProductId.continueticket: return ("ContinueTicket", null);
				case BillingProductId.eventcontinueticket: return ("EventContinueTicket", null);
				case BillingProductId.starterpack: return ("ItemPack", null);
			}
			if (id.StartsWith("diamond")) return ("Diamond", id);
			if (id.StartsWith("newpackage")) return ("NewPackage", null);
			if (id.StartsWith("package")) return ("Package", id);
			return ("Cat", int.Parse(id.Substring("cat".Length)));
		}

		object Call(string method, object argument)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m.Invoke(this, argument == null ? null : new[] { argument });
		}
	}
}
