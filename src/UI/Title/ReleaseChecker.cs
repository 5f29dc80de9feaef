/*
 * Records a released flag in AppPrefs once, at startup. On Android it fetches a fixed store page
 * and sets the flag if the STATUS header has no "404"; on any other platform it sets the flag
 * directly.
 */
using UnityEngine;
using System.Collections;
using App.Model.Data;

namespace App.UI.Title
{
    public class ReleaseChecker : MonoBehaviour
    {
        void Awake()
        {

        }

        void Start()
        {
            // Once the flag is saved, no later start checks again.
            if (AppPrefs.IsReleasedIOS() == false)
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        {
                            StartCoroutine(Check());
                            break;
                        }
                    default:
						AppPrefs.ReleasedIOS();
                        break;
                }
            }
        }

        void Update()
        {
        }

        void OnDestroy()
        {
        }


        IEnumerator Check()
        {
            var www = new WWW("https://itunes.apple.com/us/app/mekutte-tan-suo-shen-jing/id1079243618?l=ja&ls=1&mt=8");
            yield return www;
            var headers = www.responseHeaders;
            // Without a STATUS header, the flag is left unset and the check runs again on the next
            // start.
            if (headers.ContainsKey("STATUS") == true)
            {
                var value = headers["STATUS"];
                if (value.IndexOf("404") < 0)
                {
                    AppPrefs.ReleasedIOS();
                }
            }
        }
    }
}
