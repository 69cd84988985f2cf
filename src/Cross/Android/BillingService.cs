/*
 * Sends a purchase report as a JSON web request: it builds a flat list of alternating parameter
 * names and values, adds device, country and app-version fields from Utility, and passes the list
 * with the three callbacks to JsonManager.Create. The operation is started before it is returned
 * to the caller.
 */
using System;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

namespace Cross.Android
{
    public static class BillingService
    {
        public static JsonOperation ReflectPurchase(int? userId, string price, string orderId, string packageName, string productId, long? purchaseTime, string purchaseToken, int? int01, int? int02, int? int03, int? int04, int? int05, string string01, string string02, string string03, string string04, string string05, Action<JsonOperation> success, Action<JsonOperation> failure, Action<JsonOperation> @finally)
        {
            // The list alternates name then value, so each name Add must be followed by its value
            // Add; userId 42 yields ["userId", "42", ...].
            var parameters = new List<string>();
            // When userId is null both its name and its value are left out, not sent as an empty
            // value.
            if (userId != null)
            {
                parameters.Add("userId");
                parameters.Add(userId.ToString());
            }
            // generateId, countryCode and appVer are added on every call, whatever arguments are
            // passed.
            parameters.Add("generateId");
            parameters.Add(Utility.DeviceId);

            parameters.Add("countryCode");
            parameters.Add(Utility.CountryCodeSimOrLanguage);

            // These purchase strings are tested with IsNullOrEmpty, so an empty string is skipped,
            // unlike string01 to string05 below.
            if (!string.IsNullOrEmpty(price))
            {
                parameters.Add("price");
                parameters.Add(price);
            }
            if (!string.IsNullOrEmpty(orderId))
            {
                parameters.Add("orderId");
                parameters.Add(orderId);
            }
            if (!string.IsNullOrEmpty(packageName))
            {
                parameters.Add("packageName");
                parameters.Add(packageName);
            }
            if (!string.IsNullOrEmpty(productId))
            {
                parameters.Add("productId");
                parameters.Add(productId);
            }
            // A present purchaseTime is sent as the decimal text from ToString.
            if (purchaseTime != null)
            {
                parameters.Add("purchaseTime");
                parameters.Add(purchaseTime.ToString());
            }
            if (!string.IsNullOrEmpty(purchaseToken))
            {
                parameters.Add("purchaseToken");
                parameters.Add(purchaseToken);
            }

            parameters.Add("appVer");
            parameters.Add(Utility.VersionCode.ToString());

            // Each of int01 to int05 is sent only when it has a value.
            if (int01 != null)
            {
                parameters.Add("int01");
                parameters.Add(int01.ToString());
            }
            if (int02 != null)
            {
                parameters.Add("int02");
                parameters.Add(int02.ToString());
            }
            if (int03 != null)
            {
                parameters.Add("int03");
                parameters.Add(int03.ToString());
            }
            if (int04 != null)
            {
                parameters.Add("int04");
                parameters.Add(int04.ToString());
            }
            if (int05 != null)
            {
                parameters.Add("int05");
                parameters.Add(int05.ToString());
            }

            // Only null is tested here, so an empty string01 to string05 is still sent as a name
            // with an empty value.
            if (string01 != null)
            {
                parameters.Add("string01");
                parameters.Add(string01.ToString());
            }
            if (string02 != null)
            {
                parameters.Add("string02");
                parameters.Add(string02.ToString());
            }
            if (string03 != null)
            {
                parameters.Add("string03");
                parameters.Add(string03.ToString());
            }
            if (string04 != null)
            {
                parameters.Add("string04");
                parameters.Add(string04.ToString());
            }
            if (string05 != null)
            {
                parameters.Add("string05");
                parameters.Add(string05.ToString());
            }



            // The array keeps the order in which pairs were added above, and the three callbacks
            // are passed through unchanged.
            var json_operation = JsonManager.Create("http://billing.example:8080/BillingWeb/rest/billing/reflectPurchase", success, failure, @finally, parameters.ToArray());
            // The caller receives an operation that has already been started.
            json_operation.Start();
            return (json_operation);
        }
    }
}
