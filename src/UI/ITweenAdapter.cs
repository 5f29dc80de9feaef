/*
 * Wraps iTween in one scene-persistent component: preset methods fill a Hashtable for common UI
 * moves and pass it to Run, which adds completion routing and calls the matching iTween function.
 * iTween reports completion by sending FinAnimation or FinAnimationWithCallback to the adapter's
 * own GameObject, and the latter unpacks the callback and tweened object that Run stored. Instance
 * finds or creates the adapter on first use, and Awake keeps only one.
 */
using System.Collections;
using UnityEngine;

namespace App.UI
{
  public class ITweenAdapter : MonoBehaviour
  {
    /// <summary>
    /// 実行するアニメーションのタイプ．
    /// </summary>
    public enum RunType {
      ScaleTo,
      MoveTo,
      FadeTo,
      RotateTo,
      ColorTo,
      ValueTo,
      MoveBy
    }

    public static ITweenAdapter Instance {
      get {
        return ITweenAdapter.GetInstance();
      }
    }

    private static ITweenAdapter sInstance;

    /// <summary>
    /// Lookup goes cached instance, then any adapter already in the scene, then a new GameObject
    /// named ITweenAdapter with the component added, so callers get an adapter even in a scene
    /// without one.
    /// </summary>
    private static ITweenAdapter GetInstance() {
      if (sInstance != null) {
        return sInstance;
      }

      sInstance = FindObjectOfType<ITweenAdapter>();

      if (sInstance == null) {
        GameObject go = new GameObject("ITweenAdapter");
        sInstance = go.AddComponent<ITweenAdapter>();
      }
      return sInstance;
    }


