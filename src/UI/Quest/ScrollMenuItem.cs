/*
 * The item list: one row a held item, with its icon, name and count. Using one uses it up and
 * restores its Cure HP through the player's stamina controller, as the dungeon's cure does, and
 * writes that HP to the save file.
 * A row template has a Button, and children "Icon" (Image), "Name" and "Count" (Text).
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Object;

namespace App.UI.Quest {
    [RequireComponent(typeof(InfiniteScroll))]
    public class ScrollMenuItem : MonoBehaviour, IInfiniteScrollSetup {
        public PlayerStaminaController PlayerStamina;

        #region Methods
        /// <summary>
        /// 所持アイテムを表示し直す
        /// </summary>
        /// <param name="resetPosition">先頭までスクロールを戻すか</param>
        public void Refresh(bool resetPosition) {
            var rectTransform = GetComponent<RectTransform>();
            if (resetPosition) {
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, 0);
            }
            GetComponent<InfiniteScroll>().RefreshItems();
        }

        public int ItemCount() {
            return UserDataManager.GetInstance().Items.Count;
        }

        public void OnUpdateItem(int index, GameObject item) {
            UserItem userItem = UserDataManager.GetInstance().Items[index];
            item.transform.Find("Icon").GetComponent<Image>().sprite = userItem.MasterData.Icon();
            item.transform.Find("Name").GetComponent<Text>().text = userItem.MasterData.Name;
            item.transform.Find("Count").GetComponent<Text>().text = "x" + userItem.Count;
            item.GetComponent<Button>().onClick.AddListener(() => Use(userItem.MasterData));
        }

        /// <summary>
        /// アイテムを使う
        /// </summary>
        public void Use(Item item) {
            if (!UserDataManager.GetInstance().UseItem(item)) {
                return;
            }
            PlayerStamina.Cure(item.Cure, (currentStamina) => {});
            UserDataManager.GetInstance().Sync();
            Refresh(false);
        }
        #endregion
    }
}
