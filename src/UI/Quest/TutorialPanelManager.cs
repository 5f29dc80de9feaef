/*
 * Runs the practice-floor tutorial on top of the panel-matching game, where two panels are picked
 * and resolved as a match or a miss. Awake builds a fixed practice floor and wires panel clicks
 * into TapGameObject. From there, control runs through a confirm dialog or the skip path, then
 * ActionSuccess or ActionFailed, FinSelection, RestoreCamAngle and AfterRestoreCameraAngle.
 * nextTutorialStep is a counter-driven script: each call raises tutorialStepCounter and runs one
 * step. It is advanced from dialog callbacks, animation callbacks, the public tap handlers, and
 * the end of each pair resolution. selectedPanels, restorePanels and isSkipAnimation are shared
 * across these async callbacks, so their order of use matters.
 */
using App.Model;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Model.Sound;
using App.Observal;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace App.UI.Quest
{
    /// <summary>
    /// チュートリアル用のパネル管理を行う
    /// </summary>
    public class TutorialPanelManager : MonoBehaviour
    {
        //他のUnityObjとの紐付け解決
        public Dialog GeneralDialog;
        public CamerAngle CamAngle;
        /// <summary>
        /// Result boards indexed by selection order: the first picked panel's card goes to index 0,
        /// the second to index 1.
        /// </summary>
        public ResultBoard[] DecidedPanels;
        /// <summary>
        /// Only the first entry is used; Awake makes it the target panel set.
        /// </summary>
        public Panels[] PanelsField;
        public Model.Object.PlayerStaminaController PlayerStaminaController;

        /// <summary>
        /// 選択したパネル（最大２つ
        /// </summary>
        private List<GameObject> selectedPanels;
        /// <summary>
        /// 現在のフロア数
        /// </summary>
        private int currentFloor;

        /// <summary>
        /// ターゲットとするパネル
        /// </summary>
        private Panels targetPanels;
        /// <summary>
        /// ターゲットとするフロア
        /// </summary>
        private Floor targetFloor;
        /// <summary>
        /// 現在のパネルステータス
        /// </summary>
        private PanelStat currentPanelStat;

        /// <summary>
        /// パネルのVisibleですCoverを表示中かどうか
        /// </summary>
        private bool isShowCover;

        /// <summary>
        /// 演出をスキップ（ステータスで指定した場合はfalse
        /// </summary>
        private bool isSkipAnimation;

        /// <summary>
        /// パネル・アニメーションを戻す位置の値格納
        /// パネルはそもそも消えてる可能性があるので保持しておく
        /// </summary>
        private RestoreTransForm[] restorePanels = new RestoreTransForm[2];

        /// <summary>
        /// パネルのタグ名定数
        /// </summary>
        public static readonly string TagPanel = "Panel";
		
		#region Tutorial
		[SerializeField]
		private Camera tutorialCamera; //main cameraの子要素になっているカメラ
		[SerializeField]
		private UnityEngine.EventSystems.PhysicsRaycaster tutorialCameraRaycaster;
		[SerializeField]
		private GameObject tutorialOverlayPanel;
		[SerializeField]
		private Bar tutorialStaminaBar;
		[SerializeField]
		private Blink blinkButtonMenu;
		[SerializeField]
		private BlinkText blinkTextStatus;
		[SerializeField]
		private UnityEngine.UI.Button btnEditPoint;
		[SerializeField]
		private AppealText appealTextPointLabel;
		[SerializeField]
		private AppealText appealTextPointValue;
		[SerializeField]
		private Blink blinkAvatarBG; //アバターのハイライト用のBG
		[SerializeField]
		private UnityEngine.UI.Button buttonAvatar;
		/// <summary>
		/// Current tutorial step; 0 before Start, and each nextTutorialStep call raises it before
		/// switching, so the first call runs case 1.
		/// </summary>
		private int tutorialStepCounter = 0;
		
		//次の手順へ進める
		private void nextTutorialStep()
		{
			// Values above 16 match no case, so calls after the last step do nothing.
			tutorialStepCounter += 1;
			switch (tutorialStepCounter) {
				case 1:
					ShowDialog(new[] {
						"練習フロア（チュートリアル）へようこそ！！",
						"まずは「探索のやり方」から！",
						"探索を開始すると、画面にはパネルが表示されます",
						"このパネルはタップすることでえらぶことができます",
						"２枚えらぶと、パネルがめくられて\n描かれている絵柄がそろえば、\nその書かれている内容のイベントが発生する...\n",
						"ようは、神経衰弱と同じルールです！！",
						"まぁ、やってみたほうが早いでしょう！\n「上段左」と「上段中央」のパネルを\n選択してみてください！！"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						// The cover raised by ShowDialog is lowered before the panels become
						// tappable in the next step.
						HideCover();
						nextTutorialStep();
					});
					break;
				case 2:
					// Puts the first two panels on the "Tuto" layer, which ShowTutorialOverlay
					// makes the only layer the tutorial camera draws and raycasts against.
					for (int i = 0; i < 2; ++i) {
						var panel = targetPanels.Get(i);
						panel.gameObject.layer = LayerMask.NameToLayer("Tuto");
					}
					// After the player taps both panels, the pair resolves through TapGameObject
					// and comes back here as step 3 via AfterRestoreCameraAngle.
					ShowTutorialOverlay();
					break;
				case 3:
					ShowDialog(new[] {
						"見事そろいましたね！\nそのように指示しているので\n当然といえば当然なのですけど",
						"今回は「探索」パネルでした。\nこれは特に何も起きないですが、強化ポイントをゲットできます\n強化ポイントについてはあとで説明します",
						"他にも、「モンスター」「宝箱」などがあって\n「扉」をそろえると次のフロアにすすみます",
						"ということで・・・\n運がよければ、いっぱつで「扉」をそろえて次のフロアへ！\nなんてことも！\nそれはそれで宝箱とかとれないのですけど・・・",
						"それでは、次は「上段右」と「中段右」を選んでみてください"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						HideCover();
						nextTutorialStep();
					});
					break;
				case 4:
					for (int i = 0; i < 4; ++i) {
						//最初のパネルはもうそろったので、選択できないようにしておく。tuto -> defaultにすることで
						var panel = targetPanels.Get(i);
						// Moving the already matched pair back to Default takes them out of the
						// tutorial camera's mask, so only the next two panels can be hit.
						if (i < 2) {
							panel.gameObject.layer = LayerMask.NameToLayer("Default");
						} else {
							panel.gameObject.layer = LayerMask.NameToLayer("Tuto");
						}
					}
					
					ShowTutorialOverlay();
					break;
				case 5:
					ShowDialog(new[] {
						"あらー・・・こんどはそろわなかったですね",
						"今回のようにえらんだパネルがそろわなかった場合\nHPが減ってしまいます・・・",
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						HideCover();
						nextTutorialStep();
					});
					break;
				case 6:
					// With all four panels back on Default, the tutorial camera no longer shows
					// any of them.
					for (int i = 0; i < 4; ++i) {
						//書かれている内容を見えるようにしておく
						var panel = targetPanels.Get(i);
						panel.gameObject.layer = LayerMask.NameToLayer("Default");
					}
					
					ShowCover();
					// The cover stays up while the stamina bar is highlighted, and the next step
					// starts only when its animation callback fires.
					tutorialStaminaBar.Appeal(()=>
					{
						nextTutorialStep();
					});
					break;
				case 7:
					ShowDialog(new[] {
						"確認できましたか？\nもちろんHPが0になるとゲームオーバーです",
						"ということで、ながく探索するには、\nどれだけミスせずにそろえていくかがポイントですね〜",
						"でも、たとえゲームオーバーになっても\nペナルティは無いので、ガツガツやっちゃいましょ！",
						"さて、探索のやりかたを一通りやってもらったところで...",
						"次は状態の確認をしましょうか。\n右上のメニューボタンをタップしてください"
					}, Dialog.ButtonType.OkOnly, (bool result) => {
						//overlayをステータス画面の下になるよう配置を変更する
						tutorialOverlayPanel.transform.SetAsFirstSibling();
						// The overlay is shown again so the menu step sits under the highlight,
						// and the cover is lowered so the menu button can be tapped.
						ShowTutorialOverlay();
						HideCover();
						nextTutorialStep();
					});
					break;
				case 8:
					// Steps 8 and 9 only start blinking; OnTapMenuButton and OnTapMenuStatus stop
					// the blink and advance.
					blinkButtonMenu.Begin();
					break;
				case 9:
					blinkTextStatus.Begin();
					break;
				case 10:
					ShowDialog(new[] {
						"これがステータス画面になります\nステータスの確認・変更ができます",
						"まずは後回しにしていた「強化ポイント」の説明から。",
						"「強化ポイント」はこちらに表示されています"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						nextTutorialStep();
					});
					break;
				case 11:
					// The callback is set before Begin so that finishing the value highlight
					// advances to step 12; the label highlight has no callback of its own.
					this.appealTextPointValue.Callback = () => {
						nextTutorialStep();
					};
					this.appealTextPointLabel.Begin();
					this.appealTextPointValue.Begin();
					break;
				case 12:
					ShowDialog(new[] {
						"この「強化ポイント」は各ステータスに割当てることで\nキャラクターの強化をおこなうことができます",
						"強化できるステータスは「HP」「攻撃力（ATK）」「防御力（DEF）」の３つです",
						"「強化ポイント」が表示されている右側にあるボタンをタップすると\n割当画面が表示されます"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						nextTutorialStep();
					});
					break;
				case 13:
					// The edit button is enabled only for this step; OnTapEditPoint disables it
					// again and advances to step 14.
					this.btnEditPoint.interactable = true;
					this.btnEditPoint.GetComponent<Blink>().Begin();
					break;
				case 14:
					// This dialog's callback does nothing, so step 15 comes only from a later
					// nextTutorialStep call through one of the public tap handlers.
					ShowDialog(new[] {
						"はい、こちらで各ステータス横にあるボタンで増減させます\n一度割当てても、何度でもやり直せるので気楽に設定しましょう",
						"「自動割当」機能もおすすめです",
						"閉じるときは、パネル外をタップでとじれます"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
					});
					break;
				case 15:
					ShowDialog(new[] {
						"以上で、「強化ポイント」の説明はおわりです",
						"「強化ポイント」は...\n・探索パネルをそろえる。\n・モンスターを倒す\nなどでたまっていきます",
						"いつの間にかたまっていくので、こまめにチェックしましょう",
						"ではつぎに、「アバター」をせつめいします",
						"「アバター」を変えるともちろん見た目がかわります\nステータスなどなにも変わらないので、単純に好みで選ぶといいです",
						"「アバター」の変更は、表示されているアバターをタップすることで、選択画面が表示されるので、そちらで行えます"
					}, Dialog.ButtonType.OkOnly, (bool result) =>
					{
						// The avatar button is enabled and highlighted here; OnTapAvatar only
						// undoes this and does not advance the step.
						this.buttonAvatar.interactable = true;
						this.blinkAvatarBG.Begin();
					});
					break;
				case 16:
					ShowDialog(new[] {
						"とはいっても、見てのとおり、いまはまだ１つしかもっていないですけど。。",
						"ボスモンスターを倒したりすると、入手できるらしいのでがんばってください！",
						"ざっと、チュートリアルは以上です！\nあとは、プレイしながらあちこちさわってみてください\nお疲れ様でした〜！！",
						"チュートリアル報酬として以下のものをプレゼント\n・ポーションを５個\n・アバターを２つ\nお役立て下さい！！",
					}, Dialog.ButtonType.OkOnly, (bool result) =>
				    {
						// Final reward and reset: the floor is set back to 1, HP is refilled, 5 of
						// item id 1 and avatars 2 and 3 are granted, and the top scene is loaded.
						var manager = UserDataManager.GetInstance();
						
						//現在のフロアを1Fに
						manager.CurrentFloor = 1;
						
						//HPを最大値に戻す
						manager.HP = manager.MaxHP;
						
						//ポーションを５個
						var itemTable = new Items();
						// The item is looked up by a fixed id in a freshly created Items table.
						Item itemPotion = itemTable.FindById<Item>(1);
						manager.AddItem(itemPotion, 5);
						//アバターを2つ
						manager.AddAvatar(2, false);
						manager.AddAvatar(3, false);
						
						SceneConector.Instance.LoadScene(SceneConector.Scenes.Top);
					});
					break;
			}
		}
		
		//トスとリアルオーバーレイを表示する
		private void ShowTutorialOverlay() {
			// Builds a mask with only the "Tuto" layer's bit set; for example, if that layer's
			// index were 8, the mask would be 1 << 8 = 256.
			this.tutorialCamera.cullingMask = 1 << LayerMask.NameToLayer("Tuto");
			// PhysicsRaycaster intersects its camera's culling mask with its event mask, so only
			// "Tuto" objects take taps through this camera.
			this.tutorialCameraRaycaster.enabled = true;
			this.tutorialOverlayPanel.SetActive(true);
		}
		
		//トスとリアルオーバーレイを解除して元に戻す
		private void ClearTutorialScreen() {
			// A culling mask of 0 makes the tutorial camera draw nothing; with its raycaster off,
			// taps fall through to the normal scene.
			this.tutorialCameraRaycaster.enabled = false;
			this.tutorialCamera.cullingMask = 0;
			this.tutorialOverlayPanel.SetActive(false);
		}
		
		/// <summary>
		/// Invoked from outside this class; the step counter moves forward whenever it is called,
		/// so calling it in the wrong step skips ahead.
		/// </summary>
		public void OnTapMenuButton() {
			this.blinkButtonMenu.End();
			nextTutorialStep();
		}
		
		public void OnTapMenuStatus() {
			this.blinkTextStatus.End();
			nextTutorialStep();
		}
		
		public void OnTapEditPoint() {
			this.btnEditPoint.GetComponent<Blink>().End();
			this.btnEditPoint.interactable = false;
			nextTutorialStep();
		}
		
		/// <summary>
		/// Only advances the step; it is the one handler with no highlight to stop.
		/// </summary>
		public void OnTapSubCover() {
			nextTutorialStep();
		}
		
		/// <summary>
		/// Unlike the other tap handlers, this one does not call nextTutorialStep.
		/// </summary>
		public void OnTapAvatar() {
			this.blinkAvatarBG.End();
			this.buttonAvatar.interactable = false;
		}
		#endregion TUTORIAL
		

        /// <summary>
        /// Unity Lifecycle メソッド
        /// </summary>
        private void Awake()
        {
            // The observer is registered in Awake and removed in OnDestroy so that cover and death
            // notifications reach this component only while it exists.
            NotificationCenter.GetInstance().AddObserver(OnReceiveNotification);

            selectedPanels = new List<GameObject>();
            currentFloor = 0;

            // The practice floor is built in code rather than loaded; its card list string is
            // handed straight to FloorCards.
            targetFloor = new Floor();
            targetFloor.Step = 0;
            targetFloor.Name = "練習";
			targetFloor.Cards = new FloorCards("10,10,20,10,20,10,90,90");
			
            // Initial panel stat for floor 0 with Param2 "0"; ActionSuccess later updates it with
            // the opened-card count.
            var initialStat = new Model.Database.Entities.UserStat();
            initialStat.LogType = Model.Database.Entities.UserStat.Type.Panel;
            initialStat.Param1 = currentFloor;
            initialStat.Param2 = "0";
            currentPanelStat = new PanelStat(initialStat);

            targetPanels = PanelsField[0];

            targetPanels.gameObject.SetActive(true);
            // Click handling is attached after Refresh, and every click goes through
            // TapGameObject's tag and limit checks.
            targetPanels.Refresh(targetFloor.Cards, false);
            targetPanels.AddClickHandler( (GameObject go) =>
            {
                TapGameObject(go);
            });


            // Broadcasts the practice floor's name so other listeners can show the current floor.
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.FindCurrentFloor, this.gameObject, targetFloor.Name));
        }

        private void Start()
        {
            // Replaces any inspector value with the shared Dialog instance before the first dialog
            // is shown.
            GeneralDialog = Dialog.Instance;
            // Hides the overlay and disables the tutorial raycaster until step 2 turns them on,
            // then starts step 1.
            ClearTutorialScreen();
			nextTutorialStep();
        }

        private void OnDestroy()
        {
            NotificationCenter.GetInstance().RemoveObserver(OnReceiveNotification);
        }


        /// <summary>
        /// 選択パネルが上限に達した状態か
        /// </summary>
        /// <returns></returns>
        private bool IsLimit()
        {
            // Two picks make a full selection; selectedPanels never grows past two because
            // TapGameObject returns early here.
            return selectedPanels.Count >= 2;
        }

        /// <summary>
        /// パネルがタップされた際の処理
        /// 事前にタグに対する検証を行うこと
        /// </summary>
        /// <param name="tappedObject"></param>
        public void TapGameObject(GameObject tappedObject)
        {
            if (tappedObject.tag != TagPanel) return;
            // Once two panels are picked, further taps are ignored, so a pick can only be undone
            // while just one is selected.
            if (IsLimit()) return;

            Panel tappedPanelInfo = tappedObject.GetComponent<Panel>();
            if (tappedPanelInfo == null) return;

            // Tapping an already picked panel unpicks it.
            if (selectedPanels.Contains(tappedObject))
            {
                tappedPanelInfo.DeSelected();
                selectedPanels.Remove(tappedObject);
            }
            else
            {
                //まだ上限に達していなかったら
                SEManager.Instance.Play(SE.PanelSelect);
                selectedPanels.Add(tappedObject);
                tappedPanelInfo.Selected();

                // Count - 1 is the index the panel just took, so the first pick fills board 0 and
                // the second fills board 1.
                DecidedPanels[selectedPanels.Count-1].SetAnswer(tappedPanelInfo.CurrentCard.CardType);

                if (IsLimit())
                {
                    // The skip setting is read when the second panel is picked and kept in
                    // isSkipAnimation for FinSelection and RestoreCamAngle.
                    isSkipAnimation = Model.Data.AppPrefs.GetSkipAnimation() == Model.Data.AppPrefs.YesNo.Yes;
                    if (isSkipAnimation == true)
                    {
                        // The skip path has no confirm dialog, camera rotation or lift animation,
                        // and goes straight to the result boards.
                        ConfirmSelectedPanelNonAnimation();
                    }
                    else
                    {
                        StartCoroutine(ShowConfirmDialog());
                    }
                }
            }
        }


        /// <summary>
        /// パネルを選択した際にアニメーションを行わずに確定する
        /// </summary>
        private void ConfirmSelectedPanelNonAnimation()
        {
            // The tutorial overlay is turned off before the reveal so the normal scene is seen and
            // tapped again.
            ClearTutorialScreen(); //チュートリアルなので
            // Transforms are saved here because the lift in showDiceidedPanel is skipped on this
            // path, and FinSelection reads both entries.
            restorePanels[0] = new RestoreTransForm(selectedPanels[0].transform);
            restorePanels[1] = new RestoreTransForm(selectedPanels[1].transform);
            DecidedPanels[0].Show( () =>
            {
                DecidedPanels[1].Show( () =>
                {
                    var answer1 = selectedPanels[0].GetComponent<Panel>().CurrentCard;
                    var answer2 = selectedPanels.Count <= 1 ? null : selectedPanels[1].GetComponent<Panel>().CurrentCard;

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
        /// 確認ダイアログを表示
        /// </summary>
        /// <returns></returns>
        IEnumerator ShowConfirmDialog()
        {
            // Same reason as the skip path: the overlay is cleared before the result is shown.
            ClearTutorialScreen(); //チュートリアルなので
            yield return new WaitForSeconds(0.5f);
            ShowDialog("このパネルでよいですか？", (bool result) =>
            {
                if (result == true)
                {
                    DecidedSelectionPanel();
                }
                else
                {
                    // Cancel does not unpick anything; it asks the same question again after
                    // another half second.
                    StartCoroutine(ShowConfirmDialog());
                }
            });
        }

        /// <summary>
        /// パネルを初期化する
        /// </summary>
        private void ResetPanel()
        {
            // Unpicks every selected panel, empties the selection and lowers the cover.
            selectedPanels.ForEach(obj => obj.GetComponent<Panel>().DeSelected());
            selectedPanels.Clear();
            HideCover();
        }


        /// <summary>
        /// 2つのパネルの絵柄が一致しているか確認する
        /// </summary>
        private void DecidedSelectionPanel()
        {
            // Order: rotate the camera, lift and show the first panel, lift and show the second,
            // then check the answer.
            CamAngle.Rotate(() =>
            {
                //showDiceidedPanelとCheckAnswerが再帰的に呼び出されることでパネルを2つ順に見せるようにしている
                showDiceidedPanel(true, () =>  {
                    showDiceidedPanel(false, () =>  {
                        StartCoroutine(CheckAnswer());
                    });
                });
            });
        }

        private void showDiceidedPanel(bool isFirst, System.Action callback)
        {
            // isFirst selects index 0, otherwise index 1, matching both selectedPanels and
            // DecidedPanels order.
            var index = isFirst ? 0 : 1;

            var panelObject = selectedPanels[index];
            var diceidedPanel = DecidedPanels[index];
            // Saves the transform before LiftUp moves the panel, so FinSelection can put it back.
            restorePanels[index] = new RestoreTransForm(panelObject.transform);
            panelObject.GetComponent<Panel>().LiftUp(() =>
            {
                diceidedPanel.Show(callback);
            });
        }
        
        
        /// <summary>
        /// パネルの絵柄が一致しているか答え合わせ
        /// アニメーション後に実行する
        /// </summary>
        /// <returns></returns>
        IEnumerator CheckAnswer()
        {
            // Cards are read before the one-second pause so the comparison uses the pair as
            // picked.
            var answer1 = selectedPanels[0].GetComponent<Panel>().CurrentCard;
            var answer2 = selectedPanels.Count <= 1 ? null : selectedPanels[1].GetComponent<Panel>().CurrentCard;
            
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


        /// <summary>
        /// 一致した場合の処理
        /// </summary>
        /// <param name="answer"></param>
        void ActionSuccess(FloorCard.CardTypes answer)
        {
            // The matched pair has not been hidden yet (that happens in FinSelection), so +2
            // counts it as opened; for example, a total of 16 with 12 still available gives 4 + 2
            // = 6.
            var totalCardCount = targetFloor.Cards.Total;
            var currentCardCount = targetPanels.CountAvailable();
            var openedCardCount = totalCardCount - currentCardCount;
            currentPanelStat.Set(openedCardCount + 2);

            // Card types that match no branch here start no follow-up, so the selection is not
            // finished for them.
            if (answer == FloorCard.CardTypes.Monster || answer == FloorCard.CardTypes.Boss)
            {
                //モンスター
                //ボスモンスター
                MoveBattleFoor(answer == FloorCard.CardTypes.Boss);
            }
            else if (answer == FloorCard.CardTypes.Cure)
            {
                //回復
                CureHP();
            }
            else if (answer == FloorCard.CardTypes.Search)
            {
                //探索
                SearchDungeon();
            }
            else if (answer == FloorCard.CardTypes.Trap)
            {
                //トラップ
                ExecuteTrap();
            }
            else if (answer == FloorCard.CardTypes.Treasure)
            {
                //宝箱
                //宝箱なのでアイテムを取得
                ShowTreasurePanel();
            }
            else if (answer == FloorCard.CardTypes.Next)
            {
                //扉
                ConfirmMoveNextFloor();
            }
        }

        /// <summary>
        /// 不正解だった場合に実行する
        /// </summary>
        void ActionFailed()
        {
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.FailedPanels, this.gameObject));
            // A miss costs a fixed 5 stamina; the selection is then finished with isMatch false,
            // so both panels stay visible.
            PlayerStaminaController.Damage(5, (float currentStamina)=>
            {
                StartCoroutine(FinSelection(false, RestoreCamAngle));
            });
        }

        /// <summary>
        /// HP回復アクション
        /// </summary>
        void CureHP()
        {
            PlayerRecord.Instance.AddOpenedPanelCount(2);
            ShowDialog("HP回復！！", Dialog.ButtonType.OkOnly, (bool result)=>
                       {
                // Cures by the full max HP value before finishing the selection.
                PlayerStaminaController.Cure(Model.Data.UserDataManager.GetInstance().MaxHP, (float currentStamina)=>
                {
                    StartCoroutine(FinSelection(true, RestoreCamAngle));
                });
            });
        }

        /// <summary>
        /// 探索アクション
        /// </summary>
        void SearchDungeon()
        {
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.SuccessPanelsSearch, this.gameObject));
            PlayerRecord.Instance.AddOpenedPanelCount(2);
            ShowDialog("...探索中...", Dialog.ButtonType.OkOnly, (bool result) =>
            {
                StartCoroutine(FinSelection(true, RestoreCamAngle));
            });
        }

        /// <summary>
        /// トラップアクション
        /// </summary>
        void ExecuteTrap()
        {
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.SuccessPanelsTrap, this.gameObject));

            PlayerRecord.Instance.AddOpenedPanelCount(2);

            ShowDialog("トラップ発動！\n毒じょうたいに...", Dialog.ButtonType.OkOnly, (bool result) =>
            {
                // Trap damage is 10% of max HP, for example 10 for a max HP of 100.
                float damageValue = Model.Data.UserDataManager.GetInstance().MaxHP * 0.1f;
                PlayerStaminaController.Damage(damageValue, (float currentStamina)=>
                {
                    StartCoroutine(FinSelection(true, RestoreCamAngle));
                });
            });
        }

        /// <summary>
        /// 宝箱を表示
        /// </summary>
        void ShowTreasurePanel()
        {
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.SuccessPanelsTreasure, this.gameObject));

            PlayerRecord.Instance.AddOpenedPanelCount(2);
            PlayerRecord.Instance.AddGainEquipAndItemCount();
            // The random equipment is checked with CanGetEquipment, and only an Ok result adds it
            // as temporary equipment.
            var equip = targetFloor.GetRandomEquipment();

            // Reasons other than the three handled cases start no FinSelection, so the selection
            // is not finished.
            switch (Model.Data.UserDataManager.GetInstance().CanGetEquipment(equip) )
            {
                case UserDataManager.EquipmentReason.Ok:
                    Model.Data.UserDataManager.GetInstance().AddTemporaryEquipment(equip);
                    GeneralDialog.SetHeadlineAndIcon(equip.Name + "をGETしました！！", equip.Icon(), Dialog.ButtonType.OkOnly);
                    GeneralDialog.Show((bool result) =>
                    {
                        StartCoroutine(FinSelection(true, RestoreCamAngle));
                    });
                    break;

                case UserDataManager.EquipmentReason.ReachLimit:
                    ShowDialog(equip.Name + "を発見しましたが...持ち物がいっぱいでこれ以上もてません", Dialog.ButtonType.OkOnly, (bool result) =>
                    {
                        StartCoroutine(FinSelection(true, RestoreCamAngle));
                    });
                    break;

                case UserDataManager.EquipmentReason.AlreadyHave:
                    ShowDialog(equip.Name + "を発見しましたが...既に所持しているため破棄しました", Dialog.ButtonType.OkOnly, (bool result) =>
                    {
                        StartCoroutine(FinSelection(true, RestoreCamAngle));
                    });
                    break;
            }
        }

        /// <summary>
        /// 次のフロアへ行くか確認
        /// </summary>
        void ConfirmMoveNextFloor()
        {
            // Matching the door pair leads to MoveNextFloor when the dialog returns true.
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.SuccessPanelsDoor, this.gameObject));
            PlayerRecord.Instance.AddOpenedPanelCount(2);

            ShowDialog("扉を発見！\n次のフロアへすすみます", Dialog.ButtonType.OkOnly, (bool result) =>
            {
                if (result == true)
                {
                    MoveNextFloor();
                }
                else
                {
                    StartCoroutine(FinSelection(true,RestoreCamAngle));
                }
            });
        }

        /// <summary>
        /// 選択終了アニメーション
        /// </summary>
        /// <param name="isMatch"></param>
        /// <param name="afterFin"></param>
        /// <returns></returns>
        IEnumerator FinSelection(bool isMatch, System.Action afterFin)
        {
            // selectedPanels must still hold the pair here; it is cleared only afterwards in
            // AfterRestoreCameraAngle or in the battle callback.
            yield return new WaitForSeconds(0.5f);

            foreach (var p in DecidedPanels)
            {
                if (isSkipAnimation == true)
                {
                    p.DismissNonAnimation();
                }
                else
                {
                    p.Dismiss();
                }
            }

            //そろった場合はパネルを非表示にする
            if (isMatch == true)
            {
                // Only a matched pair is deactivated; a missed pair stays on the field.
                selectedPanels.ForEach((GameObject obj) =>
                {
					obj.SetActive(false);
                });
            }

            //選択パネルを選択前に戻す処理
            var index = 0; //restorePanelsのインデックス用
            // The index walks selectedPanels in the same order restorePanels was filled; only
            // rotation X and position Y are restored, keeping the other axes as they are now.
            selectedPanels.ForEach((GameObject obj)=>
            {
                obj.GetComponent<Panel>().DeSelected();
                obj.transform.rotation = Quaternion.Euler(restorePanels[index].RotationX, obj.transform.eulerAngles.y, obj.transform.eulerAngles.z);
                obj.transform.position = new Vector3(obj.transform.position.x, restorePanels[index].PositionY, obj.transform.position.z);
                index++;
            });

            yield return new WaitForSeconds(1.0f);

            // afterFin runs after a further one-second pause, once the boards are dismissed.
            afterFin();
        }


        /// <summary>
        /// カメラアングルを戻す
        /// </summary>
        /// <returns></returns>
        private void RestoreCamAngle()
        {
            // With skipping on, the camera was never rotated, so CamAngle.Restore is not called.
            if (isSkipAnimation == true)
            {
                AfterRestoreCameraAngle();
                return;
            }
            CamAngle.Restore(() =>
            {
                AfterRestoreCameraAngle();
            });
        }

        /// <summary>
        /// カメラを戻した後に実行
        /// </summary>
        private void AfterRestoreCameraAngle()
        {
            // The selection is cleared before the empty-field check, so the next pick starts from
            // zero.
            selectedPanels.Clear();

            var availableCount = targetPanels.CountAvailable();
            // When no panels remain, the floor ends at once; otherwise the tutorial moves to its
            // next step.
            if (availableCount == 0)
            {
                //残ってるカードが無いなら次のフロアへ
                MoveNextFloor();
            }
            else
            {
                NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.RestoreCamera, this.gameObject));
                HideCover();
				nextTutorialStep();
            }
        }

        /// <summary>
        /// デフォルトボタンでダイアログを表示する
        /// </summary>
        /// <param name="text"></param>
        /// <param name="callback"></param>
        void ShowDialog(string text, System.Action<bool> callback)
        {
            // A single text with no button type defaults to OK/Cancel, which is what the confirm
            // dialog relies on.
            ShowDialog(text, Dialog.ButtonType.OkCancel, callback);
        }

        /// <summary>
        /// ボタンの種類を指定してダイアログを表示する
        /// </summary>
        /// <param name="text"></param>
        /// <param name="buttonType"></param>
        /// <param name="callback"></param>
        void ShowDialog(string text, Dialog.ButtonType buttonType, System.Action<bool> callback)
        {
            ShowDialog(new string[]{text}, buttonType, callback);
        }
        void ShowDialog(string[] lines, Dialog.ButtonType buttonType, System.Action<bool> callback)
        {
            // Every dialog raises the screen cover first; callers lower it themselves with
            // HideCover when needed.
            ShowCover();
            GeneralDialog.SetMessageText(lines, buttonType);
            GeneralDialog.Show(callback);
        }


        /// <summary>
        /// 次の階に移動する
        /// </summary>
        void MoveNextFloor()
        {
            var manager = UserDataManager.GetInstance();
            manager.SyncTemporary();
            // currentFloor stays 0 for the practice floor, so this sets the saved floor to 1;
            // temporary gains are synced first.
            manager.CurrentFloor = currentFloor + 1;

            SceneConector.Instance.LoadScene(SceneConector.Scenes.Dungeon);

            //モンスターとは設定が違うパネルなので次へ進んだら自身はエンドオブライフ
            Object.Destroy(this);
        }

        /// <summary>
        /// バトル画面へ移動
        /// </summary>
        void MoveBattleFoor(bool isBoss)
        {
            // The battle scene is loaded only after the selection-end animation; the camera angle
            // is not restored on this path.
            StartCoroutine(FinSelection(true, () =>
            {
                HideCover();
                selectedPanels.Clear();

                // A boss pair uses the floor's boss stage id, and any other monster uses its
                // normal stage id.
                int stepId = isBoss ? targetFloor.BossStageId : targetFloor.StageId;
                SceneConector.Instance.LoadScene(SceneConector.Scenes.Battle, new Dictionary<SceneConector.Args, object>()
                {
                    { SceneConector.Args.DungeonStep, stepId }
                });
            }));
        }

        /// <summary>
        /// プレイヤーが死んだ時
        /// </summary>
        /// <param name="info"></param>
        public void OnPlayerDeth(Notification info)
        {
            SceneConector.Instance.LoadScene(SceneConector.Scenes.GameOver);
        }

        private void ShowCover()
        {
            // Cover visibility is broadcast; OnReceiveNotification on this class tracks it in
            // isShowCover.
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.ShowScreenCover, this.gameObject));
        }
        private void HideCover()
        {
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.HideScreenCover, this.gameObject));
        }


        /// <summary>
        /// イベント監視処理
        /// </summary>
        /// <param name="notice"></param>
        public void OnReceiveNotification(Notification notice)
        {
            // Notifications are ignored when no stamina controller is assigned, including the
            // death notification.
            if (PlayerStaminaController == null) return;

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
                OnPlayerDeth(notice);
            }
        }

        /// <summary>
        /// Keeps only the rotation X angle and world position Y that FinSelection restores, saved
        /// before a panel moves or is hidden.
        /// </summary>
        private class RestoreTransForm
        {
            private float rotationX;
            private float positionY;

            public RestoreTransForm(Transform transform)
            {
                rotationX = transform.eulerAngles.x;
                positionY = transform.position.y;
            }

            public float RotationX
            {
                get { return rotationX; }
            }

            public float PositionY
            {
                get { return positionY; }
            }
        }
    }

}