    /// <summary>
    /// The first adapter to wake, or the one already cached, survives scene loads; any later one
    /// destroys itself and its GameObject so a single object receives completion messages.
    /// </summary>
    void Awake() {
      if (sInstance == null || sInstance == this) {
        sInstance = this;
        DontDestroyOnLoad(this);
      } else {
        Destroy(this);
        Destroy(this.gameObject);
      }
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    public void Popup(GameObject target) {
      this.Popup(target, null);
    }
    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void Popup(GameObject target, System.Action<GameObject> callback) {
      // Grows local x and y scale to 1 over 0.5 s with an overshooting ease; suited to objects
      // that start at scale zero, such as the game-over panel and button.
      var args = iTween.Hash(
        "x", 1f,
        "y", 1f,
        "time", 0.5f,
        "islocal", true,
        "easetype", iTween.EaseType.easeOutBack
        );
      this.Run(RunType.ScaleTo, target, args, callback);
    }
    /// <summary>
    /// ポップアップ非表示
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    public void Dismiss(GameObject target) {
      this.Dismiss(target, null);
    }
    /// <summary>
    /// ポップアップ非表示
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void Dismiss(GameObject target, System.Action<GameObject> callback) {
      // The reverse of Popup: scale to 0 over a shorter 0.3 s.
      var args = iTween.Hash(
        "x", 0,
        "y", 0,
        "time", 0.3f,
        "islocal", true,
        "easetype", iTween.EaseType.easeInBack
        );
      this.Run(RunType.ScaleTo, target, args, callback);
    }
    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    public void SlideInVertical(GameObject target) {
      this.SlideInVertical(target, null);
    }
    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void SlideInVertical(GameObject target, System.Action<GameObject> callback) {
      // Moves only local y to 0 over 0.5 s, leaving x in place.
      var args = iTween.Hash(
        "y", 0f,
        "time", 0.5f,
        "islocal", true,
        "easetype", iTween.EaseType.easeOutBack
        );
      this.Run(RunType.MoveTo, target, args, callback);
    }
    /// <summary>
    /// ダイアログを上部にスライドして非表示にする
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="restorePosition">戻す位置</param>
    public void SlideOutToTop(GameObject target, Vector3 restorePosition) {
      this.SlideOutToTop(target, restorePosition, null);
    }
    /// <summary>
    /// ダイアログを上部にスライドして非表示にする
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="restorePosition">戻す位置</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void SlideOutToTop(GameObject target, Vector3 restorePosition, System.Action<GameObject> callback) {
      // Moves to restorePosition's local x and y over 0.5 s, so the direction depends on the
      // position passed.
      var args = iTween.Hash(
        "x", restorePosition.x,
        "y", restorePosition.y,
        "time", 0.5f,
        "islocal", true,
        "easetype", iTween.EaseType.easeInBack
        );
      this.Run(RunType.MoveTo, target, args, callback);
    }
    public void SlideIn(GameObject target, Vector3 position, System.Action<GameObject> callback) {
      var args = iTween.Hash(
        "x", position.x,
        "y", position.y,
        "time", 0.5f,
        "islocal", true,
        "easetype", iTween.EaseType.easeInBack
        );
      this.Run(RunType.MoveTo, target, args, callback);
    }
    /// <summary>
    /// 指定位置へスライドする
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="position">移動先の位置</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void SlideOut(GameObject target, Vector3 position, System.Action<GameObject> callback) {
      this.SlideOut(target, position, 0f, callback);
    }
    /// <summary>
    /// 指定位置へスライドする
    /// </summary>
    /// <param name="target">対象のゲームオブジェクト</param>
    /// <param name="position">移動先の位置</param>
    /// <param name="delay">待ち時間</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void SlideOut(GameObject target, Vector3 position, float delay, System.Action<GameObject> callback) {
      // A 0.3 s move that overshoots on arrival, starting after delay seconds; the overload
      // without delay passes 0.
      var args = iTween.Hash(
        "x", position.x,
        "y", position.y,
        "time", 0.3f,
        "delay", delay,
        "islocal", true,
        "easetype", iTween.EaseType.easeOutBack
        );
      this.Run(RunType.MoveTo, target, args, callback);
    }
    public void FadeOut(GameObject target, float delay, System.Action<GameObject> callback) {
      // Fades alpha to 0 over 0.5 s after delay; unlike the move presets it sets no islocal key.
      var args = iTween.Hash(
        "a", 0,
        "time", 0.5f,
        "delay", delay
      );
      this.Run(RunType.FadeTo, target, args, callback);
    }
    /// <summary>
    /// iTweenを実行する
    /// </summary>
    /// <param name="type">実行するアニメーションのパターン</param>
    /// <param name="target">Animation対象のオブジェクト</param>
    /// <param name="args">必要な引数ハッシュテーブル</param>
    /// <param name="callback">アニメーション終了後のコールバック</param>
    public void Run(RunType type, GameObject target, Hashtable args, System.Action<GameObject> callback) {
      // Run adds to the caller's table with Hashtable.Add, so args must not already hold
      // oncompletetarget, oncomplete or oncompleteparams, and one table cannot be run twice; a
      // duplicate key throws ArgumentException. Completion is sent to this adapter's GameObject,
      // not to target.
      args.Add("oncompletetarget", gameObject);
      if (callback == null) {
        args.Add("oncomplete", "FinAnimation");
      } else {
        // The callback and tweened object travel in oncompleteparams and come back as
        // FinAnimationWithCallback's argument.
        args.Add("oncomplete", "FinAnimationWithCallback");
        Hashtable hash = new Hashtable();
        hash.Add("callback", callback);
        hash.Add("sender", target);
        args.Add("oncompleteparams", hash);
      }

      switch (type) {
      case RunType.ScaleTo:
        iTween.ScaleTo(target, args);
        break;
      case RunType.MoveTo:
        iTween.MoveTo(target, args);
        break;
      case RunType.FadeTo:
        iTween.FadeTo(target, args);
        break;
      case RunType.RotateTo:
        iTween.RotateTo(target, args);
        break;
      case RunType.ColorTo:
        iTween.ColorTo(target, args);
        break;
      case RunType.ValueTo:
        iTween.ValueTo(target, args);
        break;
      case RunType.MoveBy:
        iTween.MoveBy(target, args);
        break;
      // Reached only by a value cast outside the declared RunType members.
      default:
        throw new UnityException("unknown run type..." + type);
      }
    }

    /// <summary>
    /// アニメーション終了後の処理（コールバックなし）
    /// </summary>
    public void FinAnimation() {
      // Gives the completion message a method to reach when no callback was given; with null it
      // does nothing.
      this.FinAnimationWithCallback(null);
    }
    /// <summary>
    /// アニメーション終了後に実行するコールバック
    /// </summary>
    /// <param name="args">コールバックと送信元を持つハッシュテーブル</param>
    public void FinAnimationWithCallback(Hashtable args) {
      // Invokes the stored callback with the tweened object as sender.
      if (args != null)((System.Action<GameObject>)args["callback"])((GameObject)args["sender"]);
    }
  }
}
