// Stand-in for Stan's Assets' Ultimate Mobile, Android Native and iOS Native plugins: plain, no store, no network.
// Results (SA_Result); billing that connects and answers unpaid (a payment fails, a restore fails, nothing is
// owned) unless a test marks a product owned; a local player's sign-in and leaderboards; the mail form and
// native dialogs printed to the console, a dialog staying open until the host answers it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using SA.Foundation.Templates;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message) { Code = code; Message = message; }

        public int Code { get; private set; }
        public string Message { get; private set; }
        public string FullMessage { get { return Code + "::" + Message; } }
    }

    public class SA_Result
    {
        public SA_Result() { }
        public SA_Result(SA_Error error) { Error = error; }

        public SA_Error Error { get; private set; }
        public bool IsSucceeded { get { return Error == null; } }

        internal static SA_Result Fail(string message) { return new SA_Result(new SA_Error(1, message)); }
    }
}

namespace SA.Foundation.Utility
{
    public static class SA_ActionExtensions
    {
        // Invokes the action if it is not null.
        public static void SafeInvoke(this Action action)
        {
            if (action != null) action();
        }
    }
}

namespace SA.CrossPlatform.Analytics
{
    // Placeholder: src only has a using of this namespace.
    public static class UM_AnalyticsService { }
}

namespace SA.CrossPlatform.InApp
{
    public enum UM_TransactionState { Purchased, Failed, Restored }

    public interface UM_iProduct
    {
        string Id { get; }
        string PriceCurrencyCode { get; }
        long PriceInMicros { get; }
    }

    public interface UM_iTransaction
    {
        string Id { get; }
        string ProductId { get; }
        UM_TransactionState State { get; }
    }

    public interface UM_iTransactionObserver
    {
        void OnTransactionUpdated(UM_iTransaction transaction);
        void OnRestoreTransactionsComplete(SA_Result result);
    }

    class UM_Product : UM_iProduct
    {
        public UM_Product(string id) { Id = id; }
        public string Id { get; private set; }
        /// <summary>
        /// The price is fixed at 0.99 USD for every product in this stub (990000 micros, millionths
        /// of a unit), whereas the plugin reports the price and currency that the store lists for
        /// the product.
        /// </summary>
        public string PriceCurrencyCode { get { return "USD"; } }
        public long PriceInMicros { get { return 990000; } }
    }

    public class UM_Transaction : UM_iTransaction
    {
        internal UM_Transaction(string productId, UM_TransactionState state)
        {
            Id = "stand-in-transaction-" + ++UM_InAppService.TransactionCount;
            ProductId = productId;
            State = state;
        }

        public string Id { get; private set; }
        public string ProductId { get; private set; }
        public UM_TransactionState State { get; private set; }
    }

    public class UM_IOSTransaction : UM_Transaction
    {
        internal UM_IOSTransaction(string productId, UM_TransactionState state) : base(productId, state)
        {
            IosTransaction = new SA.iOS.StoreKit.ISN_SKPaymentTransaction(Id);
        }

        public SA.iOS.StoreKit.ISN_SKPaymentTransaction IosTransaction { get; private set; }
    }

    public static class UM_InAppService
    {
        // Every call received, e.g. "Connect", "AddPayment remove_ads Failed", "FinishTransaction remove_ads Failed".
        public static readonly List<string> Received = StandIn.List(() =>
        {
            Owned.Clear();
            TransactionCount = 0;
            Client = new UM_InAppClient();
        });
        internal static readonly List<UM_iProduct> Owned = new List<UM_iProduct>();
        internal static int TransactionCount;

        public static UM_InAppClient Client { get; private set; } = new UM_InAppClient();

        // For tests only: nothing in src/ or host/ may call it. Marks the product as paid for in this stand-in
        // store: a payment for it then comes back Purchased, a restore reports it Restored with success,
        // Client.Products holds it and AN_Billing.Inventory.IsProdcutPurchased(productId) is true.
        public static void TestMarkOwned(string productId)
        {
            if (!IsOwned(productId)) Owned.Add(new UM_Product(productId));
        }

        internal static bool IsOwned(string productId)
        {
            return Owned.Exists(p => p.Id == productId);
        }
    }

    public class UM_InAppClient
    {
        UM_iTransactionObserver observer;

        public bool IsConnected { get; private set; }
        // The products this player owns (the stand-in store sells nothing else).
        public List<UM_iProduct> Products { get { return new List<UM_iProduct>(UM_InAppService.Owned); } }

        public void SetTransactionObserver(UM_iTransactionObserver transactionObserver)
        {
            observer = transactionObserver;
            UM_InAppService.Received.Add("SetTransactionObserver");
        }

        public void Connect(Action<SA_Result> callback)
        {
            IsConnected = true;
            UM_InAppService.Received.Add("Connect");
            callback?.Invoke(new SA_Result());
        }

        public void AddPayment(string productId)
        {
            var paid = UM_InAppService.IsOwned(productId);
            UM_InAppService.Received.Add("AddPayment " + productId + (paid ? " Purchased" : " Failed"));
            StandIn.Show("[Store] Buy " + productId + ": " + (paid ? "purchased" : "payment declined (nothing is paid here)"));
            Report(productId, paid ? UM_TransactionState.Purchased : UM_TransactionState.Failed);
        }

