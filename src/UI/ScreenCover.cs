/*
 * Blocks taps while dialogs are up and shows or hides in response to cover notifications.
 * Registration happens in Awake, before the object deactivates itself, so a hidden cover still
 * receives notifications. A show may carry an Action in Args; any hide, whether notified or from a
 * tap, runs that callback once and clears it. Without a callback, tapping the cover does nothing,
 * and it stays up until a hide notification arrives.
 */
using System;
using UnityEngine;

namespace App.UI
{
    /// <summary>
    /// ダイアログ等表示されているときにタップされるのを防止する
    /// </summary>
    public class ScreenCover : MonoBehaviour
    {

        /// <summary>
        /// コールバックを設定していた場合実行する
        /// </summary>
        private System.Action callback;

        void Awake()
        {
            App.Observal.NotificationCenter.GetInstance().AddObserver(ReceiveNotification);
            // Starts hidden right after subscribing; a ShowScreenCover notification turns it back
            // on.
            gameObject.SetActive(false);
        }
        void OnDisable()
        {
        }
        void OnDestroy()
        {
            App.Observal.NotificationCenter.GetInstance().RemoveObserver(ReceiveNotification);
        }

        void ReceiveNotification(App.Observal.Notification info)
        {
            switch (info.Key)
            {
                case App.Observal.Notification.Keys.ShowScreenCover:
                    // A show with no Action in Args keeps any callback stored earlier.
                    if (info.Args is System.Action)
                    {
                        this.callback = info.Args as System.Action;
                    }
                    this.gameObject.SetActive(true);
                    break;
                case App.Observal.Notification.Keys.HideScreenCover:
                    hide();
                    break;
            }
        }

        /// <summary>
        /// コールバックを設定済みかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsSetCallback()
        {
            return this.callback != null;
        }
        
        /// <summary>
        /// この領域が表示されているあいだはTapできないのを利用したやつ
        /// </summary>
        public void OnTapView()
        {
            // A cover with no callback cannot be closed by tapping.
            if (this.callback == null) return;
            hide();
        }

        private void hide()
        {
            if (this.callback != null)
            {
                // The callback runs before it is cleared and before the object is deactivated.
                this.callback();
                this.callback = null;
            }

            this.gameObject.SetActive(false);
        }
    }
}
