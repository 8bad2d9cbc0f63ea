// Stand-in for the OneSignal push service, which can't be had here: initialising reports the app
// id it was started with; no notification ever arrives.
using System;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }

    public class UnityBuilder
    {
        internal string appID;
        internal NotificationOpened opened;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            opened = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            Console.WriteLine("[onesignal] init app id '" + appID + "'");
        }
    }
}
