// Stand-in for the Unity Ads plug-in (namespace UnityEngine.Advertisements). No ad network here:
// initialising works, no placement is ever ready (no fill) and nothing is shown.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isShowing { get { return false; } }

        public static void Initialize(string gameId, bool testMode = false)
        {
            Debug.Log("UnityAds: initialised for game " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId = null)
        {
            return false;
        }

        // Nothing is ready, so a show fails at once.
        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Debug.Log("UnityAds: nothing to show for " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
                showOptions.resultCallback(ShowResult.Failed);
        }
    }
}
