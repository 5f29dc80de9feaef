/*
 * Pops up a result message, with or without an icon. A single tap after the popup ends asks the
 * PanelManager to restore the camera angle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  /// <summary>
  /// パネルをそろえた結果のメッセージ（タップで次へ：シーンでOnTapにつなぐ）
  /// </summary>
  public class ResultMessageManager : MonoBehaviour
  {
    public Text Message;
    public Image Icon;

    /// <summary>
    /// Set only when the popup of Show ends and cleared by OnTap, so a tap during the popup, or a
    /// second tap, does nothing.
    /// </summary>
    private bool isTappable = false;

    void Awake()
    {
      HideWithoutAnimation();
    }

    public void SetMessage(string text)
    {
      Message.text = text;
      Icon.gameObject.SetActive(false);
    }

    public void SetMessageAndIcon(string text, Sprite icon)
    {
      Message.text = text;
      Icon.sprite = icon;
      Icon.gameObject.SetActive(true);
    }

    public void Show(System.Action callback)
    {
      isTappable = false;
      ITweenAdapter.Instance.Popup(gameObject, (go) => {
        if (callback != null) callback();
        // Set after the callback has run, so a tap is accepted only once both have finished.
        isTappable = true;
      });
    }

    /// <summary>
    /// 表示しきったメッセージのタップ（Showごとに1回）：ダンジョンに残っているPanelManagerでカメラを戻す
    /// </summary>
    public void OnTap()
    {
      if (!isTappable) return;
      isTappable = false;
      GameObject.FindWithTag("PanelManager").GetComponent<PanelManager>().DoRestoreCameraAngle();
    }

    public void Hide()
    {
      ITweenAdapter.Instance.Dismiss(gameObject);
    }

    public void HideWithoutAnimation()
    {
      iTween.Stop(gameObject);
      // Scale zero hides the message without deactivating its object.
      transform.localScale = new Vector3(0f, 0f, 1f);
    }
  }
}
