// Stand-in for the analytics SDKs: Firebase (app, dependency check, Analytics), Facebook (FB), Tenjin and
// GameAnalytics (with its GA_Wrapper). Plain, no network, no keys: each initialises and records every event with
// its parameters in its Received list, e.g. "LogEvent Run_over Score=12 Total_runs=3"; Firebase's events are also
// shown in the log as "[Firebase] LogEvent ...".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        /// <summary>
        /// Returns an already completed task that is always Available, so no check runs, while
        /// Firebase checks and may try to fix Google Play services on Android.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(DependencyStatus.Available); }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        // As the SDK's dispatcher does, the continuation runs on the game's thread: here on the next frame. Its
        // exception ends up in the returned task and is also logged.
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            var done = new TaskCompletionSource<bool>();
            StandInCallbacks.Later(() =>
            {
                try
                {
                    continuation(task);
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Firebase continuation failed: " + e);
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
        public Parameter(string name, double value) { Name = name; Value = value; }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public static class FirebaseAnalytics
    {
        public static readonly List<string> Received = StandIn.List();

        public static void SetAnalyticsCollectionEnabled(bool enabled) { Received.Add("SetAnalyticsCollectionEnabled " + enabled); }
        public static void SetUserProperty(string name, string property) { Received.Add("SetUserProperty " + name + "=" + property); }
        public static void SetCurrentScreen(string screenName, string screenClass) { Received.Add("SetCurrentScreen " + screenName + " " + screenClass); }

        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = "LogEvent " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + StandIn.Str(p.Value)));
            Received.Add(line);
            StandIn.Show("[Firebase] " + line);
        }
    }
}

namespace Facebook.Unity
{
    public static class FB
    {
        public static readonly List<string> Received = StandIn.List(() => IsInitialized = false);

        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            // Initialises at once and calls onInitComplete before Init returns, while the Facebook
            // SDK finishes its initialisation asynchronously and calls back later.
            IsInitialized = true;
            Received.Add("Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Received.Add("ActivateApp"); }
    }
}

public static class Tenjin
{
    // Every call received, e.g. "Connect", "SendEvent Run_8", "Transaction remove_ads USD 1 0.99 ...".
    public static readonly List<string> Received = StandIn.List(() => instance = null);
    static BaseTenjin instance;

    public static BaseTenjin getInstance(string apiKey)
    {
        if (instance == null) instance = new BaseTenjin(apiKey);
        return instance;
    }
}

public class BaseTenjin
{
    internal BaseTenjin(string apiKey) { ApiKey = apiKey; }

    public string ApiKey { get; private set; }

    public void OptIn() { Tenjin.Received.Add("OptIn"); }
    public void OptOut() { Tenjin.Received.Add("OptOut"); }
    public void Connect() { Tenjin.Received.Add("Connect"); }
    public void SendEvent(string eventName) { Tenjin.Received.Add("SendEvent " + eventName); }
    public void SendEvent(string eventName, string eventValue) { Tenjin.Received.Add("SendEvent " + eventName + " " + eventValue); }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Tenjin.Received.Add("Transaction " + productId + " " + currencyCode + " " + quantity + " " + StandIn.Str(unitPrice)
            + " transactionId=" + transactionId + " receipt=" + receipt + " signature=" + signature);
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        // Every call received, GA_Wrapper's business events included.
        public static readonly List<string> Received = StandIn.List();

        /// <summary>
        /// Only records the call: no settings are read and the SDK does not start.
        /// </summary>
        public static void Initialize() { Received.Add("Initialize"); }
    }
}

namespace GameAnalyticsSDK.Setup
{
    // Placeholder: src only has a using of this namespace.
    public class Settings { }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static class GA_Wrapper
    {
        public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, IDictionary<string, object> fields)
        {
            GameAnalytics.Received.Add("BusinessEvent " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType + Fields(fields));
        }

        public static void AddBusinessEventWithReceipt(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string store, string signature, IDictionary<string, object> fields)
        {
            GameAnalytics.Received.Add("BusinessEvent " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType
                + " store=" + store + " receipt=" + receipt + " signature=" + signature + Fields(fields));
        }

        static string Fields(IDictionary<string, object> fields)
        {
            return fields == null ? "" : string.Concat(fields.Select(f => " " + f.Key + "=" + StandIn.Str(f.Value)));
        }
    }
}
