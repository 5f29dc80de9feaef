// Stand-in for Unity Ads (UnityEngine.Advertisements, an ad service): shows nothing and reports the result the host set.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>Host: the result every shown ad reports.</summary>
        public static ShowResult Result = ShowResult.Finished;

        /// <summary>Set by Initialize; a host may clear it.</summary>
        public static bool isInitialized { get; set; }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(Result);
        }
    }
}
