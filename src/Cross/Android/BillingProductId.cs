// The in-house framework's product ids (Cross.Android.BillingProductId): each name is a store product id,
// as the server's sale lists and the buy buttons name them. BillingController picks the subclass's
// handlers from the name: diamondN, packageN and newpackageN by their prefix, catN grants bird N.
namespace Cross.Android
{
	public enum BillingProductId
	{
		diamond1,
		diamond2,
		diamond3,
		diamond4,
		diamond5,
		diamond6,
		lifepoint,
		unlock,
		continueticket,
		eventcontinueticket,
		starterpack,
		package1,
		package2,
		package3,
		package4,
		package5,
		package6,
		newpackage1,
		newpackage2,
		newpackage3,
		cat1,
		cat2,
		cat3,
	}
}
