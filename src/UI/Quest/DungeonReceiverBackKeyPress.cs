/*
 * Handles the back key in the dungeon by closing one open layer per press: the menu bar first,
 * then the equipment, status or item screen. Only when none is open does it load the top scene.
 */
using App.UI;
using UnityEngine;

namespace App.UI.Quest
{
  /// <summary>
  /// キー押下のリスナ
  /// </summary>
  public class DungeonReceiverBackKeyPress : ReceiverBackKeyPress
  {
    [SerializeField]
    private Menu menu;

    [SerializeField]
    private MenuEquipment menuEquipment;

    [SerializeField]
    private MenuStatus menuStatus;
    [SerializeField]
    private MenuItem menuItem;

    /// <summary>
    /// The checks run in a fixed order, so with several layers open only the first match closes.
    /// </summary>
    public override void Press()
    {
      // メニューが開いていれば，閉じる
      if (this.menu.IsShow) {
        this.menu.OnTapClose();
        return;
      }
      // メニュー内の戻る判定
      if (this.menuEquipment.IsShow) {
        this.menuEquipment.Hide(false);
        return;
      }
      if (this.menuStatus.IsShow) {
        this.menuStatus.Hide();
        return;
      }
      if (this.menuItem.IsShow) {
        this.menuItem.Hide();
        return;
      }

      // ここではメニューを開けていないので，
      // トップの画面へ遷移
      SceneConector.Instance.LoadScene(SceneConector.Scenes.Top);
    }
  }
}
