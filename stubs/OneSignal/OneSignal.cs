// Stand-in for the OneSignal push service, which can't be had here: initialising reports the app
// id it was started with; no notification ever arrives.
using System;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption { Notification }

    public static OSInFocusDisplayOption inFocusDisplayType;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appID = appID };
    }

    public class UnityBuilder
    {
        internal string appID;

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            return this;
        }

        public void EndInit()
        {
            Console.WriteLine("[onesignal] init app id '" + appID + "'");
        }
    }
}
