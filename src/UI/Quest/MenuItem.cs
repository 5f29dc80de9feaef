/*
 * Drives the item pop-up, which Awake deactivates at start and which is shown and hidden through
 * tweens. IsShow tracks the requested state from the start of each call rather than the end of the
 * animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using App.Observal;


namespace App.UI.Quest {
    public class MenuItem : MonoBehaviour {
        public InfiniteScroll infiniteScroll;
        public ScrollMenuItem MenuItemScroll;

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
            // The list is refreshed after activation and before the pop-up tween, so the panel
            // animates in with current contents.
            MenuItemScroll.Refresh(true);
            ITweenAdapter.Instance.Popup(this.gameObject);
        }

        public void Hide() {
            isShow = false;
            // As with the equipment panel, the object is deactivated and the cover removed only
            // once the dismiss tween completes.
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
