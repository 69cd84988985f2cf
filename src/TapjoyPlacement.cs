using UnityEngine;
using TapjoyUnity;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// TapjoyのPlacement
/// </summary>
public class TapjoyPlacement : MonoBehaviour
{
	/// <summary>
	/// These fields are static so the static ShowWall and every instance share one request and
	/// exchange state.
	/// </summary>
	private static bool Exchange;
	private static int ExchangePoints;
	private static bool Request;
	public static bool Show;
	private static TJPlacement Placement = null;
	
	// On Mono C# only
	void OnEnable()
	{
		// Register for callbacks
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		TJPlacement.OnRequestSuccess += HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure += HandleOnRequestFailure;
		TJPlacement.OnContentShow += HandleOnContentShow;
		TJPlacement.OnContentDismiss += HandleOnContentDismiss;
	}
	
	void OnDisable()
	{
		// Remove callbacks
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		TJPlacement.OnRequestSuccess -= HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure -= HandleOnRequestFailure;
		TJPlacement.OnContentShow -= HandleOnContentShow;
		TJPlacement.OnContentDismiss -= HandleOnContentDismiss;
	}
	
	void HandleOnConnectSuccess()
	{
		// The placement exists only after a successful connect; before that ShowWall does nothing.
		Placement = TJPlacement.CreatePlacement("Insufficient Currency");
	}

	void HandleOnConnectFailure()
	{
	}

	static void RequestContent()
	{
		// Prevents overlapping requests; the success or failure callback clears the flag.
		if(Request == true) return;
		Request = true;
		if(Placement != null) Placement.RequestContent();
	}

	void HandleOnRequestSuccess(TJPlacement placement)
	{
		Request = false;
		// A wall asked for while no content was ready opens as soon as content arrives.
		if(Show == true)
		{
			Show = false;
			ShowWall();
		}
	}

	void HandleOnRequestFailure(TJPlacement placement, string error)
	{
		Request = false;
	}

	public static void ShowWall()
	{
		if(Placement != null)
		{
			if(Placement.IsContentReady() == true)
			{
				Placement.ShowContent();
			}else
			{
				// Remembers the pending show so HandleOnRequestSuccess can open the wall once
				// loading finishes.
				Show = true;
				RequestContent();
			}
		}
	}

	void HandleOnContentShow(TJPlacement placement)
	{
		Show = false;
		// Preloads the next content while this one is showing, so the next ShowWall can open at
		// once.
		RequestContent();
	}

	void HandleOnContentDismiss(TJPlacement placement)
	{
		// After the wall closes, the balance is fetched and converted in
		// HandleGetCurrencyBalanceResponse.
		Tapjoy.GetCurrencyBalance();
	}
	
	// This callback is triggered when the currency balance has been received from the Tapjoy server.
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
		
		// Exchange the user's whole balance into diamonds.
		ExchangeTapPointsToDiamond(balance);
	}
	
	// This callback will be triggered if Tapjoy cannot return the balance of the virtual currency.
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}
	
	
	private void ExchangeTapPointsToDiamond(int tapPoints)
	{
		// Exchange stays set until HandleSpendCurrencyResponse clears it, so balances reported in
		// the meantime are ignored.
		if(Exchange == true) return;
		// A zero or negative balance changes nothing.
		if(tapPoints > 0)
		{
			Exchange = true;
			ExchangePoints = tapPoints;
			// Diamonds are credited locally right away, without waiting for the spend response.
			Tapjoy.SpendCurrency(tapPoints);
			// Old values are kept so the log carries before and after; 10 points on 50 diamonds
			// logs 10, 50 and 60.
			int diamondPoint = SaveData.instance.data.diamondPoint;
			int tapJoyPoints = SaveData.instance.data.tapJoyPoints;
			// One tap point gives one diamond; tapJoyPoints keeps a running total of converted
			// points.
			SaveData.instance.data.diamondPoint += tapPoints;
			SaveData.instance.data.tapJoyPoints += tapPoints;
			SaveData.instance.Save();
			
			MainManager.instance.OpenTapJoyMessage(tapPoints);
			JsonOperation jo = JsonManager.Create(URL.InsertUserAction, new string[]
			{
				"device_id", Global.deviceId,
				"action_state01", tapPoints.ToString(),
				"action_state02", diamondPoint.ToString(),
				"action_state03", SaveData.instance.data.diamondPoint.ToString(),
				"user_state01", tapJoyPoints.ToString(),
				"user_state02", SaveData.instance.data.tapJoyPoints.ToString(),
				"action_category", "101",
				"app_ver", "1",
			});
			jo.Start();
		}
	}
	
	// This method is called when the user successfully exchanges virtual currency for your local in-app currency.
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
		Exchange = false;
	}
	
	// This callback will be triggered if the previous attempt to spend virtual currency has failed.
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
		if(Exchange == true)
		{
			// The tap points were not spent, so the local credit is taken back.
			SaveData.instance.data.diamondPoint -= ExchangePoints;
			SaveData.instance.data.tapJoyPoints -= ExchangePoints;
			SaveData.instance.Save();
			ExchangePoints = 0;
			Exchange = false;
		}
	}
}
