/*
 * Drives the equipment pop-up, which Awake deactivates at start. Show activates it and plays the
 * pop-up tween; Hide can refresh the scroll list first, then plays the dismiss tween and
 * deactivates the panel afterwards. IsShow flips at the start of each call, so it reports the
 * requested state even while an animation is still running.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using App.Observal;
using UnityEngine.UI;

namespace App.UI.Quest {
    public class MenuEquipment : MonoBehaviour {
        public InfiniteScroll infiniteScroll;
        public ScrollMenuEquipmentContent Content;

        private bool isShow = false;
        public bool IsShow { get { return this.isShow; } }

        void Awake() {
            this.gameObject.SetActive(false);
        }

        void OnDestroy() {
        }

        #region Methods
        public void Show() {
            isShow = true;
            this.gameObject.SetActive(true);
            ITweenAdapter.Instance.Popup(this.gameObject);
        }

        public void Hide() {
            Hide(false);
        }
        public void Hide(bool doRefresh) {
            isShow = false;
            if(doRefresh) {
                infiniteScroll.RefreshItems(); //更新仪器可使用状态
            }
            // Deactivation and the HideScreenCover notification wait for the dismiss callback, so
            // the screen cover stays until the panel has animated out.
            ITweenAdapter.Instance.Dismiss(this.gameObject, (sender) => {
                this.gameObject.SetActive(false);
                NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.HideScreenCover, this.gameObject));
            });
        }
        #endregion
        #region EventListener
        public void OnTap() {
            this.Hide();
        }
        #endregion
    }
}
