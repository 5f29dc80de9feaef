/*
 * Starts the game-over background music in Start, using the file name that FileName returns for
 * Bgm.GameOver.
 */
using App.Extensions;
using App.Model.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.GameOver
{
  /// <summary>
  /// 画面生成時の音の制御
  /// </summary>
  public class SoundController : MonoBehaviour
  {
    void Awake()
    {
    }

    void Start()
    {
      BgmManager.Instance.Play(Bgm.GameOver.FileName());
    }

    void Update()
    {
    }
  }
}
