using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.Extensions;
using System.Runtime.InteropServices;
using App.Model.Data;

namespace App.UI.Quest
{
  [RequireComponent(typeof(Image))]
  public class ButtonShare : MonoBehaviour
  {
    public enum ShareSNS
    {
      Twitter,
      Line
    }
    [DllImport("__Internal")]
    private static extern void saveByteData(string name, byte[] bytes, int length, string callbackObjectName, string callbackMethodName);

    [SerializeField]
    private Canvas ownerCanvas;
    [SerializeField]
    private RectTransform targetRectTransform;
    [SerializeField]
    private ShareSNS snsType;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void OnClickTwitter() {
#if UNITY_EDITOR

#else
      StartCoroutine(TakeScreenShot());
#endif
    }

    public IEnumerator TakeScreenShot()
    {
      var width = Mathf.CeilToInt(this.targetRectTransform.rect.width * this.ownerCanvas.scaleFactor);
      var height = Mathf.CeilToInt(this.targetRectTransform.rect.height * this.ownerCanvas.scaleFactor);
      var x = Mathf.CeilToInt((Screen.width - width) / 2);
      var y = Mathf.CeilToInt((Screen.height - height) / 2 + (this.targetRectTransform.anchoredPosition.y * this.ownerCanvas.scaleFactor));
      var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
      yield return new WaitForEndOfFrame();
      tex.ReadPixels(new Rect(x, y, width, height), 0, 0);
      tex.Apply();

      var screenshot = tex.EncodeToPNG();
      Destroy(tex);

#if UNITY_IOS
      // iOSでプラグインから呼んでも保存できなかったため，
      // あえて DllImport を利用してネイティブメソッドを呼び出す
      saveByteData("shot.png", screenshot, screenshot.Length, gameObject.name, "done");
#elif UNITY_ANDROID
      using (AndroidJavaClass plugin = new AndroidJavaClass("xyz.landarex.StorageManager")) {
        plugin.CallStatic("saveFileByteData", "shot.png", screenshot, screenshot.Length, gameObject.name, "done");
      }
#endif
    }
    public void done(string path)
    {
      var message = string.Format(
          "いまこんな感じ {0} [Android]{1} [iOS]{2}",
          Config.ShareTag,
          Config.Url.StoreAndroid.Text(),
          App.Model.Data.AppPrefs.IsReleasedIOS() ? Config.Url.StoreIOS.Text() : "まーだ"
        );

      switch (this.snsType) {
      case ShareSNS.Line:
        shareLine(message, path);
        break;
      case ShareSNS.Twitter:
        shareTwitter(message, path);
        break;
      }
    }

    private void shareTwitter(string message, string path) {
      SWorker.SocialWorker.PostTwitter(message, path, (SWorker.SocialWorkerResult res) => {
        switch (res) {
        case SWorker.SocialWorkerResult.NotAvailable:
          SWorker.SocialWorker.CreateChooser(message, path, null);
          break;
        }
      });
    }
    private void shareLine(string message, string path) {
      SWorker.SocialWorker.PostLine(message, path, (SWorker.SocialWorkerResult res) => {
        switch (res) {
        case SWorker.SocialWorkerResult.NotAvailable:
          SWorker.SocialWorker.CreateChooser(message, path, null);
          break;
        }
      });
    }
  }
}
