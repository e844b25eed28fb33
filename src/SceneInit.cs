using UTNotifications;
using UnityEngine;
using static GoogleMobileAds.Api.AdRequest;

public partial class SceneInit : MonoBehaviour
{
    public static bool isshowversiononmenu = false;
    public static salingway mywaytosale;
    public static bool guestmode = false;
    GoogleMobileAds.Api.InterstitialAd interstitial;
    public static string suuid;
    public static string sproviderName;
    public static string sregistrationId;
    public static bool ismaya = false;
    public GoogleAnalyticsV4 googleAnalytics;
    /// <summary>
    /// Builds whose version is below this value are forced to update; the number is compared as a
    /// float, so "1.10" would read as lower than "1.5".
    /// </summary>
    public static float forceupdate_version = 1.5f;
    private static UTNotifications.Manager.OnNotificationClickedHandler ls;
    private static UTNotifications.Manager.OnNotificationsReceivedHandler lt;  

    /// <summary>
    /// Instance flag that starts true, so each new scene instance begins waiting again.
    /// </summary>
    private bool waitintnoti = true;

}
