/*
 * An eagerly created singleton around Unity Ads. Prepare initializes the SDK once with the game
 * id, and ShowAd plays an ad only when one is ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace App.Model
{
    public class UnityAdsManager
    {
        UnityAdsManager () { }
        private static UnityAdsManager instance = new UnityAdsManager();
        private static readonly string UnityAdsId = "YOUR_UNITY_ADS_GAME_ID";

        public static UnityAdsManager Instance {
            get { return instance; }
        }

        public void Prepare()
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(UnityAdsId);
            }
        }
        /// <summary>
        /// Returns false without ever calling callback when no ad is ready. Otherwise it returns
        /// true at once and later calls callback with true only for a finished view, and false for
        /// a skipped or failed one.
        /// </summary>
        public bool ShowAd (System.Action<bool> callback)
        {
            if (Advertisement.IsReady())
            {
                var option = new ShowOptions();
                option.resultCallback = (result) => {
                    switch(result)
                    {
                        case ShowResult.Finished:
                            callback(true);
                            break;
                        default:
                            callback(false);
                            break;
                    }
                    
                };
                Advertisement.Show(null, option);
                return true;
            }
            return false;
        }
    }
}
