/*
 * Shows the result panel on the game-over screen: it begins at scale zero, pops to full size on
 * Show and fires CallbackFin once that tween ends. A tap only forwards to CallForceShow, leaving
 * the reaction to whatever is wired to it in the editor.
 */
using UnityEngine;
using UnityEngine.Events;

namespace App.UI.GameOver
{
  /// <summary>
  /// ゲームオーバー画面のリザルトパネル
  /// </summary>
  public class PanelResult : MonoBehaviour
  {
    /// <summary>
    /// 完了時に呼ぶメソッド
    /// </summary>
    [SerializeField]
    public UnityEvent CallbackFin;
    /// <summary>
    /// タップされた場合の
    /// ほかの演出が終了していない場合にくるため
    /// </summary>
    [SerializeField]
    public UnityEvent CallForceShow;

    void Awake()
    {
      // 表示前は不可視
      gameObject.transform.localScale = Vector2.zero;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// パネルを表示
    /// </summary>
    public void Show() {
      App.UI.ITweenAdapter.Instance.Popup(gameObject, (GameObject go) => {
        if (CallbackFin != null) CallbackFin.Invoke();
      });
    }

    /// <summary>
    /// ボタンタップ時の処理
    /// </summary>
    public void OnTap() {
      if (CallForceShow != null) CallForceShow.Invoke();
    }
  }
}
