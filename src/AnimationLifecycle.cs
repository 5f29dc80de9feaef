/*
 * Relays two animation-end signals for its GameObject through the NotificationCenter, choosing the
 * notification key by the Animator's playback direction.
 */
using UnityEngine;
using UniRx;

namespace App {
    public class AnimationLifecycle : MonoBehaviour {
        Animator Anim;

        // Use this for initialization
        void Awake () {
            // Requires an Animator on the same GameObject; without one, Anim stays null and both
            // notify methods throw.
            Anim = gameObject.GetComponent<Animator>();
        }
        public void OnDestroy(){
            Destroy(gameObject);
        }
        public void OnNotifyFinish () {
                // Only forward playback sends FinishAnimation, and only reverse playback sends
                // FinishReverseAnimation; at speed 0 neither method sends anything.
                if(Anim.speed > 0){
                    App.Observal.NotificationCenter.GetInstance()
                        .SendNotification(new App.Observal.Notification(App.Observal.Notification.Keys.FinishAnimation, gameObject));
                }
        }

        public void OnNotifyReverseFinish () {
                if(Anim.speed < 0){
                    App.Observal.NotificationCenter.GetInstance()
                        .SendNotification(new App.Observal.Notification(App.Observal.Notification.Keys.FinishReverseAnimation,gameObject));                                                
                }
        }
    }
}
