namespace ObveZa.ORM {
	/// <summary>
	/// The framework's record of what a user did with an item, sent with a user action.
	/// </summary>
	public class ORMAccess {
		public enum TransactionType {
			Sell,
		}
	}
}
