/*
 * Fills one result line on the game-over screen: in Start it picks a value from PlayerRecord by
 * CurrentType, turns it into a string and hands it to the attached text animation.
 */
using App.UI;
using UnityEngine;

namespace App.UI.GameOver
{
  /// <summary>
  /// ゲームオーバー時のリザルト文字を表示
  /// </summary>
  public class TextRecord : MonoBehaviour
  {
    /// <summary>
    /// 記録の種類
    /// </summary>
    public enum RecordTyp
    {
      Floor,
      Panel,
      Monster,
      Treasure,
      Avatar
    }
    public RecordTyp CurrentType;

    [SerializeField]
    private AnimTextRandom anim;

    void Awake() {
    }

    void Start()
    {
      var pData = App.Model.Data.PlayerRecord.Instance;
      // Stays empty if CurrentType matches no case.
      var text = string.Empty;

      switch (this.CurrentType) {
      case RecordTyp.Floor:
        // 到達したフロア数 = 最後のフロア数 - 潜り始めのフロア数
        var floorNum = pData.LastFloor - pData.StartFloor;
        // Example: starting at floor 5 and ending at floor 12 shows 7.
        text = floorNum.ToString();
        break;
      case RecordTyp.Panel:
        // 開けたパネル
        text = pData.CountOpenedPanel.ToString();
        break;
      case RecordTyp.Monster:
        // 倒したモンスター
        text = pData.CountKillMonster.ToString();
        break;
      case RecordTyp.Treasure:
        // 手に入れた宝物
        text = pData.CountGainEquipAndItem.ToString();
        break;
      case RecordTyp.Avatar:
        // 仲間にしたアバター
        text = pData.CountGainAvatar.ToString();
        break;
      }
      this.anim.displayText = text;
    }

    void Update()
    {
    }
  }
}
