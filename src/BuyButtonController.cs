// Own code: BuyButtonController, the package offer's buy button as PackageManager holds it.
using UnityEngine;

/// <summary>
/// The buy button of PackageManager's package offer. PackageManager only keeps the reference;
/// the purchase itself runs in its BillingControllerCustom, so no file calls a member of this.
/// </summary>
public class BuyButtonController : MonoBehaviour
{
}
