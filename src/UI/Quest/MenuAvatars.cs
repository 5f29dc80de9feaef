/*
 * Shows the avatar selection screen and remembers whether the current avatar changed while it was
 * open, so that closing it runs a UserDataManager sync only when needed. The flag is set by a
 * ChangeCurrentAvatar notification and cleared on each Show.
 */
using UnityEngine;
using App.Model.Data;
using App.Observal;

namespace App.UI.Quest
{
  public class MenuAvatars : MonoBehaviour
  {
    public ScrollMenuAvatar ScrollAvatar;


    private bool isChangedAvatar;

    void Awake()
    {
      // 通知の受け取り準備
      NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);

      // The observer is registered before deactivating, so notices still arrive while hidden; the
      // reset in Show discards any that came then.
      gameObject.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnDestroy()
    {
      // 通知の受け取りを削除
      NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
    }

    /// <summary>
    /// 最初に実行するメソッド
    /// </summary>
    public void Show()
    {
      this.isChangedAvatar = false;
      gameObject.SetActive(true);
      this.ScrollAvatar.Show();
    }
    /// <summary>
    /// 通知を受け取ったとしてもFinalizeを呼ぶとエラーになるので，
    /// Hideのチェックになる．
    /// </summary>
    public void Hide()
    {
      if (isChangedAvatar) UserDataManager.GetInstance().Sync();

      gameObject.SetActive(false);
    }

    /// <summary>
    /// 通知を受け取るメソッド
    /// 
    /// アバター変更の通知を受け，アバター切り替えのフラグを上げて
    /// 完了時にユーザーデータの同期を走らせる
    /// </summary>
    /// <param name="notice">受け取った通知</param>
    public void OnReceiveNotification(Notification notice)
    {
      if(notice.Key != Notification.Keys.ChangeCurrentAvatar) {
        return;
      }
      this.isChangedAvatar = true;
    }
  }
}
