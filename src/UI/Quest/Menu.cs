/*
 * Drives the dungeon menu bar: tapping opens it by tweening its height from 0 to 80 and announcing
 * the screen cover, and its entries either return to the top scene or swap the bar for the
 * equipment, status or item screen. Opening animates only from height 0 and closing only from 80
 * or more. A full close hides the object and cover only after the tween ends; a close for a
 * sub-screen leaves the cover up beneath it.
 */
using UnityEngine;
using App.Observal;
using App.Model.Data;
using App.UI.Quest;

namespace App.UI.Quest
{
  public class Menu : MonoBehaviour
  {
    public MenuEquipment menuEquipment;
    public MenuStatus menuStatus;
    public MenuItem menuItem;

    private RectTransform rectTransform;
    private bool isShow;

    /// <summary>
    /// メニューが表示中かどうか
    /// </summary>
    public bool IsShow
    {
      get { return isShow; }
    }

    void Awake()
    {
      rectTransform = gameObject.GetComponent<RectTransform>();
      // Starts inactive; ShowCover reactivates it before any tween runs.
      gameObject.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// タップ時の処理
    /// </summary>
    public void OnTap()
    {
      this.isShow = true;

      ShowCover();

      // UserDataをTemporaryに反映する
      //
      // HACK:不思議と装備からステータスを呼び出すと，
      // 装備全てを装備することになっていた．
      // なのでここで更新しておく
      UserDataManager.GetInstance().SyncTemporary();

      // ヘッダーが表示されていれば表示しない
      if (rectTransform.sizeDelta.y > 0) {
        // A nonzero height means the bar is open or opening, so no second tween starts; isShow and
        // the cover are already set.
        return;
      }

      // Each step passes the interpolated height to OnUpdateMenuHeight on this object.
      var hash = iTween.Hash(
        "time", 0.3f,
        "from", 0f,
        "to", 80f,
        "onupdate", "OnUpdateMenuHeight"
      );
      iTween.ValueTo(gameObject, hash);
    }

    public void OnUpdateMenuHeight(float newvalue)
    {
      rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, newvalue);
    }
    /// <summary>
    /// Menu要素がタップされた場合の振り分け
    /// </summary>
    /// <param name="sender">タップされたメニュー要素</param>
    public void OnTapItem(MenuElement sender)
    {
      if (MenuElement.MenuItemType.BackTop == sender.ItemType) {
        // トップへ戻る
        SceneConector.Instance.LoadScene(SceneConector.Scenes.Top);
        return;
      }
      if (MenuElement.MenuItemType.Equipment == sender.ItemType) {
        // 装備表示
        if (UserDataManager.GetInstance().HasEquipment) {
          Hide(false); // カバーは重ねて表示するため，カバーを閉じない
          // 表示
          this.menuEquipment.Show();
        } else {
          // With nothing to list, a one-button notice is shown and the menu stays open.
          Dialog.Instance.SetMessageText("装備を持っていないみたいです...", Dialog.ButtonType.OkOnly);
          Dialog.Instance.Show(null);
        }
        return;
      }
      if (MenuElement.MenuItemType.Status == sender.ItemType) {
        // ステータス表示
        Hide(false); // カバーは重ねて表示するため，カバーを閉じない
        this.menuStatus.Show();
        return;
      }
      if (MenuElement.MenuItemType.Item == sender.ItemType) {
        // アイテム画面
        if (UserDataManager.GetInstance().HasItems) {
          Hide(false); // カバーは重ねて表示するため，カバーを閉じない
          this.menuItem.Show();
        } else {
          Dialog.Instance.SetMessageText("アイテムを持っていないみたいです...", Dialog.ButtonType.OkOnly);
          Dialog.Instance.Show(null);
        }
        return;
      }
    }

    /// <summary>
    /// 閉じるボタンを押下したら
    /// </summary>
    public void OnTapClose()
    {
      Hide(true);
    }

    /// <summary>
    /// メニューを閉じる際の処理
    /// </summary>
    public void Hide(bool withCover)
    {
      this.isShow = false;
      // ヘッダーが非表示になっていた場合は，表示しない
      if (rectTransform.sizeDelta.y < 80) {
        // Below 80 covers both the closed bar and one still opening; isShow is cleared but neither
        // the height nor the cover changes.
        return;
      }

      var hash = iTween.Hash(
        "time", 0.3f,
        "from", 80f,
        "to", 0f,
        "onupdate", "OnUpdateMenuHeight"
      );

      if (withCover) {
        // Only a full close reaches FinUpdateMenuHeight, which deactivates this object and hides
        // the cover once the height hits 0.
        hash.Add("oncomplete", "FinUpdateMenuHeight");
      }

      iTween.ValueTo(gameObject, hash);
    }
    /// <summary>
    /// 装備画面の移動が終わったら
    /// </summary>
    public void FinUpdateMenuHeight()
    {
      HideCover();
    }

    /// <summary>
    /// 遷移時にキャッチできるようにScreenCoverを表示する
    /// </summary>
    private void ShowCover()
    {
      gameObject.SetActive(true);
      NotificationCenter
        .GetInstance()
        .SendNotification(new Notification(Notification.Keys.ShowScreenCover, gameObject));
    }
    /// <summary>
    /// 遷移時にキャッチできるようにScreenCoverを非表示にする
    /// </summary>
    private void HideCover()
    {
      gameObject.SetActive(false);
      NotificationCenter
        .GetInstance()
        .SendNotification(new Notification(Notification.Keys.HideScreenCover, gameObject));
    }

  }
}
