/*
 * Shows the icon and headline for a card type. Awake starts it shrunk to zero, Show pops it up and
 * then calls back, and Dismiss closes it.
 */
using App.Model.Data;
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  /// <summary>
  /// めくったパネルの結果（アイコンと見出し）を表示するボード
  /// </summary>
  public class ResultBoard : MonoBehaviour
  {
    public Image Icon;
    public Text Headline;

    void Awake()
    {
      DismissNonAnimation();
    }

    public void SetAnswer(FloorCard.CardTypes type)
    {
      Icon.sprite = FloorCard.GetImage(type);
      Headline.text = FloorCard.GetHeadline(type);
    }

    public void Show(System.Action callback)
    {
      ITweenAdapter.Instance.Popup(gameObject, (go) => {
        if (callback != null) callback();
      });
    }

    public void Dismiss()
    {
      ITweenAdapter.Instance.Dismiss(gameObject);
    }

    /// <summary>
    /// The tweens are stopped first so that none of them can grow the board again once its scale is
    /// zero.
    /// </summary>
    public void DismissNonAnimation()
    {
      iTween.Stop(gameObject);
      transform.localScale = new Vector3(0f, 0f, 1f);
    }
  }
}
