// Own code: SaleType, what a bird sells for (mst_cat.sale_type, as CatStatusWindow compares it).
/// <summary>
/// mst_cat.sale_type: 1 diamonds, 2 coins (the master's numbering, the same as ORMAccessMst.ItemType).
/// </summary>
public enum SaleType
{
	Diamond = 1,
	Coin = 2,
}
