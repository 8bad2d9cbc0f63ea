// Stand-in for the Facebook SDK (Facebook.Unity), an analytics and sign-in service that can't be
// had here: it initialises at once, nobody is signed in, and each call is reported on the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// IsLoggedIn is always false and CurrentAccessToken always null here, where the SDK
        /// reports the signed-in user; events and purchases are only printed, never sent.
        /// </summary>
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Console.WriteLine("[facebook] init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Console.WriteLine("[facebook] activate app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[facebook] event " + logEvent + " value=" + (valueToSum?.ToString() ?? "none") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Console.WriteLine("[facebook] purchase " + logPurchase + " " + currency + Describe(parameters));
        }

        private static string Describe(Dictionary<string, object> parameters)
        {
            return parameters == null ? string.Empty : string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value));
        }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get { return null; } }
    }

    public static class AppEventName
    {
        public const string AchievedLevel = "fb_mobile_level_achieved";
    }
}
