/*
 * The avatar list: one row an avatar the player has, with its icon and name. Choosing one equips it
 * and sends ChangeCurrentAvatar.
 * A row template has a Button, and children "Icon" (Image) and "Name" (Text).
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Observal;

namespace App.UI.Quest {
    [RequireComponent(typeof(InfiniteScroll))]
    public class ScrollMenuAvatar : MonoBehaviour, IInfiniteScrollSetup {

        #region Methods
        public void Show() {
            GetComponent<InfiniteScroll>().RefreshItems();
        }

        public int ItemCount() {
            return UserDataManager.GetInstance().Avatars.Count;
        }

        public void OnUpdateItem(int index, GameObject item) {
            Avatar avatar = UserDataManager.GetInstance().Avatars[index].MasterData;
            item.transform.Find("Icon").GetComponent<Image>().sprite = avatar.Icon();
            item.transform.Find("Name").GetComponent<Text>().text = avatar.Name;
            item.GetComponent<Button>().onClick.AddListener(() => Choose(avatar));
        }

        /// <summary>
        /// アバターを装備する
        /// </summary>
        public void Choose(Avatar avatar) {
            UserDataManager.GetInstance().EquipAvatar = avatar;
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.ChangeCurrentAvatar, gameObject));
        }
        #endregion
    }
}
