// Stand-in for the Tapjoy Unity plugin (TapjoyUnity.Tapjoy, TJPlacement): no offer wall runs here. It keeps
// the events and purchases it was sent and answers from a currency balance that a test sets; a test raises
// the connect and placement callbacks itself through the delegate fields.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public const string CurrencyName = "Tap Points";

		// The virtual currency the player holds on the Tapjoy server; a test sets what the wall earned.
		public static int Balance;

		public static readonly List<KeyValuePair<string, long>> TrackedEvents = new List<KeyValuePair<string, long>>();
		public static readonly List<string> TrackedPurchases = new List<string>();

		public static Action OnConnectSuccess;
		public static Action OnConnectFailure;
		public static Action<string, int> OnGetCurrencyBalanceResponse;
		public static Action<string> OnGetCurrencyBalanceResponseFailure;
		public static Action<string, int> OnSpendCurrencyResponse;
		public static Action<string> OnSpendCurrencyResponseFailure;

		public static void TrackEvent(string name, long value)
		{
			TrackedEvents.Add(new KeyValuePair<string, long>(name, value));
		}

		public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId)
		{
			TrackedPurchases.Add(productId + " " + price + " " + currencyCode);
		}

		public static void GetCurrencyBalance()
		{
			if (OnGetCurrencyBalanceResponse != null) OnGetCurrencyBalanceResponse(CurrencyName, Balance);
		}

		public static void SpendCurrency(int amount)
		{
			Balance -= amount;
			if (OnSpendCurrencyResponse != null) OnSpendCurrencyResponse(CurrencyName, Balance);
		}
	}

	public class TJPlacement
	{
		public static Action<TJPlacement> OnRequestSuccess;
		public static Action<TJPlacement, string> OnRequestFailure;
		public static Action<TJPlacement> OnContentShow;
		public static Action<TJPlacement> OnContentDismiss;

		// Every placement the game made, so a test can reach one and mark its content ready.
		public static readonly List<TJPlacement> Created = new List<TJPlacement>();

		public readonly string name;
		// No content is ready unless a test says so.
		public bool contentReady;
		public int requestCount;
		public int showCount;

		TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			var placement = new TJPlacement(name);
			Created.Add(placement);
			return placement;
		}

		public void RequestContent()
		{
			requestCount++;
		}

		public bool IsContentReady()
		{
			return contentReady;
		}

		public void ShowContent()
		{
			showCount++;
		}
	}
}
