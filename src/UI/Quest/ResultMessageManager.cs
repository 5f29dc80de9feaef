using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  /// <summary>
  /// パネルをそろえた結果のメッセージ（タップで次へ：シーンでPanelManager.DoRestoreCameraAngleにつなぐ）
  /// </summary>
  public class ResultMessageManager : MonoBehaviour
  {
    public Text Message;
    public Image Icon;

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
      ITweenAdapter.Instance.Popup(gameObject, (go) => {
        if (callback != null) callback();
      });
    }

    public void Hide()
    {
      ITweenAdapter.Instance.Dismiss(gameObject);
    }

    public void HideWithoutAnimation()
    {
      iTween.Stop(gameObject);
      transform.localScale = new Vector3(0f, 0f, 1f);
    }
  }
}