        public void RestoreCompletedTransactions()
        {
            var owned = Products;
            UM_InAppService.Received.Add("RestoreCompletedTransactions " + (owned.Count > 0 ? "Restored" : "Failed"));
            StandIn.Show("[Store] Restore purchases: " + (owned.Count > 0 ? string.Join(", ", owned.Select(p => p.Id)) + " restored" : "nothing to restore"));
            foreach (var product in owned)
            {
                Report(product.Id, UM_TransactionState.Restored);
            }
            observer?.OnRestoreTransactionsComplete(owned.Count > 0 ? new SA_Result() : SA_Result.Fail("No purchases to restore"));
        }

        public void FinishTransaction(UM_iTransaction transaction)
        {
            UM_InAppService.Received.Add("FinishTransaction " + transaction.ProductId + " " + transaction.State);
        }

        void Report(string productId, UM_TransactionState state)
        {
            var transaction = Application.platform == RuntimePlatform.IPhonePlayer
                ? new UM_IOSTransaction(productId, state)
                : new UM_Transaction(productId, state);
            observer?.OnTransactionUpdated(transaction);
        }
    }
}

namespace SA.Android.Vending.Billing
{
    public static class AN_Billing
    {
        public static readonly AN_Inventory Inventory = new AN_Inventory();
    }

    public class AN_Inventory
    {
        public bool IsProdcutPurchased(string productId)
        {
            return SA.CrossPlatform.InApp.UM_InAppService.IsOwned(productId);
        }

        // Null when the product is not owned.
        public AN_Purchase GetPurchaseByProductId(string productId)
        {
            return IsProdcutPurchased(productId) ? new AN_Purchase(productId) : null;
        }
    }

    public class AN_Purchase
    {
        internal AN_Purchase(string productId) { ProductId = productId; }

        public string ProductId { get; private set; }
        /// <summary>
        /// Only productId and purchaseState are written. A Google Play purchase JSON also carries
        /// fields such as orderId, purchaseToken and purchaseTime, so code that reads those fields
        /// from this text finds nothing.
        /// </summary>
        public string OriginalJson { get { return "{\"productId\":\"" + ProductId + "\",\"purchaseState\":0}"; } }
        /// <summary>
        /// This is a fixed text, not a signature. Google Play signs the purchase JSON with the
        /// app's RSA key and returns the result in Base64, so checking this value against a public
        /// key fails here.
        /// </summary>
        public string Signature { get { return "stand-in-signature"; } }
    }
}

namespace SA.iOS.StoreKit
{
    public static class ISN_SKPaymentQueue
    {
        public static readonly ISN_SKAppStoreReceipt AppStoreReceipt = new ISN_SKAppStoreReceipt();
    }

    public class ISN_SKAppStoreReceipt
    {
        /// <summary>
        /// This is Base64 of a fixed phrase rather than the app's receipt from the App Store, so
        /// Apple's receipt check cannot validate it.
        /// </summary>
        public string AsBase64String { get { return Convert.ToBase64String(Encoding.UTF8.GetBytes("stand-in receipt")); } }
    }

    public class ISN_SKPaymentTransaction
    {
        internal ISN_SKPaymentTransaction(string transactionIdentifier) { TransactionIdentifier = transactionIdentifier; }
        public string TransactionIdentifier { get; private set; }
    }
}

namespace SA.Android.GMS.Common
{
    public static class AN_ConnectionResult
    {
        public const int SUCCESS = 0;
    }

    public static class AN_GoogleApiAvailability
    {
        /// <summary>
        /// Always reports SUCCESS in this stub. Google Play services report the device's actual
        /// state, such as a missing or outdated install.
        /// </summary>
        public static int IsGooglePlayServicesAvailable() { return AN_ConnectionResult.SUCCESS; }
    }
}

namespace SA.CrossPlatform.GameServices
{
    public enum UM_PlayerState { SignedOut, SignedIn }

    public class UM_PlayerInfo
    {
        public UM_PlayerState State { get; internal set; }
    }

    public static class UM_GameService
    {
        // Every call received, e.g. "SignIn", "SubmitScore board1 120", "SubmitScore board1 120 (signed out)", "ShowUI".
        public static readonly List<string> Received = StandIn.List(() =>
        {
            SignInClient = new UM_SignInClient();
            LeaderboardsClient = new UM_LeaderboardsClient();
        });

        public static UM_SignInClient SignInClient { get; private set; } = new UM_SignInClient();
        public static UM_LeaderboardsClient LeaderboardsClient { get; private set; } = new UM_LeaderboardsClient();
        internal static bool SignedIn { get { return SignInClient.PlayerInfo.State == UM_PlayerState.SignedIn; } }
    }

    public class UM_SignInClient
    {
        public UM_PlayerInfo PlayerInfo { get; } = new UM_PlayerInfo();

