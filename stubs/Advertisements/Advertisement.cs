// Stand-in for Unity Ads (UnityEngine.Advertisements): always ready; a shown video ends Finished on a
// later frame.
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
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions = null)
        {
            Debug.Log("[Ads] video shown");
            SdkLater.Run(() => showOptions?.resultCallback?.Invoke(ShowResult.Finished));
        }
    }
}
