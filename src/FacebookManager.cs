/*
 * Starts the Facebook SDK when the object wakes, reports an app activation once the SDK is ready
 * and again on each resume from pause, and gives the game three calls to log level, purchase and
 * video events. Activation always goes through FB.ActivateApp. It runs either right away or from
 * the init callback, depending on whether the SDK is already initialized.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FacebookManager : PersistentSingleton<FacebookManager>
{
    protected override void Awake()
    {
        // The base Awake runs first, so the singleton handling happens before the SDK is touched.
        base.Awake();
        StartInit();
    }

    public void StartInit()
    {
        Debug.Log(Time.realtimeSinceStartup + " Start FacebookManager with FB.IsInitialized:" + FB.IsInitialized);
        // FB.Init finishes asynchronously, so on a first start activation waits for
        // OnInitComplete. If the SDK is already up, activation happens at once.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnInitComplete);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void OnInitComplete()
    {
        string logMessage = string.Format("FacebookManager OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized);
        Debug.Log(logMessage);
        // The token exists only when a user session is present, so it is logged only in that case.
        if (AccessToken.CurrentAccessToken != null)
        {
            Debug.Log(AccessToken.CurrentAccessToken.ToString());
        }

        // Signal an app activation App Event
        FB.ActivateApp();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app came back to the foreground. Each resume is reported
        // as an activation, and the SDK is initialized first if that has not happened yet.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                FB.Init(() => { FB.ActivateApp(); });
            }
        }
    }

    public void LogCompleteLevel(string level)
    {
        var parameters = new Dictionary<string, object>();
        parameters["fb_level"] = level;
        // No value to sum is passed. The level goes in as a string parameter under "fb_level".
        FB.LogAppEvent(Facebook.Unity.AppEventName.AchievedLevel, null, parameters);
    }

    public void LogBuyItem(string package_sku, float priceAmount, string priceCurrency)
    {
        var parameters = new Dictionary<string, object>();
        parameters["mygame_packagename"] = package_sku;
        // Amount and currency go to LogPurchase directly, while the SKU rides along as an extra
        // parameter.
        FB.LogPurchase(priceAmount, priceCurrency, parameters);
    }

    public void LogCompleteViewVideo()
    {
        // A value to sum of 1 makes each completed video add one.
        FB.LogAppEvent("CompleteViewVideo", 1, null);
    }
}
