/*
 * Displays the player's quest status menu: avatar face, name, extra points, current and max HP,
 * plus the weapon and protector panels. Show activates the object, fills every field from the
 * UserDataManager singleton through Refresh, then pops it up. Hide closes any open sub panel
 * first, plays the dismiss animation, and only when that finishes deactivates the object. SubCover
 * is active exactly while the avatar or point-editor sub panel is opened from here.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Observal;
using App.Model.Data;

namespace App.UI.Quest {
    /// <summary>
    /// クエストの状態を見るメニュー
    /// </summary>
    public class MenuStatus : MonoBehaviour {
        public Image AvatarIcon;
        public Text PlayerName;
        public Text ExtraTotal;
        public Text StaminaCurrent;
        public Text StaminaMax;
        public GameObject SubCover;
        
        
        public MenuAvatars PanelAvatars;
        public PanelPointEdit PanelEditor;
        public PanelEquipmentInfo WeaponEquipmentInfo;
        public PanelEquipmentInfo ProtectorEquipmentInfo;
        
        /// <summary>
        /// Only OnTapClode checks this flag; calling Hide directly still closes a locked menu.
        /// </summary>
        private bool locked = false;
        private bool isShow = false;
        public bool Locked {
            get { return locked; }
            set { locked = value; }
        }
        public bool IsShow {
            get { return isShow; }
        }

        /// <summary>
        /// The menu and its sub cover start hidden until Show is called.
        /// </summary>
        void Awake() {
            this.gameObject.SetActive(false);
            SubCover.SetActive(false);
        }

        void Start () {
        
        }
        
        /// <summary>
        /// Activation comes first so Refresh writes into live UI and the popup tween has a visible
        /// object to animate.
        /// </summary>
        public void Show() {
            isShow = true;
            this.gameObject.SetActive(true);
            Refresh();
            ITweenAdapter.Instance.Popup(this.gameObject);
        }

        public void Hide() {
            Hide(true);
        }
        
        /// <summary>
        /// With withCover false, the HideScreenCover notification is skipped, leaving any screen
        /// cover up.
        /// </summary>
        public void Hide(bool withCover) {
            isShow = false;
            // Sub panels and their cover are closed before the dismiss animation, so none are left
            // open over a hidden menu.
            OnTapSubCover();
            
            // Deactivation waits for the dismiss callback; deactivating earlier would cut the
            // animation off.
            ITweenAdapter.Instance.Dismiss(this.gameObject, sender=>{
                if(withCover) {
                    NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.HideScreenCover, sender));
                }
                this.gameObject.SetActive(false);
            });
        }
        
        public void Refresh() {
            UserDataManager userdata = UserDataManager.GetInstance();
            AvatarIcon.sprite = userdata.EquipAvatar.Face();
            PlayerName.text = userdata.EquipAvatar.Name;
            ExtraTotal.text = userdata.ExtraPoint.ToString();
            StaminaCurrent.text = userdata.HP.ToString();
            StaminaMax.text = userdata.MaxHP.ToString();
            
            WeaponEquipmentInfo.Setup();
            ProtectorEquipmentInfo.Setup();
        }

        /// <summary>
        /// When locked, a close tap is ignored.
        /// </summary>
        public void OnTapClode () {
            if(locked) return;
            Hide();
        }
        
        public void OnTapAvatar () {
            SubCover.SetActive(true);
            PanelAvatars.Show();
        }
        
        public void OnTapEditor () {
            SubCover.SetActive(true);
            PanelEditor.Show();
        }
        
        /// <summary>
        /// Closes both sub panels, whichever one is open, then drops the shared cover.
        /// </summary>
        public void OnTapSubCover () {
            PanelAvatars.Hide();
            PanelEditor.Hide();
            SubCover.SetActive(false);
        }
    }
}
