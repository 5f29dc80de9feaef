/*
 * Starts the dungeon music through the shared BgmManager when the scene starts.
 */
using App.Extensions;
using App.Model.Sound;
using UnityEngine;

namespace App.UI.Quest
{
  /// <summary>
  /// 画面生成時の音の制御
  /// </summary>
  public class SoundController : MonoBehaviour
  {
    void Start()
    {
      BgmManager.Instance.Play(Bgm.Dungeon.FileName());
    }
  }
}
