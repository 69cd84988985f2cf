// Own code: Define, the game's shared constants.
/// <summary>
/// CatItemInputFlag: category codes of the item logs (BuyDiamondWindow.SendUserItemsData) that no
/// BuyDiamondWindow.Category names.
/// </summary>
public static class Define {
	public static class CatItemInputFlag {
		/// <summary>15 diamonds paid for a spin of the ticket roulette (TicketExchangeWindow).</summary>
		public const int ToketExchange = 74;
	}
}
