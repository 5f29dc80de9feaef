/*
 * Begin starts the base blinking and a coroutine that waits 1.8 seconds, then calls End and
 * Callback.
 */
using System.Collections;
using UnityEngine;

namespace App.UI.Quest
{
  /// <summary>
  /// テキストを一定時間点滅させて注目させ、終わったらCallbackを呼ぶ
  /// </summary>
  public class AppealText : BlinkText
  {
    public System.Action Callback;

    public override void Begin()
    {
      base.Begin();
      StartCoroutine(Finish());
    }

    IEnumerator Finish()
    {
      yield return new WaitForSeconds(1.8f);
      End();
      // Callback is read only after the wait, so one set after Begin still runs.
      if (Callback != null) Callback();
    }
  }
}
