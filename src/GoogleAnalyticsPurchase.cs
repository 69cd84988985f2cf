/*
 * Component with a static call taking product, price and transaction ID.
 */
using UnityEngine;

public class GoogleAnalyticsPurchase : MonoBehaviour
{

	public static void MeasureTransaction (string productName, int price, string transactionId)
	{	
		
	}
}
