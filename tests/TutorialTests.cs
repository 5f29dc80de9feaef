/*
 * Plays the practice floor from its first dialog to its reward. BuildTutorial adds a
 * TutorialPanelManager to the dungeon screen that BuildScreen lays out, looking up its parts by
 * object name and adding blinking children. Pick plays one two-panel pick to its end. The test
 * follows the dialog by the start of each message, answering it and calling the manager's tap
 * handlers in the order the tutorial expects. It ends by checking the scene it moves to and the
 * rewards.
 */
using System.Linq;
using App.Model.Data;
using App.UI;
using App.UI.Quest;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static App.Tests.DungeonScene;

namespace App.Tests
{
    public class TutorialTests : WorldTest
    {
        static UserDataManager User { get { return UserDataManager.GetInstance(); } }
        /// <summary>
        /// Kept static so the test can check that the first answer shows the overlay.
        /// </summary>
        static GameObject overlay;

        /// <summary>The tutorial floor's scene: the dungeon screen, then TutorialPanelManager wired as the scene wires it.</summary>
        static TutorialPanelManager BuildTutorial()
        {
            // BuildScreen must run first, since the Find calls below look up objects it creates by
            // name.
            BuildScreen();
            return Make("TutorialPanelManager", null, go =>
            {
                var tm = go.AddComponent<TutorialPanelManager>();
                tm.PanelsField = BuildFields(go.transform);
                tm.CamAngle = Find<CamerAngle>("CenterPoint");
                tm.DecidedPanels = new[] { Find<ResultBoard>("ResultBoardLeft"), Find<ResultBoard>("ResultBoardRight") };
                tm.PlayerStaminaController = Find<App.Model.Object.PlayerStaminaController>("Player");
                Set(tm, "tutorialCamera", Child<Camera>(go, "TutorialCamera"));
                Set(tm, "tutorialCameraRaycaster", Child<PhysicsRaycaster>(go, "TutorialCamera"));
                Set(tm, "tutorialOverlayPanel", overlay = new GameObject("Overlay"));
                Set(tm, "tutorialStaminaBar", Find<Bar>("Stamina Player"));
                Set(tm, "blinkButtonMenu", Blinking<Blink, Image>(go, "Menu"));
                Set(tm, "blinkTextStatus", Blinking<BlinkText, Text>(go, "Status"));
                Set(tm, "btnEditPoint", Blinking<Blink, Image>(go, "EditPoint").gameObject.AddComponent<Button>());
                Set(tm, "appealTextPointLabel", Blinking<AppealText, Text>(go, "PointLabel"));
                Set(tm, "appealTextPointValue", Blinking<AppealText, Text>(go, "PointValue"));
                Set(tm, "blinkAvatarBG", Blinking<Blink, Image>(go, "AvatarBG"));
                Set(tm, "buttonAvatar", Child<Button>(go, "Avatar"));
            }).GetComponent<TutorialPanelManager>();
        }

        /// <summary>
        /// Adds a child with component B and gives it a new G on the same object as its target
        /// field.
        /// </summary>
        static B Blinking<B, G>(GameObject parent, string name) where B : Component where G : Component
        {
            var b = Child<B>(parent, name);
            Set(b, "target", b.gameObject.AddComponent<G>());
            return b;
        }

        /// <summary>
        /// The text of the message currently shown in DialogFor3D.
        /// </summary>
        static string Said { get { return Find<Dialog>("DialogFor3D").Message.text; } }

        /// <summary>Taps two panels of the practice floor and plays the pick out to its result, the camera turned back.</summary>
        static void Pick(Panels field, int a, int b, bool answerResult)
        {
            Tap(field.Get(a).gameObject);
            Tap(field.Get(b).gameObject);
            Engine.RunFor(0.6f);
            Answer(true);
            CameraAnimated();
            Engine.RunFor(4f);
            // When answerResult is false, the second answer is skipped.
            if (answerResult) Answer(true);
            Engine.RunFor(2f);
            CameraAnimated();
            Engine.Step();
        }

        [Fact]
        public void TutorialFloorRunsFromItsFirstDialogToItsReward()
        {
            var tm = BuildTutorial();
            Engine.Step();
            var field = Field();
            Assert.StartsWith("練習フロア", Said);
            Answer(true);
            Assert.True(overlay.activeSelf);
            // After the first answer, the field's panels are moved to the Tuto layer.
            Assert.Equal(LayerMask.NameToLayer("Tuto"), field.Get(1).gameObject.layer);

            Pick(field, 0, 1, true);
            // A matching pick leaves 6 panels available.
            Assert.Equal(6, field.CountAvailable());
            Assert.StartsWith("見事そろいました", Said);
            Answer(true);
            // Both panels are turned 30 degrees first. After the failed pick, panel 3 keeps that
            // rotation, and HP drops to 95.
            field.Get(2).transform.rotation = field.Get(3).transform.rotation = Quaternion.Euler(30, 0, 0);
            Pick(field, 2, 3, false);
            Assert.True(Quaternion.Euler(30, 0, 0) == field.Get(3).transform.rotation);
            Assert.Equal(95, User.HP);
            Assert.StartsWith("あらー", Said);
            Answer(true);
            Engine.RunFor(1f);
            Assert.StartsWith("確認できましたか", Said);
            Answer(true);
            // From here the handlers are called in the order the messages ask for: menu, status,
            // edit point, avatar, each followed by an answer.
            tm.OnTapMenuButton();
            tm.OnTapMenuStatus();
            Assert.StartsWith("これがステータス画面", Said);
            Answer(true);
            Engine.RunFor(2f);
            Assert.StartsWith("この「強化ポイント」", Said);
            Answer(true);
            tm.OnTapEditPoint();
            Answer(true);
            tm.OnTapSubCover();
            Assert.StartsWith("以上で", Said);
            Answer(true);
            tm.OnTapAvatar();
            tm.OnTapSubCover();
            Answer(true);
            Engine.Step();

            // The final answer loads Top on floor 1 with HP restored to max, 5 of item 1, and
            // avatars 2 and 3 held.
            Assert.Equal("Top", Engine.LoadedScene);
            Assert.Equal(1, User.CurrentFloor);
            Assert.Equal(User.MaxHP, User.HP);
            Assert.Equal(5, User.Items.Single(i => i.ItemId == 1).Count);
            Assert.True(User.HasAvatar(2) && User.HasAvatar(3));
        }
    }
}
