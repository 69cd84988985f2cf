/*
 * Holds two message window references and two static pending-transaction flags shared by all
 * instances.
 */
using UnityEngine;

public class StoreKitEventListenerCustomized : 	MonoBehaviour
{
	//相手に伝えるメッセージウインドウ
	public MessageWindow         purchaseMsgDialog;
	public MessageWindow         shopDialog;
	public static	bool pendingTransactionFlag			= false;
	public static	bool pendingTransactionFirst		= true;
}
