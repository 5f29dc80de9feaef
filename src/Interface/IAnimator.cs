namespace App.Interface
{
    /// <summary>
    /// Receives the last frame of an animation clip (sent by an animation event).
    /// </summary>
    public interface IAnimator
    {
        void OnAnimationLastFrame();
    }
}
