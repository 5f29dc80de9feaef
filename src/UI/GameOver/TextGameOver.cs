/*
 * Moves the game-over title up to local y 330 when the screen starts, then fires CallbackFin. The
 * move is a value tween whose updates come back through OnUpdatePositionY, which rewrites only y
 * on the cached RectTransform.
 */
using App.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App.UI.GameOver
{
  /// <summary>
  /// ゲームオーバー文字
  /// </summary>
  public class TextGameOver : MonoBehaviour
  {
    /// <summary>
    /// アバターを持つゲームオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject owner;

    /// <summary>
    /// 完了時に呼ぶメソッド
    /// </summary>
    [SerializeField]
    public UnityEvent CallbackFin;

    private RectTransform rectTransform;

    void Awake()
    {
      // Cached in Awake because the tween started in Start reads it immediately.
      rectTransform = gameObject.GetComponent<RectTransform>();
    }

    void Start()
    {
      MoveTop();
    }

    void Update()
    {
    }

    /// <summary>
    /// 演出：文字を上部に移動
    /// </summary>
    public void MoveTop()
    {
      // Starts 0.5 s after Start and lasts 0.5 s, so CallbackFin fires about 1 s in; easeInOutBack
      // overshoots at both ends.
      ITweenAdapter.Instance.Run(
        ITweenAdapter.RunType.ValueTo,
        gameObject,
        iTween.Hash(
          "delay", 0.5f,
          "time", 0.5f,
          "from", rectTransform.localPosition.y,
          "to", 330f,
          "easetype", iTween.EaseType.easeInOutBack,
          "onupdate", "OnUpdatePositionY"
        ),
        (GameObject go) =>
        {
          if (CallbackFin != null) CallbackFin.Invoke();
        }
      );
    }

    /// <summary>
    /// animatePositionYTrans.valueを受けとれないので，
    /// 位置だけ補正するメソッド
    /// </summary>
    /// <param name="newVal">新しいY座標</param>
    public void OnUpdatePositionY(float newVal)
    {
      rectTransform.localPosition = new Vector2(rectTransform.localPosition.x, newVal);
    }
  }
}
