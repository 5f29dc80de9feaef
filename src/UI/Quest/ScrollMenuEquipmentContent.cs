/*
 * The equipment list: one row a piece the player owns, with its icon, name and ATK (weapon) or DEF
 * (protector). Tapping a row equips it by its Kind; the equipped pieces' rows can't be tapped.
 * A row template has a Button, and children "Icon" (Image), "Name" and "Value" (Text).
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;
using App.Model.Database.Entities;

namespace App.UI.Quest {
    [RequireComponent(typeof(InfiniteScroll))]
    public class ScrollMenuEquipmentContent : MonoBehaviour, IInfiniteScrollSetup {

        void OnEnable() {
            GetComponent<InfiniteScroll>().RefreshItems();
        }

        #region Methods
        public int ItemCount() {
            return UserDataManager.GetInstance().Equipments.Count;
        }

        public void OnUpdateItem(int index, GameObject item) {
            UserDataManager userData = UserDataManager.GetInstance();
            Equipment equipment = userData.Equipments[index];
            bool isWeapon = equipment.Type == Equipment.Kind.Weapon;
            item.transform.Find("Icon").GetComponent<Image>().sprite = equipment.Icon();
            item.transform.Find("Name").GetComponent<Text>().text = equipment.Name;
            item.transform.Find("Value").GetComponent<Text>().text = isWeapon ? "ATK +" + equipment.ATK : "DEF +" + equipment.DEF;

            var button = item.GetComponent<Button>();
            button.interactable = equipment != (isWeapon ? userData.Weapon : userData.Protector);
            button.onClick.AddListener(() => Equip(equipment));
        }

        /// <summary>
        /// 武器・防具を装備する
        /// </summary>
        public void Equip(Equipment equipment) {
            UserDataManager.GetInstance().Equip(equipment);
            GetComponent<InfiniteScroll>().RefreshItems();
        }
        #endregion
    }
}
