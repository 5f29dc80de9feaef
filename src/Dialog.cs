/*
 * Runs one reusable modal dialog that slides into view, shows text, a picture or a headline with
 * icon above OK/Cancel or a lone OK, and reports the choice to a callback once it has slid away.
 * Callers set content with SetMessageText, SetPictureSprite or SetHeadlineAndIcon, then call Show.
 * Multi-line messages are paged: lineCount indexes the next line, and while lines remain the
 * single button reads 次へ and advances instead of closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ダイアログ
/// </summary>
public class Dialog : MonoBehaviour
{
  // メッセージ
  public Text Message;
  // メッセージ押下用のボタン（メッセージを不可視ボタンに置き換えて判定）
  private Button MessageButton;
  // 表示方法を切り替える場合の待ち受け用
  public Image Picture;
  public Text Headline;
  public Image Icon;
  // ボタン
  public Button Ok;
  /// <summary>
  /// Ok with Cancel make the two-button layout; OkOnly replaces both and also acts as the 次へ button
  /// while pages remain.
  /// </summary>
  public Button Cancel;
  public Button OkOnly;
  // OKボタンの文言
  [SerializeField]
  private Text OkText;

  // 完了時の処理コールバック
  private Action<bool> callbackAnimationCompleted;
  // ダイアログ結果
  private bool result;
  // アニメーションの初期位置
  private Vector3 originalPosition;

  // 表示方法1
  public enum ShowType
  {
    Message,
    Image,
    HeadlineAndIcon
  }
  // 現在の設定（1つめ）
  private ShowType currentShowType;
  /// <summary>
  /// Both setters toggle child objects immediately, so assigning either property is what changes
  /// the visible layout.
  /// </summary>
  public ShowType CurrentShowType
  {
    get { return currentShowType; }
    set { currentShowType = value; this.SwitchShowDialog(value); }
  }

  // ボタン変更用
  public enum ButtonType
  {
    OkCancel,
    OkOnly
  }
  // 現在の設定（2つめ）
  private ButtonType currentButtonType;
  public ButtonType CurrentButtonType
  {
    get { return currentButtonType; }
    set { currentButtonType = value;this.SwitchButtonDialog(value); }
  }

  /// <summary>
  /// Found lazily on first read, but Awake overwrites it, so the most recently awoken Dialog wins.
  /// </summary>
  private static Dialog sInstance;
  public static Dialog Instance {
    get {
      if (sInstance == null) {
        sInstance = FindObjectOfType<Dialog>();
      }
      return sInstance;
    }
  }

  // 表示中かどうかのフラグ
  private bool isShown;

  // 複数行にわたるメッセージの場合
  private string[] lines;
  // 現在の表示位置
  private int lineCount;
  // OKテキストのオリジナル
  private string originalOkText = string.Empty;

  #region Monobehaviour

  /// <summary>
  /// Order matters: the default layout needs every child reference assigned, originalPosition is
  /// the resting spot Dismiss returns to, and originalOkText lets paging restore the label after 次へ
  /// replaces it.
  /// </summary>
  private void Awake()
  {
    // インスタンスの初期化
    sInstance = this;
    // 初期化する際は非表示の体で持っておく
    isShown = false;
    // メッセージのみ表示
    this.CurrentShowType = ShowType.Message;
    // OK・キャンセルボタンを表示
    this.CurrentButtonType = ButtonType.OkCancel;
    // 初期位置を保存しておく
    this.originalPosition = gameObject.transform.localPosition;
    // メッセージにボタンコンポーネントを追加（onClickイベントを追加するため．
    MessageButton = Message.gameObject.AddComponent<Button>();
    // メッセージ押下時のイベントを登録
    MessageButton.onClick.AddListener(
      () => {
        // メッセージの送り処理
        this.progressMessages();
      }
    );
    // ボタンは透明だが，クリックは可視と同じエフェクトが走る
    // 押下時に透明だとわかりづらくなるのでエフェクトの色を変更
    ColorBlock cb = MessageButton.colors;
    cb.pressedColor = Color.white;
    MessageButton.colors = cb;
    // オリジナルのOKテキストを保持
    originalOkText = OkText.text;
  }

  private void Start() {
    // Show never resets result; only TapOK and TapCancel set it before Dismiss.
    this.result = false;
  }

  #endregion

  #region Public Method

  /// <summary>
  /// ダイアログを表示する
  /// </summary>
  /// <param name="callback">表示後のコールバック</param>
  public void Show(Action<bool> callback)
  {
    this.callbackAnimationCompleted = callback;
    isShown = true;
    // One line leaves the ButtonType layout as it is; two or more switch to 次へ. Picture and
    // headline modes clear lines and skip this.
    if (this.lines != null && this.lines.Length > 1) DisplayNextButton();
    // ダイアログのアニメーション
    App.UI.ITweenAdapter.Instance.SlideInVertical(gameObject);
  }
  /// <summary>
  /// ダイアログを非表示にする
  /// </summary>
  public void Dismiss()
  {
    // The dialog counts as hidden, and the callback (which may be null) receives result, only when
    // the slide back finishes.
    App.UI.ITweenAdapter.Instance.SlideOutToTop(gameObject, this.originalPosition, (GameObject sender) => {
      this.isShown = false;
      if (this.callbackAnimationCompleted != null) this.callbackAnimationCompleted(this.result);
    });
  }
  /// <summary>
  /// ダイアログのテキストを変更し，表示方法とボタン数を変更する
  /// </summary>
  public void SetMessageText(string text, ButtonType type)
  {
    this.SetMessageText(new string[] { text }, type);
  }
  /// <summary>
  /// ダイアログのテキスト（複数行）を変更し，表示方法とボタン数を変更する
  /// </summary>
  public void SetMessageText(string[] lines, ButtonType type)
  {
    this.CurrentShowType = ShowType.Message;
    this.CurrentButtonType = type;
    this.lines = lines;
    this.lineCount = 0;
    // lines needs at least one entry, since lines[0] is read at once; an empty array throws
    // IndexOutOfRangeException. With three lines, lines[0] shows and lineCount becomes 1.
    this.Message.text = lines[this.lineCount++];
  }
  /// <summary>
  /// ダイアログに表示するイメージを変更し，表示方法とボタン数を変更する
  /// </summary>
  public void SetPictureSprite(Sprite s, ButtonType type)
  {
    this.CurrentShowType = ShowType.Image;
    this.CurrentButtonType = type;
    this.Picture.sprite = s;
    // Clearing lines makes TapOK close at once.
    this.lines = null;
  }
  /// <summary>
  /// ダイアログ内のheadlineとアイコンを変更し，表示方法とボタン数を変更する
  /// </summary>
  public void SetHeadlineAndIcon(string headline, Sprite s, ButtonType type)
  {
    this.CurrentShowType = ShowType.HeadlineAndIcon;
    this.CurrentButtonType = type;
    this.Headline.text = headline;
    this.Icon.sprite = s;
    this.lines = null;
  }
  /// <summary>
  /// OKボタンを押下したら
  /// </summary>
  public void TapOK()
  {
    // Three-line trace: the first tap shows lines[1], the second shows lines[2] and restores the
    // buttons, and only the third sets result and closes.
    if (this.lines != null && this.lineCount < this.lines.Length) {
      // メッセージ中のため，メッセージを繰り出してダイアログを継続する
      progressMessages();
      return;
    }
    this.result = true;
    this.Dismiss();
  }
  /// <summary>
  /// Cancelボタンを押下したら
  /// </summary>
  public void TapCancel()
  {
    // Cancel closes even with pages unread.
    this.result = false;
    this.Dismiss();
  }
  #endregion
  #region Private Method

  /// <summary>
  /// 表示する種類を変更する
  /// </summary>
  private void SwitchShowDialog(ShowType type)
  {
    switch (type) {
    case ShowType.Message:
      this.Message.gameObject.SetActive(true);
      this.Picture.gameObject.SetActive(false);
      this.Headline.gameObject.SetActive(false);
      this.Icon.gameObject.SetActive(false);
      break;
    case ShowType.Image:
      this.Message.gameObject.SetActive(false);
      this.Picture.gameObject.SetActive(true);
      this.Headline.gameObject.SetActive(false);
      this.Icon.gameObject.SetActive(false);
      break;
    case ShowType.HeadlineAndIcon:
      this.Message.gameObject.SetActive(false);
      this.Picture.gameObject.SetActive(false);
      this.Headline.gameObject.SetActive(true);
      this.Icon.gameObject.SetActive(true);
      break;
    }
  }
  /// <summary>
  /// ボタンの数や文字列を変更する
  /// </summary>
  private void SwitchButtonDialog(ButtonType type)
  {
    switch (type) {
    case ButtonType.OkCancel:
      this.Ok.gameObject.SetActive(true);
      this.Cancel.gameObject.SetActive(true);
      this.OkOnly.gameObject.SetActive(false);
      break;
    case ButtonType.OkOnly:
      this.Ok.gameObject.SetActive(false);
      this.Cancel.gameObject.SetActive(false);
      this.OkOnly.gameObject.SetActive(true);
      break;
    }
  }
  /// <summary>
  /// 「次へ」ボタンを表示する
  /// </summary>
  private void DisplayNextButton()
  {
    this.Ok.gameObject.SetActive(false);
    this.Cancel.gameObject.SetActive(false);
    this.OkOnly.gameObject.SetActive(true);
    this.OkText.text = "次へ";
  }
  // 複数行にわたるメッセージを先に進める
  private void progressMessages()
  {
    if (this.lines.Length > this.lineCount) {
      // 次の行へ
      this.Message.text = this.lines[this.lineCount++];
      // 次の行が最終行であれば「次へ」を表示返すので，
      // 表示を戻す
      if (this.lineCount >= this.lines.Length) {
        // On the last line, restore the saved label and reapply the current ButtonType, so an
        // OkCancel dialog shows both buttons for the final page.
        this.OkText.text = this.originalOkText;
        this.SwitchButtonDialog(this.currentButtonType);
      }
    }
  }
  #endregion
}
