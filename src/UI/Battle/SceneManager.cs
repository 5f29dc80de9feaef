/*
 * Drives how a battle ends. It listens on the shared NotificationCenter for player-death and
 * battle-clear notices and answers each with a post-effect tween followed by a scene change. A
 * clear polls every half second, forcing the message queue into skip mode, until every message is
 * finished. It then ramps bloom and picks the next scene by stage id. A death ramps grain and
 * then, one time in four, offers a rewarded video that can send a Reborn notice instead of loading
 * the game-over scene.
 */
using UnityEngine;
using System.Collections;
using App.Observal;
using App.Model;
using App.Model.Data;
using App.Model.Object;
using App.Model.Database.Entities;
using App.Extensions;
using UnityStandardAssets.ImageEffects;

namespace App.UI.Battle
{
	public class SceneManager : MonoBehaviour
	{
		[SerializeField]
		private Dialog dialog;

		[SerializeField]
		private CNJoystick joystick;

		[SerializeField]
		private MessageManager messageManager;

		[SerializeField]
		private	BloomOptimized bloom;

		[SerializeField]
		private	NoiseAndScratches noiseAndScrathces;

		void Awake()
		{
			// The observer is added when the scene wakes and removed in OnDestroy with the same
			// method group, so callbacks stop once this component is gone.
			NotificationCenter.GetInstance()
				.AddObserver(ReceiveNotification);

			// Ads are prepared once when the scene wakes, ahead of the continue offer that
			// GameOver may make.
			UnityAdsManager.Instance.Prepare();

		}

		// Use this for initialization
		void Start ()
		{
			if (App.Model.Data.AppPrefs.IsFirstBattle())
			{
				// Movement stays locked while the tutorial runs; the dialog's close callback
				// unlocks it.
				joystick.enabled = false;
				ShowTutorialMessage();
			}
		}

		// Update is called once per frame
		void Update ()
		{
		}


		void OnDestroy()
		{
			NotificationCenter.GetInstance()
				.RemoveObserver(ReceiveNotification);
		}

		/// <summary>
		/// Each unfinished poll switches the message manager to skip mode and starts a fresh
		/// coroutine rather than looping, so a clear is always delayed by at least half a second.
		/// </summary>
		IEnumerator WaitMessage(Stage stage)
		{
			yield return new WaitForSeconds(0.5f);
			if (this.messageManager.IsAllFin())
			{
				BattleClear(stage);
			}
			else
			{
				messageManager.SetSkipMode();
				StartCoroutine(WaitMessage(stage));
			}
		}

		void BattleClear(Stage stage)
		{
			bloom.enabled = true;
			// Bloom intensity is tweened from 0 to 1 over 1.5 s through OnUpdateBloom, which
			// iTween looks up by name; the completion callback chooses the next scene.
			ITweenAdapter.Instance
				.Run(ITweenAdapter.RunType.ValueTo,
				     gameObject,
				     iTween.Hash("time", 1.5f,
				             	 "from", 0.0f,
				             	 "to", 1.0f,
				             	 "onupdate", "OnUpdateBloom"),
				     delegate(GameObject go) {
						// Ids 101 to 300 advance the dungeon: temporary data is synced, the floor
						// rises by one (id 250 moves floor 3 to 4), and the quest panel is
						// destroyed before reloading. Ids above 300 show the ending. Ids of 100
						// and below return to the dungeon without changing the floor.
						if (stage.StageId > 100 && stage.StageId <= 300)
						{
							var userData = UserDataManager.GetInstance();
							userData.SyncTemporary();
							userData.CurrentFloor += 1;
							
							App.UI.Quest.PanelManager.ForceDestroy();
							SceneConector.Instance
								.LoadScene(SceneConector.Scenes.Dungeon);
						}
						else if (stage.StageId > 300)
						{
							ShowEnding();
						}
						else
						{
							SceneConector.Instance
								.LoadScene(SceneConector.Scenes.Dungeon);
						}
					});
		}

		public void OnUpdateBloom(float newvalue)
		{
			// At the tween's end value of 1, the intensity reaches 2.5.
			bloom.intensity = 2.5f * newvalue;
		}

