/*
 * Switches the camera animator between its two poses through the isOverLook flag and runs a stored
 * callback when the matching animation reports completion.
 */
using UnityEngine;

namespace App.UI.Quest
{
  public class CamerAngle : MonoBehaviour
  {
    public Animator AnimatorCameraAngle;

    private System.Action callbackRotateAnimationCompleted;
    private System.Action callbackRestoreAnimationCompleted;

    public void Rotate(System.Action callback)
    {
      this.callbackRotateAnimationCompleted = callback;
      AnimatorCameraAngle.SetBool("isOverLook", false);
    }
    public void CompletionSelectionRotateAnimated()
    {
      // Completion calls are ignored unless the flag matches the pose last requested; the callback
      // is invoked directly, so Rotate must have set it first.
      if (AnimatorCameraAngle.GetBool("isOverLook")) return;

      this.callbackRotateAnimationCompleted();
    }
    public void CompletionSelectionRestoreAnimated()
    {
      if (!AnimatorCameraAngle.GetBool("isOverLook")) return;

      this.callbackRestoreAnimationCompleted();
    }
    public void Restore(System.Action callback)
    {
      this.callbackRestoreAnimationCompleted = callback;
      AnimatorCameraAngle.SetBool("isOverLook", true);
    }
  }
}
