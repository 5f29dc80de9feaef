/*
 * Decides at scene start which gift the present button offers and then gives it. PrearePresent
 * compares the current timestamp with the stored login-gift and ad-gift timestamps, sets
 * currentBonusType and shows or hides the button, and OpenPresent acts on that type. The login
 * gift is given at once. The ad gift asks first, plays a video ad and gives potions only when the
 * ad reports it finished. Both gifts record their timestamp and show the item in a dialog through
 * ShowWithDialog. Prefs are synced when the object is destroyed.
 */
using UnityEngine;
using App.Model;
using App.Model.Database;
using Tables = App.Model.Database.Tables;
using App.Model.Database.Entities;
using App.Model.Data;

namespace App.UI.Top
{
public class PresentManager : MonoBehaviour
{
	
	[SerializeField]
	private GameObject buttonPresent;
	
	private Item targetItem;
	private int giveNum;
	
	[SerializeField]
	private ScreenCover cover;
	
	enum BonusType {
		None,
		Login,
		OneDay,
	}
	
	/// <summary>
	/// Set only by PrearePresent, once per scene start.
	/// </summary>
	private BonusType currentBonusType;

	void Awake()
	{
		UnityAdsManager.Instance.Prepare();
		// Hidden until PrearePresent in Start decides whether a gift is due.
		buttonPresent.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		PrearePresent();	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDestroy()
	{
		AppPrefs.Sync();
	}


	private void PrearePresent()
	{
		long now = Utils.GetTimestamp();
		// ０時更新にするのはつらいので、24hで区切るようにする
		long OneDayToTimestamp = 86400L;
		
		// 優先して、ログインボーナスがあるか
		if(now - AppPrefs.GetLoginBonusTimestamp() > OneDayToTimestamp) {
			currentBonusType = BonusType.Login;
			buttonPresent.SetActive(true);
			return;
		}
		
		// 次に広告を見れる権利があるか
		if(now - AppPrefs.GetOneDayBonusTimeStamp() > OneDayToTimestamp) {
			// 広告見れる権利ありだが、75%の確率で見れないようにする
			int ran = Random.Range(1, 5);
			// The int overload of Random.Range excludes its upper bound, so ran is 1 to 4 and only
			// 1 offers the ad, one chance in four; otherwise the button stays hidden until the
			// scene starts again.
			if(ran > 1) {
				currentBonusType = BonusType.None;
				buttonPresent.SetActive(false);
				return;
			}
			currentBonusType = BonusType.OneDay;
			buttonPresent.SetActive(true);
			return;
		}
		
		// どちらも以上であれば表示させない
		currentBonusType = BonusType.None;
		buttonPresent.SetActive(false);
	}
	
	public void OpenPresent()
	{
		switch(currentBonusType) {
		case BonusType.Login:
			PresentLoginBonus();
			break;
		case BonusType.OneDay:
			ConfirmOneDayBonus();
			break;
		// Nothing to give, so the button is simply hidden.
		case BonusType.None:
			buttonPresent.SetActive(false);
			break;
		}
	}
	
	private void PresentLoginBonus()
	{
		targetItem = ChooseItemByMaxHP();
		// The upper bound is excluded, so 1 or 2 items.
		giveNum = Random.Range(1, 3);
		UserDataManager.GetInstance().AddItem(targetItem, giveNum);
		AppPrefs.RecordLoginBonusTimestamp();
		// Disabling the Button stops further taps while the dialog is open; the object is hidden
		// once the dialog closes.
		buttonPresent.GetComponent<UnityEngine.UI.Button>().enabled = false;

		string message = "ログインボーナスとして{0}を{1}個プレゼントしました";
		message = string.Format(message, targetItem.Name, giveNum);
		Dialog dialog = Dialog.Instance;
		dialog.SetHeadlineAndIcon(message, targetItem.Icon(), Dialog.ButtonType.OkOnly);
		ShowWithDialog(dialog, (bool okCancel) => {
			buttonPresent.SetActive(false);
		});
	}
	
	private void ConfirmOneDayBonus()
	{
		Dialog dialog = Dialog.Instance;
		dialog.SetMessageText("動画広告をみて、ポーションゲット！！\n動画広告をみますか？", Dialog.ButtonType.OkCancel);
		ShowWithDialog(dialog, (bool okCancel) => {
			if(okCancel == true) {
				StartUnityAdsMovie();
			}
		});
	}

	private void StartUnityAdsMovie()
	{
		System.Action<bool> callback = (bool isFinish) => {
			// Potions are given only when the ad reports true.
			if(isFinish) {
				PresentOneDayBonus();
			}
		};

		if(UnityAdsManager.Instance.ShowAd(callback) == false) {
			Dialog dialog = Dialog.Instance;
			dialog.SetMessageText("広告の準備が完了していないようです...\n時間をおいて再度お試し下さい", Dialog.ButtonType.OkOnly);
			ShowWithDialog(dialog, null);
		}
	}
	
	private void PresentOneDayBonus()
	{
		targetItem = ChooseItemByMaxHP();
		// 3 or 4 items, the upper bound being excluded.
		giveNum = Random.Range(3, 5);
		UserDataManager.GetInstance().AddItem(targetItem, giveNum);
		AppPrefs.RecordOneDayBonusTimestamp();
		buttonPresent.GetComponent<UnityEngine.UI.Button>().enabled = false;
		
		string message = "{0}を{1}個プレゼントしました";
		message = string.Format(message, targetItem.Name, giveNum);
		Dialog dialog = Dialog.Instance;
		dialog.SetHeadlineAndIcon(message, targetItem.Icon(), Dialog.ButtonType.OkOnly);
		ShowWithDialog(dialog, (bool okCancel) => {
			buttonPresent.SetActive(false);
		});
	}
	
	private Item ChooseItemByMaxHP()
	{
		int max_hp = UserDataManager.GetInstance().MaxHP;
		Item item = null;
		Tables.Items items = new Tables.Items();
		// Tiers by MaxHP: below 300 gives item 1, 300 to 1499 gives item 2, 1500 or more gives
		// item 3; e.g. MaxHP 1200 gives item 2.
		if(max_hp < 300) {
			item = items.FindById<Item>(1);
		} else if(max_hp < 1500) {
			item = items.FindById<Item>(2);
		} else {
			item = items.FindById<Item>(3);
		}	
		return item;
	}
	
	private void ShowWithDialog(Dialog dialog, System.Action<bool> callback)
	{
		cover.gameObject.SetActive(true);
		// The cover is hidden before the callback whatever the result, so a dialog the callback
		// opens keeps it, and a null callback is allowed.
		dialog.Show((bool result) => {
			cover.gameObject.SetActive(false);
			if(callback != null) {
				callback(result);
			}
		});
	}
}
}
