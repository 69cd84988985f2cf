/*
 * Keeps a message window's text set every frame from localized entry "483", and opens and closes
 * that window. A separate call passes a tab-open request on to the furniture shop window.
 */
using UnityEngine;

public class FeelingCheckWindow : MonoBehaviour {

	[SerializeField]
	private MessageWindow messageWindow;
	
	public ShopWindow furnitureShopWindow;
	
	private void Update() {
		if (messageWindow != null) {
			messageWindow.text = LocalizationCustom.Get("483", LocalizationCustom.LocalizeType.Normal);
		}
	}
	public void OpenWindow() {
		if (messageWindow != null) {
			messageWindow.Open();
		}
	}
	public void CloseWindow() {
		// The cat item-check counter is reset before the null check, so closing clears it even
		// when no message window is assigned.
		CatManager.CheckHaveItemCount = 0;
		if (messageWindow != null) {
			messageWindow.Close();
		}
	}
	public void SetTabOpen() {
		if (furnitureShopWindow == null)
			return;

		furnitureShopWindow.SetTabOpen();
	}
}
