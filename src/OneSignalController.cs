/*
 * Starts the OneSignal push client with the serialized app ID and shows notifications that arrive
 * while the app is in focus as normal notifications.
 */
using UnityEngine;

public class OneSignalController : MonoBehaviour {
    [SerializeField]
    private string oneSignalID = string.Empty;

    private void Start() {
        OneSignal.StartInit(this.oneSignalID).HandleNotificationOpened(HandleNotificationOpened).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
    }
}
