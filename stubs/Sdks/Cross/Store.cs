// Stand-in for the Google Play store behind the Cross framework's billing (Cross.Android.Store): nothing is
// charged. A purchase stays pending, unpaid, until a test's own call completes it; only then does the
// buyer's callback run, with a receipt made up here.
using System;
using System.Collections.Generic;

namespace Cross.Android
{
	public static class Store
	{
		public class Receipt
		{
			public string productId;
			public string price;
			public string orderId;
			public string packageName;
			public long purchaseTime;
			public string purchaseToken;
		}

		public class PendingPurchase
		{
			public string productId;
			public Action<Receipt> finished;
		}

		public const string PackageName = "com.example.bird_life";

		public static int? UserId;
		public static readonly List<PendingPurchase> Pending = new List<PendingPurchase>();
		static int orderCount;

		public static void Initialize(int userId)
		{
			UserId = userId;
		}

		public static void Purchase(string productId, Action<Receipt> finished)
		{
			Pending.Add(new PendingPurchase { productId = productId, finished = finished });
		}

		// The test's call: the player pays for the oldest pending purchase of productId.
		public static void CompleteNextPurchase(string productId, string price)
		{
			PendingPurchase purchase = Pending.Find(p => p.productId == productId);
			if (purchase == null) throw new InvalidOperationException("No pending purchase of " + productId);
			Pending.Remove(purchase);
			orderCount++;
			purchase.finished(new Receipt
			{
				productId = productId,
				price = price,
				orderId = "GPA.STANDIN-" + orderCount,
				packageName = PackageName,
				purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				purchaseToken = "token-" + orderCount,
			});
		}
	}
}
