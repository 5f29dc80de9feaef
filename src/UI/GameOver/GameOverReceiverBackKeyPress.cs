/*
 * Sends the back key on the game-over screen straight to the top scene.
 */
using App.UI;
using UnityEngine;

namespace App.UI.GameOver
{
  /// <summary>
  /// キー押下のリスナ
  /// </summary>
  public class GameOverReceiverBackKeyPress : ReceiverBackKeyPress
  {
    public override void Press()
    {
      SceneConector.Instance.LoadScene(SceneConector.Scenes.Top);
    }
  }
}
