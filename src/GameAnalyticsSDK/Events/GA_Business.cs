/*
 * Forwards purchase events to GA_Wrapper. The Google Play form adds the receipt, the signature and
 * a fixed "google_play" store name. The plain form sends only the currency, amount, item and cart
 * details with the extra fields.
 */
using GameAnalyticsSDK.Wrapper;
using System.Collections.Generic;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Business
    {
        public static void NewEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature, IDictionary<string, object> fields)
        {
            GA_Wrapper.AddBusinessEventWithReceipt(currency, amount, itemType, itemId, cartType, receipt, "google_play", signature, fields);
        }

        public static void NewEvent(string currency, int amount, string itemType, string itemId, string cartType, IDictionary<string, object> fields)
        {
            GA_Wrapper.AddBusinessEvent(currency, amount, itemType, itemId, cartType, fields);
        }
    }
}
