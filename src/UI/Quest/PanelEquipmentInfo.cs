/*
 * Shows either the weapon or the protector line of the status menu, chosen by
 * CurrentEquipmentType, using values read from the UserDataManager singleton. Setup runs once in
 * Start and again each time MenuStatus.Refresh is called. It shows the item's name and stat bonus,
 * the extra bonus, and the total.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;
using App.Observal;

namespace App.UI.Quest {
	/// <summary>
	/// 武器・防具の表示パネル
	/// </summary>
	public class PanelEquipmentInfo : MonoBehaviour {
		public enum EquipmentType {
			Weapon,//武器
			Protector//防具
		}

		/// <summary>
		/// Set per instance; MenuStatus keeps one instance of each type.
		/// </summary>
		public EquipmentType CurrentEquipmentType = EquipmentType.Weapon;
		public MenuStatus ParentPanel;
		public Text Total;
		public Image Icon;
		public Text EquipmentName;
		public Text EquipmentValue;
		public Text AtachePoint;

		private bool processing = false;

		void Awake () {
			processing = false;
		}

		void Start () {
			Setup();
		}

		void Update () {
		
		}

		/// <summary>
		/// ステータスの更新
		/// </summary>
		public void Setup () {
			// Any value other than Weapon falls through to the protector display.
			if(CurrentEquipmentType == EquipmentType.Weapon) {
				ShowWeapon();
			} else {
				ShowProtector();
			}
		}

		/// <summary>
		/// 武器情報の表示
		/// </summary>
		private void ShowWeapon () {
			UserDataManager userData = UserDataManager.GetInstance();

			// With no weapon equipped, Icon keeps whatever sprite it last had.
			if(userData.Weapon != null) {
				Icon.sprite = userData.Weapon.Icon();
				EquipmentName.text = userData.Weapon.Name;
				// Example: ATK 5 displays as "+5".
				EquipmentValue.text = "+" + userData.Weapon.ATK;
			} else {
				EquipmentName.text = "そうびしていません";
				EquipmentValue.text = "-";
			}

			ShowATKExtra();
		}

		/// <summary>
		/// 武器ボーナスの表示
		/// </summary>
		private void ShowATKExtra () {
			UserDataManager userData = UserDataManager.GetInstance();

			// An extra of zero or less shows "-" instead of "+0".
			if(userData.AtkExtra > 0) {
				AtachePoint.text = "+" + userData.AtkExtra.ToString();
			} else {
				AtachePoint.text = "-";
			}

			// The total is shown even when no weapon is equipped.
			Total.text = userData.AtkTotal.ToString();
		}

		/// <summary>
		/// 防具情報の表示
		/// </summary>
		private void ShowProtector () {
			UserDataManager userData = UserDataManager.GetInstance();

			// With no protector equipped, Icon keeps whatever sprite it last had.
			if(userData.Protector != null) {
				Icon.sprite = userData.Protector.Icon();
				EquipmentName.text = userData.Protector.Name;
				EquipmentValue.text = "+" + userData.Protector.DEF;
			} else {
				EquipmentName.text = "そうびしていません";
				EquipmentValue.text = "-";
			}

			ShowDEFExtra();
		}

		/// <summary>
		/// 防具ボーナスの表示
		/// </summary>
		private void ShowDEFExtra () {
			UserDataManager userData = UserDataManager.GetInstance();

			// Same rule as the weapon extra: zero or less shows "-".
			if(userData.DefExtra > 0) {
				AtachePoint.text = "+" + userData.DefExtra.ToString();
			} else {
				AtachePoint.text = "-";
			}
			
			Total.text = userData.DefTotal.ToString();
		}
	}
}