		void GameOver()
		{
			noiseAndScrathces.enabled = true;
			// Grain is enabled and ramped over 3 s; when the ramp ends, the player either gets a
			// continue offer or goes to the game-over scene.
			ITweenAdapter.Instance
				.Run(ITweenAdapter.RunType.ValueTo,
				     gameObject,
				     iTween.Hash("time", 3.0f,
				             	 "from", 0.0f,
				             	 "to", 1.0f,
				             	 "onupdate", "OnNoizeAndScratches"),
				     (GameObject go) => {
					
					// The int overload of Random.Range excludes its upper bound, so this yields 1
					// to 4 and the video offer appears one time in four.
					int random = Random.Range(1, 5);
					if (random == 1)
					{
						//動画広告を表示する
						dialog.SetMessageText("動画広告をみることでコンテニューできます\n広告をみますか？", Dialog.ButtonType.OkCancel);
						dialog.Show((bool result) => {
							if (result)
							{
								//動画広告を再生時に、成功したら生き返る
								UnityAdsManager.Instance.ShowAd((bool isFinish) => {
									// Only a fully watched ad revives: the grain is zeroed and
									// disabled, and a Reborn notice carrying this object goes out
									// to other listeners.
									if (isFinish)
									{
										ResetNoiseAndScratches(false);
										NotificationCenter.GetInstance()
											.SendNotification(new Notification(Notification.Keys.Reborn, this.gameObject));
									}
									else
									{
										//ゲームオーバー
										SceneConector.Instance
											.LoadScene(SceneConector.Scenes.GameOver);
									}
								});
							}
							else
							{
								//ゲームオーバー
								SceneConector.Instance
									.LoadScene(SceneConector.Scenes.GameOver);
							}
						});
					}
					else
					{
						//ゲームオーバー
						SceneConector.Instance
							.LoadScene(SceneConector.Scenes.GameOver);
					}
				});
		}

		public void OnNoizeAndScratches(float newvalue)
		{
			// Both grain bounds scale linearly with the tween value, reaching 2.5 and 5 at 1.
			noiseAndScrathces.grainIntensityMin = 2.5f * newvalue;
			noiseAndScrathces.grainIntensityMax = 5.0f * newvalue;
		}

		void ResetNoiseAndScratches(bool enabled)
		{
			noiseAndScrathces.grainIntensityMin = 0.0f;
			noiseAndScrathces.grainIntensityMax = 0.0f;
			// Called with false after a revive, so the next death starts the grain ramp from zero.
			noiseAndScrathces.enabled = enabled;
		}

		private void ReceiveNotification(Notification notice)
		{
			if (notice.Key == Notification.Keys.PlayerDeth)
			{
				this.GameOver();
			}
			else if (notice.Key == Notification.Keys.BattleClear)
			{
				//バトルクリア
				Stage stage = notice.Args as Stage;
				// The cleared Stage travels in the notice's Args and is passed through the message
				// wait to BattleClear.
				StartCoroutine(WaitMessage(stage));
			}
		}


		void ShowTutorialMessage()
		{
			string[] messageStrings = {
				"初めてのバトルへようこそ！\nということでバトルのチュートリアルを！",
				"画面をタップすると、ジョイスティックが表示されます\nそれでキャラクターの移動ができます",
				"バトルは、モンスターをみつけてぶつかるだけです\nスキルとかはありません、ぶつかるだけ",
				"ただし...ボスモンスターはスキルを使うのでご注意を",
				"エリアにいる全モンスターを倒せば、探索にもどれます...\nやられれば...もちろんゲームオーバー！",
		        "移動していない時に、攻撃されると大大大ダメージをくらっちゃうので\n常に移動することを心がけて！",
				"それでは、グッドラック！！！"
			};
			dialog.SetMessageText(messageStrings, Dialog.ButtonType.OkOnly);
			// The result is ignored; closing records the finished tutorial so later battles skip
			// it.
			dialog.Show((bool result) => {
				AppPrefs.DoneBattle();
				joystick.enabled = true;
			});
		}

		//攻略おめでとう☆
		void ShowEnding()
		{
			// The clear BGM starts before the dialog, so it plays under the ending pages.
			BgmManager.Instance.Play(App.Model.Sound.Bgm.GameClear.FileName());
			string[] messageStrings = {
				"最下層クリアおめでとうございます！！",
				"ここまでプレイしていただきありがとうございます！",
				"現在はここで最後になります\nもしよければ、レビューを書きませんか？"
			};

			#region Branch_for_android_iphone

			dialog.SetMessageText(messageStrings, Dialog.ButtonType.OkCancel);
			dialog.Show((bool result) => {
				if (result)
				{
					// On Android this opens Android's review page and on every other platform the
					// iOS one. It then loads the title through Application.LoadLevel; declining
					// loads the title through SceneConector.
					if (Application.platform == RuntimePlatform.Android)
					{
						Application.OpenURL(Config.Url.ReviewAndroid.Text());
					}
					else
					{
						Application.OpenURL(Config.Url.ReviewIOS.Text());
					}
					Application.LoadLevel(SceneConector.Scenes.Title.ToString());
				}
				else
				{
					SceneConector.Instance
						.LoadScene(SceneConector.Scenes.Title);
				}
			});
			#endregion
		}
	}
}
