/*
 * Runs a floor's pair-matching game: the player taps two panels, and if both hide the same card
 * type that card's effect runs, otherwise stamina is lost. The first instance to wake claims the
 * static slot and survives scene loads, so it stays alive across a Dungeon-to-Battle trip and
 * exits on any other scene; later duplicates rebind it to the new scene's objects through Setup
 * and destroy themselves. Each pair flows TapGameObject → confirmation (dialog and camera, or
 * immediate in skip mode) → ActionSuccess or ActionFailed → FinSelection → camera restore or a
 * scene change. Cover and death state come through NotificationCenter, and an in-progress field is
 * saved to temp storage on pause and offered back in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Observal;

namespace App.UI.Quest
{
	public class PanelManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance to run Awake; duplicates created by later scene loads refresh
		/// it through Setup and then destroy themselves.
		/// </summary>
		private static PanelManager sInstance = null;
		/// <summary>
		/// Only GameObjects with this tag are handled by TapGameObject.
		/// </summary>
		public static readonly string TagPanel = "Panel";
		public Dialog             GeneralDialog;
		public CamerAngle         CamAngle;
		/// <summary>
		/// One result board per pick: index 0 shows the first selected panel, index 1 the second.
		/// </summary>
		public ResultBoard[]      DecidedPanels;
		/// <summary>
		/// An index into this array also selects WallMaterials and FloorMaterials, so the three
		/// arrays must line up by position.
		/// </summary>
		public Panels[]           PanelsField;
		public Material[]         WallMaterials;
		/// <summary>
		/// Setup expects at least three entries (left, right, back) and fills any that are unset by
		/// looking them up by name.
		/// </summary>
		public MeshRenderer[]     Wall;
		public Material[]         FloorMaterials;
		public MeshRenderer       Ground;
		public App.Model.Object.PlayerStaminaController PlayerStaminaController; 

		[SerializeField]
		private ResultMessageManager resultMessageManager;

		/// <summary>
		/// The GameObjects picked this turn, in tap order; it holds zero to two entries and is
		/// emptied at the end of each turn.
		/// </summary>
		private List<GameObject>	selectedPanels;
		private int					currentFloor;
		private Panels				targetPanels;
		private App.Model.Database.Entities.Floor targetFloor;
		private App.Model.Data.PanelStat currentPanelStat;

		private bool   isShowCover    = false;
		private bool   isSkipAnimation = false;
		private int    loadedLevel;
		/// <summary>
		/// X rotation and Y height of each selected panel, captured before it is lifted so
		/// FinSelection can put it back; indices match selectedPanels.
		/// </summary>
		private RestoreTransForm[] restorePanels = new RestoreTransForm[2];
		/// <summary>
		/// Instance IDs of every confirmed pair, two per turn, first panel then second;
		/// OnApplicationPause reads the last two.
		/// </summary>
		private List<int>          selectionHistories;
		/// <summary>
		/// Set to the matched type in ActionSuccess and to Unknown in ActionFailed; RestoreCamAngle
		/// and OnApplicationPause branch on it.
		/// </summary>
		private App.Model.Data.FloorCard.CardTypes currentCardType;	// 前回引いたパネルを保持
		/// <summary>
		/// Set and cleared by the PlayerDeth and Reborn notifications; while true,
		/// AfterRestoreCameraAngle leaves the screen cover up.
		/// </summary>
		private bool   isPlayerDeth = false;

		public int CurrentFloor {
			get { return currentFloor; }
		}
		/// <summary>
		/// Destroys the component before its GameObject; does nothing when no instance exists.
		/// </summary>
		public static void ForceDestroy()
		{
			if (sInstance == null)
			{
				return;
			}
			Destroy(sInstance);
			Destroy(sInstance.gameObject);
		}

		void Awake()
		{
			NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);
		
			if (sInstance == null)
			{
				sInstance = this;
				// Temporary user data is cleared only when a fresh instance starts, not when a
				// duplicate arrives after a battle.
				App.Model.Data.UserDataManager.GetInstance().ClearTemporary();
				DontDestroyOnLoad(this);
				Setup();

				selectedPanels = new List<GameObject>();

				/// 現在表示しているフロア
				var sceneArgs = SceneConector.Instance.PullArgs();
				// A DungeonStep argument from the scene loader wins; otherwise the floor comes
				// from user data and is also written to the player record.
				if (sceneArgs != null && sceneArgs.ContainsKey(SceneConector.Args.DungeonStep))
				{
					currentFloor = int.Parse(sceneArgs[SceneConector.Args.DungeonStep].ToString());
				}
				else
				{
					currentFloor = App.Model.Data.UserDataManager.GetInstance().CurrentFloor;
					App.Model.Data.PlayerRecord.Instance.SetFloor(currentFloor);
				}
				// A floor of 0 from unset data is treated as the first floor.
				if (currentFloor == 0)
				{
					currentFloor = 1;
				}
				var floorTable = new App.Model.Database.Tables.Floors();
				targetFloor = floorTable.FindByStep(currentFloor);

				var table = new App.Model.Database.Tables.UserStats();
				// With no saved stat row for this floor, a FloorCardType row with Param2 "0" is
				// built in memory for PanelStat.
				var userStat = table.FindPanelByStageId(currentFloor);
				if (userStat == null)
				{
					userStat = new App.Model.Database.Entities.UserStat();
					userStat.LogType = (int) App.Model.Database.Tables.UserStats.Keys.FloorCardType;
					userStat.Param1 = currentFloor;
					userStat.Param2 = "0";
				}
				currentPanelStat = new App.Model.Data.PanelStat(userStat);

				// The field is matched by GameObject name against the floor's MapName, and the
				// match also applies that field's wall and ground materials.
				targetPanels = findTargetField(targetFloor.Cards.MapName);
				targetPanels.gameObject.SetActive(true);
				targetPanels.Refresh(targetFloor.Cards);

				targetPanels.AddClickHandler(
					(GameObject go) => {
						TapGameObject(go);
					}
				);

				NotificationCenter.GetInstance().SendNotification(
					new Notification(Notification.Keys.FindCurrentFloor,
					                 gameObject,
					                 targetFloor.Name
					                 ));
			}
			else
			{
				// A duplicate from reloading the scene rebinds the surviving instance to the new
				// scene's objects, then removes itself.
				sInstance.Setup();
				Destroy(this);
				Destroy(this.gameObject);
			}
		}

		// ダンジョンからバトルになった時は残す
		void OnLevelWasLoaded(int level)
		{
			// Remembered so OnApplicationPause can tell whether a battle is running.
			loadedLevel = level;
			// Any scene other than Dungeon or Battle ends this manager; entering either of them
			// re-announces the floor name.
			if (level != (int) SceneConector.Scenes.Dungeon && loadedLevel != (int) SceneConector.Scenes.Battle) {
				Exit();
				return;
			} else if (targetFloor != null) {
				NotificationCenter.GetInstance().SendNotification(
					new Notification(Notification.Keys.FindCurrentFloor,
					                 gameObject,
					                 targetFloor.Name
					                 ));
			}
		}
		
		public void Exit()
		{
			// Drops the field's temp save before the manager is destroyed.
			targetPanels.ClearTepmp();
			Destroy(gameObject);
		}

		void Start()
		{
			// When a temp save exists for this floor, the player chooses to restore it or discard
			// it.
			if (targetPanels.HasRestoreData(currentFloor)) {
				ShowDialog("一時保存されているデータがあります。\n続きからやりますか？", (result) => {
					if (result) {
						targetPanels.RestoreFromTemp(currentFloor);
					}
					else {
						targetPanels.ClearTepmp();
					}
				});
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{
			// Saves only when the app is pausing and the available count differs from the field's
			// total.
			if (pauseStatus && targetPanels.CountAvailable() != targetPanels.Total()) {
				if (currentCardType == App.Model.Data.FloorCard.CardTypes.Boss || currentCardType == App.Model.Data.FloorCard.CardTypes.Monster) {
					// When the last match was a monster or boss and the Battle scene is loaded,
					// the two most recent history IDs are saved, last added first; every other
					// case saves no history.
					if (loadedLevel == (int) SceneConector.Scenes.Battle) {
						var count = selectionHistories.Count;
						var history = new int[] {selectionHistories[count - 1], selectionHistories[count - 2]};
						targetPanels.SaveTemp(currentFloor, history);
					}
					else {
						targetPanels.SaveTemp(currentFloor, null);
					}
				}
				else {
					targetPanels.SaveTemp(currentFloor, null);
				}
			}
		}

		void OnDestroy()
		{
			NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
		}

		/// <summary>
		/// Rebuilds the selection history and looks up by name any scene reference that is unset,
		/// including ones that were destroyed with their scene; the result boards are also replaced
		/// whenever the array is missing or holds two entries.
		/// </summary>
		private void Setup()
		{
			selectionHistories = new List<int>();
			if (GeneralDialog == null)
			{
				GeneralDialog = GameObject.Find("DialogFor3D").GetComponent<Dialog>();
			}
			if (CamAngle == null)
			{
				CamAngle = GameObject.Find("CenterPoint").GetComponent<CamerAngle>();
			}
			if (DecidedPanels == null || DecidedPanels.Length == 2)
			{	// ダンジョン曲で変更したパネルを参照
				DecidedPanels = new ResultBoard[] {
					GameObject.Find("ResultBoardLeft").GetComponent<ResultBoard>(),
					GameObject.Find("ResultBoardRight").GetComponent<ResultBoard>()
				};
			}
			if (PlayerStaminaController == null)
			{
				PlayerStaminaController = GameObject.Find("Player").GetComponent<App.Model.Object.PlayerStaminaController>();
			}
			if (Wall[0] == null)
			{
				Wall[0] = GameObject.Find("WallLeft").GetComponent<MeshRenderer>();
			}
			if (Wall[1] == null)
			{
				Wall[1] = GameObject.Find("WallRight").GetComponent<MeshRenderer>();
			}
			if (Wall[2] == null)
			{
				Wall[2] = GameObject.Find("WallBack").GetComponent<MeshRenderer>();
			}
			if (Ground == null)
			{
				Ground = GameObject.Find("Ground").GetComponent<MeshRenderer>();
			}

			if (resultMessageManager == null)
			{
				resultMessageManager = GameObject.Find("ResultMessagePanel").GetComponent<ResultMessageManager>();
			}

			// On a rebinding call the current field is already known, so its materials are
			// reapplied to the newly found walls and ground.
			if (targetPanels != null)
			{
				ChangMaterial(System.Array.IndexOf(PanelsField, targetPanels));
			}
		}

		/// <summary>
		/// Returns the first field whose GameObject name equals fieldName, applying its materials
		/// by position; returns null when none matches.
		/// </summary>
		private Panels findTargetField(string fieldName)
		{
			var index = 0; 
			foreach (Panels field in PanelsField)
			{
				if (field.gameObject.name.Equals(fieldName))
				{
					ChangMaterial(index);
					return field;
				}
				index++;
			}
			return null;
		}

		/// <summary>
		/// index picks the same slot in both material arrays: field 1 gets WallMaterials[1] on
		/// every wall and FloorMaterials[1] on the ground.
		/// </summary>
		private void ChangMaterial(int index)
		{
			foreach(var wall in Wall)
			{
				wall.material = WallMaterials[index];
			}
			Ground.material = FloorMaterials[index];
		}

		/// <summary>
		/// Two panels make a full pair; this both blocks further taps and triggers confirmation.
		/// </summary>
		private bool IsLimit()
		{
			return selectedPanels.Count >= 2;
		}

public void TapGameObject(GameObject tappedObject)
{
  if (tappedObject.tag != TagPanel)
  {
    return;
  }

	
	// While a pair is pending, taps are ignored, so a held pair can't change until the list is
	// cleared.
	if (IsLimit())
	{
		return;
	}

	var aPanel = tappedObject.GetComponent<Panel>();
	if (aPanel == null)
	{
		return;
	}

	// Deselect
	if (selectedPanels.Contains(tappedObject))
	{
		aPanel.DeSelected();
		selectedPanels.Remove(tappedObject);
		return;
	}

	// Add
	App.Model.SEManager.Instance.Play(App.Model.Sound.SE.PanelSelect);
	selectedPanels.Add(tappedObject);
	aPanel.Selected();
	// The board at the pick's position (0 for the first pick, 1 for the second) is primed with
	// this panel's card type before anything is shown.
	DecidedPanels[selectedPanels.Count - 1].SetAnswer(aPanel.CurrentCard.CardType);

	if (IsLimit())
	{
    // The skip preference is read when the second panel is picked and then kept for the rest of
    // the turn; FinSelection, RestoreCamAngle and ConfirmMoveNextFloor all branch on it.
    isSkipAnimation = App.Model.Data.AppPrefs.GetSkipAnimation() == App.Model.Data.AppPrefs.YesNo.Yes;
		if (isSkipAnimation) {
			ConfirmSelectedPanelNonAnimation();
		}
		else {
      StartCoroutine(ShowConfirmDialog());
		}
	}
}

/// <summary>
/// Skip path: records the pair, snapshots both transforms without lifting, shows both boards in
/// turn and judges the match at once, with no dialog or camera move.
/// </summary>
private void ConfirmSelectedPanelNonAnimation()
{
	selectionHistories.Add(selectedPanels[0].gameObject.GetInstanceID());
	selectionHistories.Add(selectedPanels[1].gameObject.GetInstanceID());
	restorePanels[0] = new RestoreTransForm(selectedPanels[0].transform);
	restorePanels[1] = new RestoreTransForm(selectedPanels[1].transform);

	DecidedPanels[0].Show(() => {
		DecidedPanels[1].Show(() => {
			var answer1 = selectedPanels[0].GetComponent<Panel>().CurrentCard;
			var answer2 = selectedPanels.Count > 1 ? selectedPanels[1].GetComponent<Panel>().CurrentCard : null;
			if (answer1.CardType == answer2.CardType)
			{
				ActionSuccess(answer1.CardType);
			}
			else
			{
				ActionFailed();
			}
		});
	});
}

/// <summary>
/// Animated path: after half a second the screen is covered and the player confirms; Cancel
/// deselects both panels and uncovers.
/// </summary>
IEnumerator ShowConfirmDialog()
{
	yield return new WaitForSeconds(0.5f);

	ShowCover();
	ShowDialog("このパネルでよいですか？", (bool result) => {
		if (result)
		{
			DecidedSelectionPanel();
		}
		else
		{
			ResetPanel();
		}
	});
}

private void ResetPanel()
{
	selectedPanels.ForEach((obj) => {
		obj.GetComponent<Panel>().DeSelected();
	});
	// Emptying the list is what lets taps through again.
	selectedPanels.Clear();
	HideCover();
}

/// <summary>
/// Order matters: the camera turns first, then the first panel lifts and its board shows, then the
/// second, and only then is the answer checked.
/// </summary>
private void DecidedSelectionPanel()
{
	CamAngle.Rotate(() => {
		showDiceidedPanel(true, () => {
			showDiceidedPanel(false, () => {
				StartCoroutine(CheckAnswer());
			});
		});
	});
}

private void showDiceidedPanel(bool isFirst, System.Action callback)
{
	var index = isFirst ? 0 : 1;
	var panel =  selectedPanels[index];
	var deceidedPanel = DecidedPanels[index];

	// Captured before LiftUp moves the panel, so FinSelection restores the pose it had before
	// lifting.
	restorePanels[index] = new RestoreTransForm(panel.transform);
	panel.GetComponent<Panel>().LiftUp(() => {
		deceidedPanel.Show(callback);
	});
}

/// <summary>
/// Card data is read before the one-second pause; a pair matches when both card types are equal.
/// </summary>
IEnumerator CheckAnswer()
{
	selectionHistories.Add(selectedPanels[0].gameObject.GetInstanceID());
	selectionHistories.Add(selectedPanels[1].gameObject.GetInstanceID());

	var answer1 = selectedPanels[0].GetComponent<Panel>().CurrentCard;
	var answer2 = selectedPanels.Count > 1 ? selectedPanels[1].GetComponent<Panel>().CurrentCard : null;
	
	yield return new WaitForSeconds(1.0f);
	
	if (answer1.CardType == answer2.CardType)
	{
		ActionSuccess(answer1.CardType);
	}
	else
	{
		ActionFailed();
	}
}

private void ActionSuccess(App.Model.Data.FloorCard.CardTypes answer)
{
	currentCardType = answer;
	// Stores the opened count including this pair: with Total 12 and 8 available, it stores 12 - 8
	// + 2 = 6.
	var openedPanelCount = targetFloor.Cards.Total - targetPanels.CountAvailable();
	currentPanelStat.Set(openedPanelCount + 2);

	// Each matched type leads to one effect; a type with no branch here does nothing further.
	if (App.Model.Data.FloorCard.CardTypes.Monster == answer ||
		App.Model.Data.FloorCard.CardTypes.Boss    == answer)
	{
		// Battles go straight to the Battle scene through MoveBattleFoor instead of the message
		// and camera path.
		MoveBattleFoor(App.Model.Data.FloorCard.CardTypes.Boss == answer);
	}
	else if (App.Model.Data.FloorCard.CardTypes.Cure == answer)
	{
		CureHP();
	}
	else if (App.Model.Data.FloorCard.CardTypes.Search == answer)
	{
		SearchDungeon();
	}
	else if (App.Model.Data.FloorCard.CardTypes.Trap == answer)
	{
		ExecuteTrap();
	}
	else if (App.Model.Data.FloorCard.CardTypes.Treasure == answer)
	{
		ShowTreasurePanel();
	}
	else if (App.Model.Data.FloorCard.CardTypes.Next == answer)
	{
		ConfirmMoveNextFloor();
	}
}

private void ActionFailed()
{
	// Resetting to Unknown makes RestoreCamAngle turn the camera back; the floor's DamageFailed is
	// applied before the panels are returned unmatched.
	currentCardType = App.Model.Data.FloorCard.CardTypes.Unknown;
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.FailedPanels,
		                 gameObject
		                 ));
	PlayerStaminaController.Damage(targetFloor.Cards.DamageFailed, (currentStamina) => {
		StartCoroutine(FinSelection(false, RestoreCamAngle));
	});
}

/// <summary>
/// Heals by the full MaxHP, then finishes the turn as a match.
/// </summary>
private void CureHP()
{
	App.Model.Data.PlayerRecord.Instance.AddOpenedPanelCount(2); // 2回めくっている
	resultMessageManager.SetMessage("HP全回復！！");
	resultMessageManager.Show(() => {
		PlayerStaminaController.Cure(App.Model.Data.UserDataManager.GetInstance().MaxHP, (currentStamina) => {
			StartCoroutine(FinSelection(true, RestoreCamAngle));
		});
	});
}

private void SearchDungeon()
{
	// The same value is added to user data and shown in the message.
	int extraPoints = 3;
	App.Model.Data.UserDataManager.GetInstance().AddExtraPoint(extraPoints);
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.SuccessPanelsSearch,
		                 gameObject
		                 ));
	App.Model.Data.PlayerRecord.Instance.AddOpenedPanelCount(2); // 2回めくっている
	resultMessageManager.SetMessage("...探索中...\n\n（" + extraPoints + "p取得）");
	resultMessageManager.Show(() => {
		StartCoroutine(FinSelection(true, RestoreCamAngle));
	});
}

private void ExecuteTrap()
{
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.SuccessPanelsTrap,
		                 gameObject
		                 ));
	App.Model.Data.PlayerRecord.Instance.AddOpenedPanelCount(2); // 2回めくっている
	// Trap damage is 30% of MaxHP, truncated: MaxHP 55 gives (int)16.5 = 16.
	var damage = (int)(App.Model.Data.UserDataManager.GetInstance().MaxHP * 0.3f);
	resultMessageManager.SetMessage("トラップ発動！\n" + damage + "のダメージ！");
	resultMessageManager.Show(() => {
		PlayerStaminaController.Damage(damage, (currentStamina) => {
			StartCoroutine(FinSelection(true, RestoreCamAngle));
		});
	});
}

private void ShowTreasurePanel()
{
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.SuccessPanelsTreasure,
		                 gameObject
		                 ));
	App.Model.Data.PlayerRecord.Instance.AddOpenedPanelCount(2); // 2回めくっている
	App.Model.Data.PlayerRecord.Instance.AddGainEquipAndItemCount();

	// One random equipment is rolled from the floor, and the message lists every treasure name
	// still available there.
	var equipment = targetFloor.GetRandomEquipment();
	string names  = string.Join("、", targetFloor.GetAvailableTreasureNames());

	// Only the Ok reason adds the item, as temporary equipment; ReachLimit and AlreadyHave only
	// report what was found.
	var reason = App.Model.Data.UserDataManager.GetInstance().CanGetEquipment(equipment);
	if (reason == App.Model.Data.UserDataManager.EquipmentReason.Ok)
	{	/// 宝は装備してないと支給されない。
		App.Model.Data.UserDataManager.GetInstance().AddTemporaryEquipment(equipment);
		resultMessageManager.SetMessageAndIcon(equipment.Name + "をGETしました！！\n（取得可能：" + names + "）", equipment.Icon());
		resultMessageManager.Show(() => {
			StartCoroutine(FinSelection(true, RestoreCamAngle));
		});
	}
	else if (reason == App.Model.Data.UserDataManager.EquipmentReason.ReachLimit)
	{
		resultMessageManager.SetMessage(equipment.Name + "を発見しましたが...持ち物がいっぱいでこれ以上もてません\n（取得可能：" + names + "）");
		resultMessageManager.Show(() => {
			StartCoroutine(FinSelection(true, RestoreCamAngle));
		});
	}
	else if (reason == App.Model.Data.UserDataManager.EquipmentReason.AlreadyHave)
	{
		resultMessageManager.SetMessage(equipment.Name + "を発見しましたが...既に所持しているため破棄しました\n（取得可能：" + names + "）");
		resultMessageManager.Show(() => {
			StartCoroutine(FinSelection(true, RestoreCamAngle));
		});
	}
}

private void ConfirmMoveNextFloor()
{
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.SuccessPanelsDoor,
		                 gameObject
		                 ));
	App.Model.Data.PlayerRecord.Instance.AddOpenedPanelCount(2); // 2回めくっている
	resultMessageManager.SetMessage("扉を発見！\n次のフロアへすすみます");
	resultMessageManager.Show(() => {
		// The scene change runs from this callback only in skip mode.
		if (isSkipAnimation)
		{
			MoveNextFloor();
		}
	});
}

/// <summary>
/// Closes a turn: after 0.5 s both boards are dismissed, matched panels are hidden, every selected
/// panel is deselected and set back to its recorded X rotation and Y height, and afterFin runs one
/// second later.
/// </summary>
private IEnumerator FinSelection(bool isMatch, System.Action afterFin)
{
	yield return new WaitForSeconds(0.5f);

	foreach(var panel in DecidedPanels)
	{
		if (isSkipAnimation) {
			panel.DismissNonAnimation();
		}
		else {
			panel.Dismiss();
		}
	}

	if (isMatch)
	{
		selectedPanels.ForEach((obj) => {
			obj.SetActive(false);
		});
	}

	// index pairs each panel with the snapshot taken at the same position, so the list order must
	// not change before this point.
	var index = 0;
	selectedPanels.ForEach((obj) => {
		obj.GetComponent<Panel>().DeSelected();
		obj.transform.rotation = Quaternion.Euler(restorePanels[index].RotationX, obj.transform.eulerAngles.y, obj.transform.eulerAngles.z);
		obj.transform.position = new Vector3(obj.transform.position.x, restorePanels[index].PositionY, obj.transform.position.z);
		index++;
	});

	yield return new WaitForSeconds(1.0f);

	afterFin();
}

/// <summary>
/// In skip mode the message is hidden at once and the turn ends without moving the camera;
/// otherwise only Unknown (a mismatch) and Cure restore the camera here, and every other type
/// returns without action.
/// </summary>
private void RestoreCamAngle()
{
	if (isSkipAnimation) {
		resultMessageManager.HideWithoutAnimation();
		AfterRestoreCameraAngle();
		return;
	}

	switch(currentCardType)
	{
	case App.Model.Data.FloorCard.CardTypes.Unknown:
	case App.Model.Data.FloorCard.CardTypes.Cure:
		// 表示しないで戻す
		DoRestoreCameraAngle();
		break;
		default:
		break;
	}
}

/// <summary>
/// Hides the message, then either leaves the floor (no panels left, or a door was matched) or turns
/// the camera back and ends the turn.
/// </summary>
public void DoRestoreCameraAngle()
{
	resultMessageManager.Hide();

	if (targetPanels.CountAvailable() == 0 ||
	    currentCardType == App.Model.Data.FloorCard.CardTypes.Next)
	{
		MoveNextFloor();
	}
	else
	{
		CamAngle.Restore(() => {
			AfterRestoreCameraAngle();
		});
	}
}

private void AfterRestoreCameraAngle()
{
	// Clearing the pair re-enables taps; the cover stays up while the player is dead.
	selectedPanels.Clear();

	if (targetPanels.CountAvailable() == 0 ||
	    currentCardType == App.Model.Data.FloorCard.CardTypes.Next)
	{
		MoveNextFloor();
	}
	else
	{
		if (!isPlayerDeth)
		{
			HideCover();
		}
		NotificationCenter.GetInstance().SendNotification(
			new Notification(Notification.Keys.RestoreCamera,
			                 gameObject
			                 ));
	}
}

private void ShowDialog(string text, System.Action<bool> callback)
{
	ShowDialog(text, Dialog.ButtonType.OkCancel, callback);
}

private void ShowDialog(string text, Dialog.ButtonType buttonType, System.Action<bool> callback)
{
	GeneralDialog.SetMessageText(text, buttonType);
	GeneralDialog.Show(callback);
}

/// <summary>
/// Commits temporary user data and the next floor number before loading Dungeon; the next Awake
/// reads that floor back when no DungeonStep argument is passed.
/// </summary>
private void MoveNextFloor()
{
	var pd = App.Model.Data.UserDataManager.GetInstance();
	pd.SyncTemporary();
	pd.CurrentFloor = currentFloor + 1;

	SceneConector.Instance.LoadScene(SceneConector.Scenes.Dungeon);
	Destroy(gameObject);
}

/// <summary>
/// Finishes the turn as a match, then loads Battle with the boss or normal stage id as DungeonStep;
/// the manager survives the load through DontDestroyOnLoad.
/// </summary>
private void MoveBattleFoor(bool isBoss)
{
	StartCoroutine(FinSelection(true, () => {
		HideCover();
		selectedPanels.Clear();

		var step = isBoss ? targetFloor.BossStageId : targetFloor.StageId;
		var args = new Dictionary<SceneConector.Args, object>();
		args.Add(SceneConector.Args.DungeonStep, step);
		SceneConector.Instance.LoadScene(SceneConector.Scenes.Battle, args);
	}));
}

private void ShowCover()
{
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.ShowScreenCover,
		                 gameObject
		                 ));
}

private void HideCover()
{
	NotificationCenter.GetInstance().SendNotification(
		new Notification(Notification.Keys.HideScreenCover,
		                 gameObject
		                 ));
}

/// <summary>
/// Ignored until the stamina controller is bound; the cover flag follows the cover notifications,
/// death covers the screen, and Reborn uncovers it.
/// </summary>
public void OnReceiveNotification(Notification notice)
{
	if (PlayerStaminaController == null)
	{
		return;
	}
	if (notice.Key == Notification.Keys.ShowScreenCover)
	{
		isShowCover = true;
	}
	else if (notice.Key == Notification.Keys.HideScreenCover)
	{
		isShowCover = false;
	}
	else if (notice.Key == Notification.Keys.PlayerDeth)
	{
		ShowCover();
		isPlayerDeth = true;
	}
	else if (notice.Key == Notification.Keys.Reborn)
	{
		isPlayerDeth = false;
		HideCover();
	}
}

/// <summary>
/// Snapshot of only the two values FinSelection restores; the other axes are left as they are.
/// </summary>
private class RestoreTransForm
{
	private float rotationX;
	private float positionY;
	public RestoreTransForm(Transform transform)
	{
		rotationX = transform.eulerAngles.x;
		positionY  = transform.position.y;
	}
	public float RotationX { get{ return rotationX; } }
	public float PositionY { get{ return positionY; } }
}
}
}
