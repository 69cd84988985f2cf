// Own code: PresentaboxWindow, the earlier name of the present box (GiftWinodw), kept for the present categories GiftIndex compares.
/// <summary>
/// The present box's item categories. A present's presentType is also cast to
/// BuyDiamondWindow.Category when it is granted (GiftIndex.GetGiftSuccess), so the numbers are
/// that enum's.
/// </summary>
public static class PresentaboxWindow {
	public enum Category {
		Cat = (int)BuyDiamondWindow.Category.Cat,
	}
}
