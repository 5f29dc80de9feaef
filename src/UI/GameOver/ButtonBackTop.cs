/*
 * Keeps the game-over return button invisible at scale zero until Show pops it to full size, and
 * loads the top scene when it is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.GameOver
{
  /// <summary>
  /// ゲームオーバー画面の戻るボタン
  /// </summary>
  public class ButtonBackTop : MonoBehaviour
  {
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
    /// ボタンを表示
    /// </summary>
    public void Show() {
      App.UI.ITweenAdapter.Instance.Popup(gameObject);
    }

    /// <summary>
    /// ボタンタップ時の処理
    /// </summary>
    public void OnTap() {
      SceneConector.Instance.LoadScene(SceneConector.Scenes.Top);
    }
  }
}
