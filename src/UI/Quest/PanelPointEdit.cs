/*
 * Lets the player spread unassigned bonus points over HP, ATK and DEF through the UserDataManager
 * singleton, then redraws the panel from that data. Every assign method is guarded by the
 * processing flag so that only one change runs at a time. Raising a stat with no points left opens
 * a dialog instead, which locks the parent menu until it is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;

namespace App.UI.Quest
{
	public class PanelPointEdit : MonoBehaviour {
		public Text ExtraPoint;
		public Text UnAssignExtraPoint;
		
		public Text HP;
		public Text ATK;
		public Text DEF;

		public MenuStatus ParentPanel;
		public Bar PlayerHP;

		/// <summary>
		/// Set on entry to each assign method and cleared on every exit path, and again when the
		/// warning dialog closes.
		/// </summary>
		private bool processing = false;
	
		/// <summary>
		/// 初期化相当
		/// </summary>
		void Awake() {
			// The panel starts hidden, and Show both reveals it and fills in its values.
			this.gameObject.SetActive(false);
		}
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		public void Show() {
			this.gameObject.SetActive(true);
			SyncStatus();
		}
		public void Hide() {
			this.gameObject.SetActive(false);
		}

		public void AssignHP(int sign) {
			if (processing)
				return;
			processing = true;

			UserDataManager userData = UserDataManager.GetInstance ();
			// Only raising is checked, so a negative sign lowers a stat without asking whether
			// points are free.
			if (sign > 0 && !userData.CanAssignExtra()) {
				showWarning();
				processing = false;
				return;
			}

			userData.AssignHPExtra(1 * sign);
			SyncStatus();
			processing = false;
		}
		public void AssignATK(int sign) {
			if (processing)
				return;
			processing = true;

			UserDataManager userData = UserDataManager.GetInstance ();
			if (sign > 0 && !userData.CanAssignExtra()) {
				showWarning();
				processing = false;
				return;
			}

			userData.AssignATKExtra(1 * sign);
			SyncStatus();
			processing = false;
		}
		public void AssignDEF(int sign) {
			if (processing)
				return;
			processing = true;

			UserDataManager userData = UserDataManager.GetInstance ();
			if (sign > 0 && !userData.CanAssignExtra()) {
				showWarning();
				processing = false;
				return;
			}

			userData.AssignDEFExtra(1 * sign);
			SyncStatus();
			processing = false;
		}

		public void AssignAuto() {
			if (processing)
				return;
			processing = true;

			UserDataManager userData = UserDataManager.GetInstance ();
			int extra = userData.UnAssignExtraPoint;
			if (extra > 0) {
				// Quotient and leftover: with 8 points, quotient is 2 and leftover is 2, giving HP
				// 3, ATK 3 and DEF 2, which sums to 8. Any leftover goes to HP first, then ATK.
				int quotient = extra / 3;
				int leftover = extra % 3;
				if (leftover == 2) {
					userData.AssignHPExtra(quotient + 1);
					userData.AssignATKExtra(quotient + 1);
					userData.AssignDEFExtra(quotient);
				} else if (leftover == 1) {
					userData.AssignHPExtra(quotient + 1);
					userData.AssignATKExtra(quotient);
					userData.AssignDEFExtra(quotient);
				} else {
					userData.AssignHPExtra(quotient);
					userData.AssignATKExtra(quotient);
					userData.AssignDEFExtra(quotient);
				}
				SyncStatus();
			}
			else {
				showWarning();
			}
			processing = false;
		}
		
		private void showWarning() {
			// Stays locked until the dialog's callback runs.
			ParentPanel.Locked = true;
			Dialog.Instance.SetMessageText ("割り振り可能なポイントがありません", Dialog.ButtonType.OkOnly);
			Dialog.Instance.Show (delegate(bool result) {
				ParentPanel.Locked = false;
				processing = false;
			});
		}

		private void SyncStatus() {
			// Reads every value back from the user data, so the display follows any change made by
			// the assign calls.
			UserDataManager userData = UserDataManager.GetInstance ();
			ExtraPoint.text = userData.ExtraPoint.ToString ();
			UnAssignExtraPoint.text = userData.UnAssignExtraPoint.ToString ();
			HP.text = userData.HPExtra.ToString ();
			ATK.text = userData.AtkExtra.ToString ();
			DEF.text = userData.DefExtra.ToString ();
			ParentPanel.Refresh();
			PlayerHP.Setup(userData.MaxHP, userData.HP);
		}
	}
}
