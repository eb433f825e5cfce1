// Stand-in for the ad service (UnityEngine.Advertisements), not the real service: always ready;
// Show logs the placement and reports Finished at once. See shared/STANDIN.md.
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
        public static bool IsReady() => true;
        public static bool IsReady(string placementId) => true;
        public static void Show() => Show(null, null);
        public static void Show(ShowOptions showOptions) => Show(null, showOptions);

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("Advertisement.Show: " + (placementId ?? "default placement"));
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}