        public void SingIn(Action<SA_Result> callback)
        {
            PlayerInfo.State = UM_PlayerState.SignedIn;
            UM_GameService.Received.Add("SignIn");
            StandIn.Show("[Game services] Signed in as the local player");
            callback?.Invoke(new SA_Result());
        }
    }

    public class UM_LeaderboardsClient
    {
        // Submitted scores per leaderboard id.
        readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public void SubmitScore(string leaderboardId, long score, int context, Action<SA_Result> callback)
        {
            var signedIn = UM_GameService.SignedIn;
            UM_GameService.Received.Add("SubmitScore " + leaderboardId + " " + score + (signedIn ? "" : " (signed out)"));
            if (signedIn)
            {
                List<long> list;
                if (!scores.TryGetValue(leaderboardId ?? "", out list)) scores[leaderboardId ?? ""] = list = new List<long>();
                list.Add(score);
            }
            callback?.Invoke(signedIn ? new SA_Result() : SA_Result.Fail("Player is not signed in"));
        }

        public void ShowUI(Action<SA_Result> callback)
        {
            var signedIn = UM_GameService.SignedIn;
            UM_GameService.Received.Add("ShowUI" + (signedIn ? "" : " (signed out)"));
            if (signedIn)
            {
                StandIn.Show("[Leaderboards]" + (scores.Count == 0 ? " no scores yet" : ""));
                foreach (var board in scores)
                {
                    StandIn.Show("  " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s)));
                }
            }
            callback?.Invoke(signedIn ? new SA_Result() : SA_Result.Fail("Player is not signed in"));
        }
    }
}

namespace SA.CrossPlatform.Social
{
    public class UM_EmailDialogBuilder
    {
        internal string Subject = "", Text = "";
        internal readonly List<string> Recipients = new List<string>();

        public void SetSubject(string subject) { Subject = subject; }
        public void SetText(string text) { Text = text; }
        public void AddRecipient(string recipient) { Recipients.Add(recipient); }
    }

    public static class UM_SocialService
    {
        // Every mail form shown: "Mail To: a@b | Subject: s | Text: t".
        public static readonly List<string> Received = StandIn.List();
        public static readonly UM_SharingClient SharingClient = new UM_SharingClient();
    }

    public class UM_SharingClient
    {
        public void ShowSendMailDialog(UM_EmailDialogBuilder builder, Action<SA_Result> callback)
        {
            var form = "To: " + string.Join(", ", builder.Recipients) + " | Subject: " + builder.Subject + " | Text: " + builder.Text;
            UM_SocialService.Received.Add("Mail " + form);
            StandIn.Show("[Mail form] " + form);
            callback?.Invoke(new SA_Result());
        }
    }
}

namespace SA.CrossPlatform.UI
{
    public class UM_NativeDialogBuilder
    {
        // Every dialog shown and answered: "Show <title> | <message>", "Answer positive Yes".
        public static readonly List<string> Received = StandIn.List(() => open.Clear());
        // Shown, unanswered dialogs; the last one is on top.
        static readonly List<UM_NativeDialogBuilder> open = new List<UM_NativeDialogBuilder>();

        readonly string title, message;
        string positiveText, negativeText;
        Action onPositive, onNegative;

        public UM_NativeDialogBuilder(string title, string message) { this.title = title; this.message = message; }
        public void SetPositiveButton(string text, Action callback) { positiveText = text; onPositive = callback; }
        public void SetNegativeButton(string text, Action callback) { negativeText = text; onNegative = callback; }

        public UM_NativeDialog Build() { return new UM_NativeDialog(this); }

        // The open (top) dialog's title and message, null when no dialog is open. For tests and the host.
        public static string OpenDialogTitle { get { return open.Count == 0 ? null : open[open.Count - 1].title; } }
        public static string OpenDialogMessage { get { return open.Count == 0 ? null : open[open.Count - 1].message; } }

        // Presses the open dialog's positive or negative button: closes it and runs that button's callback.
        // False when no dialog is open.
        public static bool Answer(bool positive)
        {
            if (open.Count == 0) return false;
            var dialog = open[open.Count - 1];
            open.RemoveAt(open.Count - 1);
            var text = positive ? dialog.positiveText : dialog.negativeText;
            Received.Add("Answer " + (positive ? "positive " : "negative ") + text);
            StandIn.Show("[Dialog] pressed " + text);
            var callback = positive ? dialog.onPositive : dialog.onNegative;
            callback?.Invoke();
            return true;
        }

        internal void Open()
        {
            open.Add(this);
            Received.Add("Show " + title + " | " + message);
            StandIn.Show("[Dialog] " + (string.IsNullOrEmpty(title) ? "" : title + ": ") + message
                + (positiveText != null ? "  positive: " + positiveText : "")
                + (negativeText != null ? "  negative: " + negativeText : ""));
        }
    }

    public class UM_NativeDialog
    {
        readonly UM_NativeDialogBuilder builder;

        internal UM_NativeDialog(UM_NativeDialogBuilder builder) { this.builder = builder; }

        // Prints the dialog; it stays open until UM_NativeDialogBuilder.Answer.
        public void Show() { builder.Open(); }
    }
}
