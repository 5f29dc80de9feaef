/*
 * Drives the dungeon floor end to end. Floor puts the save data's floor and the skip-animation
 * preference in place, registers a Dungeon builder and builds the floor once. Pick taps a pair of
 * panels by card type and plays out the confirm dialog, camera turn and result message. Tests then
 * assert on HP, points, the panels left on the field, the cover and the loaded scene. Floor 1 lays
 * eight panels and floor 2 sixteen, so each resolved pair takes two from CountAvailable.
 */
using System.Collections.Generic;
using System.Linq;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Model.Sound;
using App.Extensions;
using App.Observal;
using App.UI;
using App.UI.Quest;
using App.UI.Top;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App.Tests.DungeonScene;
using CardTypes = App.Model.Data.FloorCard.CardTypes;

namespace App.Tests
{
    public class DungeonTests : WorldTest
    {
        static UserDataManager User { get { return UserDataManager.GetInstance(); } }

        /// <summary>The dungeon scene on the floor the save data holds, with the skip-animation preference.</summary>
        static PanelManager Floor(int step, bool skip)
        {
            User.CurrentFloor = step;
            AppPrefs.SaveSkipAnimation(skip ? AppPrefs.YesNo.Yes : AppPrefs.YesNo.No);
            // Registering the builder first lets Next, Retry and the return from battle rebuild
            // the dungeon when SceneConector loads it again.
            Engine.RegisterScene("Dungeon", () => BuildDungeon());
            var pm = BuildDungeon();
            Engine.Step();
            return pm;
        }

        static Panel[] Shown { get { return Field().GetComponentsInChildren<Panel>(); } }

        /// <summary>
        /// Taps a panel of each type and lets the pick play out: confirmed and the camera turned unless
        /// skipped, the result message tapped while it pops up when asked.
        /// </summary>
        static Panel[] Pick(CardTypes a, CardTypes b, bool tapWhilePopping = false)
        {
            var first = Shown.First(p => p.CurrentCard.CardType == a);
            // p != first keeps a same-type pair from taking one panel twice.
            var second = Shown.First(p => p != first && p.CurrentCard.CardType == b);
            Tap(first.gameObject);
            Tap(second.gameObject);
            // The wait lets both panels turn before the confirm is answered; only without skipping
            // does the pick need a confirm answer and a camera turn.
            Engine.RunFor(0.6f);
            if (AppPrefs.GetSkipAnimation() == AppPrefs.YesNo.No)
            {
                Answer(true);
                CameraAnimated();
            }
            while (tapWhilePopping && Find<ResultMessageManager>("ResultMessagePanel").transform.localScale.x == 0f) Engine.Step();
            if (tapWhilePopping) TapMessage();
            // Six seconds covers the remaining result animations before the caller reads the
            // outcome.
            Engine.RunFor(6f);
            return new[] { first, second };
        }

        static string Message { get { return Find<ResultMessageManager>("ResultMessagePanel").Message.text; } }

        static void TapMessage() { Find<Button>("ResultMessagePanel").onClick.Invoke(); }

        [Fact]
        public void FloorFromSaveDataIsLaidAndItsBestCountKept()
        {
            Floor(2, true);
            var floor = new Floors().FindByStep(2);
            Assert.Equal("地下2階", Find<Text>("AreaName").text);
            Assert.Equal("Panels16", Field().name);
            Assert.Single(Object.FindObjectsOfType<Panels>());
            // The laid panels hold exactly the floor's card types; both sides are sorted so layout
            // order does not matter.
            Assert.Equal(floor.Cards.Types.Select(c => c.CardType).OrderBy(t => t), Shown.Select(p => p.CurrentCard.CardType).OrderBy(t => t));
            Pick(CardTypes.Search, CardTypes.Search);
            Pick(CardTypes.Trap, CardTypes.Trap);
            // Two resolved pairs open four panels, and that count is kept as the floor's figure in
            // UserStats Param2.
            Assert.Equal("4", new UserStats().FindPanelByStageId(2).Param2);
        }

        [Fact]
        public void SearchConfirmedGivesThreePointsAndTheTapOnceShownRestoresTheCamera()
        {
            Floor(1, false);
            // A tap while the message pops up only brings it to full scale; the cover stays on
            // until a second tap, after which the camera turns back and the cover lifts.
            var picked = Pick(CardTypes.Search, CardTypes.Search, tapWhilePopping: true);
            Assert.Equal("探索", Find<ResultBoard>("ResultBoardRight").Headline.text);
            // A confirmed Search pair is worth 3 extra points, the two picked panels stay hidden,
            // and floor 1's eight panels drop to 6 available.
            Assert.Equal(3, User.ExtraPoint);
            Assert.True(Cover.activeSelf);
            Assert.All(picked, p => Assert.False(p.gameObject.activeSelf));
            Assert.Equal(1f, Find<ResultMessageManager>("ResultMessagePanel").transform.localScale.x);
            TapMessage();
            CameraAnimated();
            Engine.Step();
            Assert.All(picked, p => Assert.False(p.gameObject.activeSelf));
            Assert.Equal(6, Field().CountAvailable());
            Assert.False(Cover.activeSelf);
        }

        /// <summary>
        /// Cure from 40 is capped at MaxHP 100 and Trap takes 30 from 100; either way floor 2's
        /// sixteen panels drop to 14.
        /// </summary>
        [Theory]
        [InlineData(CardTypes.Cure, 40, 100)]
        [InlineData(CardTypes.Trap, 100, 70)]
        public void CureAndTrapChangeHP(CardTypes type, int before, int after)
        {
            User.HP = before;
            Floor(2, true);
            Pick(type, type);
            Assert.Equal(after, User.HP);
            Assert.Equal(14, Field().CountAvailable());
        }

        /// <summary>
        /// With nothing owned the floor 1 treasure adds equipment 1 or 2; holding six other pieces,
        /// the full message comes and nothing is added; holding both, the already-owned message
        /// comes.
        /// </summary>
        [Theory]
        [InlineData(new int[0], "GET")]
        [InlineData(new[] { 3, 4, 5, 6, 7, 8 }, "いっぱい")]
        [InlineData(new[] { 1, 2 }, "既に所持")]
        public void TreasureGivesTheFloorsEquipment(int[] owned, string outcome)
        {
            foreach (var id in owned) User.AddTemporaryEquipment(new Equipments().FindById<Equipment>(id));
            User.SyncTemporary();
            Floor(1, true);
            Pick(CardTypes.Treasure, CardTypes.Treasure);
            Assert.Contains(outcome, Message);
            var found = new[] { 1, 2 }.Count(id => User.CanGetEquipment(new Equipments().FindById<Equipment>(id)) == UserDataManager.EquipmentReason.AlreadyHave);
            // Expected count of ids 1 and 2 held afterwards: none owned gives 1, both owned gives
            // 2, six other pieces give 0.
            Assert.Equal(owned.Length == 0 ? 1 : owned.Length == 2 ? 2 : 0, found);
        }

        [Fact]
        public void NextMovesToTheNextFloorAndTheBackKeyToTopKeepsIt()
        {
            Floor(1, true);
            Pick(CardTypes.Search, CardTypes.Search);
            // Next on floor 1 moves to floor 2 and reloads Dungeon; only one PanelManager may
            // exist after the reload.
            Pick(CardTypes.Next, CardTypes.Next);
            Assert.Equal(2, User.CurrentFloor);
            Assert.Equal("Dungeon", Engine.LoadedScene);
            Assert.Equal("地下2階", Find<Text>("AreaName").text);
            Assert.Single(GameObject.FindGameObjectsWithTag("PanelManager"));
            Assert.Equal(16, Field().CountAvailable());

            Pick(CardTypes.Search, CardTypes.Search);
            // Builds one object of the component's type; the back-key receiver is given a menu of
            // each kind before it handles the key.
            T Part<T>() where T : Component => Make(typeof(T).Name, null, null, typeof(T)).GetComponent<T>();
            var back = Part<DungeonReceiverBackKeyPress>();
            Set(back, "menu", Part<Menu>()); Set(back, "menuEquipment", Part<MenuEquipment>()); Set(back, "menuItem", Part<MenuItem>());
            Set(back, "menuStatus", Make("MenuStatus", null, go => go.AddComponent<MenuStatus>().SubCover = new GameObject("SubCover")).GetComponent<MenuStatus>());
            Engine.RegisterScene("Top", () => new GameObject("User").AddComponent<UserController>());
            // With no menu open, Escape leaves for Top; two Search pairs made ExtraPoint 6, and
            // floor 2 stays both in memory and in the Users table.
            Engine.PressKey(KeyCode.Escape);
            Engine.Steps(2);
            Assert.Equal("Top", Engine.LoadedScene);
            Assert.Equal((2, 6), (User.CurrentFloor, User.ExtraPoint));
            Assert.Equal(2, new Users().Find().CurrentFloor);
        }

        /// <summary>
        /// Floor 1's monster pair loads battle stage 1 and floor 2's boss pair stage 101, passed as
        /// the DungeonStep argument.
        /// </summary>
        [Theory]
        [InlineData(1, CardTypes.Monster, 1)]
        [InlineData(2, CardTypes.Boss, 101)]
        public void MonsterAndBossLoadTheBattle(int step, CardTypes type, int stage)
        {
            Floor(step, true);
            Pick(type, type);
            Assert.Equal("Battle", Engine.LoadedScene);
            Assert.Equal(stage, SceneConector.Instance.PullArgs()[SceneConector.Args.DungeonStep]);
        }

        [Fact]
        public void MismatchCostsTheFloorsDamageAndPutsThePanelsBack()
        {
            Floor(1, false);
            // The 30 degree tilt marks the panels' rotation so the test can see it restored after
            // the mismatch.
            foreach (var p in Shown) p.transform.rotation = Quaternion.Euler(30, 0, 0);
            var picked = Pick(CardTypes.Search, CardTypes.Monster);
            CameraAnimated();
            Engine.Step();
            // A Search and Monster mismatch on floor 1 costs 5 HP (100 to 95), turns the pair back
            // with its rotation and leaves all 8 panels available.
            Assert.Equal(95, User.HP);
            Assert.All(picked, p => Assert.True(p.gameObject.activeSelf && Quaternion.Euler(30, 0, 0) == p.transform.rotation));
            Assert.Equal(8, Field().CountAvailable());
            Assert.False(Cover.activeSelf);
        }

        [Fact]
        public void CancellingTheConfirmPutsThePanelsBack()
        {
            Floor(1, false);
            var panels = Shown.Take(2).ToArray();
            Tap(panels[0].gameObject);
            Tap(panels[1].gameObject);
            Engine.RunFor(0.6f);
            // Declining the confirm returns both panels to unit scale and removes the cover; a
            // following Search pick still scores 3.
            Answer(false);
            Engine.RunFor(1f);
            Assert.All(panels, p => Assert.Equal(Vector3.one, p.transform.localScale));
            Assert.False(Cover.activeSelf);
            Pick(CardTypes.Search, CardTypes.Search);
            Assert.Equal(3, User.ExtraPoint);
        }

        [Fact]
        public void DeathCoversTheScreenAndRebornUncoversIt()
        {
            User.HP = 5;
            Floor(1, true);
            // The 5 HP mismatch damage takes HP 5 to 0, which covers the screen until a Reborn
            // notification restores HP to MaxHP and removes the cover.
            Pick(CardTypes.Search, CardTypes.Monster);
            Assert.Equal(0, User.HP);
            Assert.True(Cover.activeSelf);
            NotificationCenter.GetInstance().SendNotification(new Notification(Notification.Keys.Reborn, null));
            Assert.False(Cover.activeSelf);
            Assert.Equal(User.MaxHP, User.HP);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PausedFloorIsRestoredOnOkAndClearedOnCancel(bool ok)
        {
            Floor(1, true);
            var picked = Pick(CardTypes.Search, CardTypes.Search).Select(p => p.transform.GetSiblingIndex()).ToArray();
            var cards = Shown.Select(p => p.CurrentCard.CardType).ToArray();
            // Pausing keeps the floor; after Reset the rebuilt floor asks through the dialog
            // whether to restore. OK brings back the 6 remaining panels in the same card order and
            // keeps the restore data; cancel lays a fresh 8 and clears it.
            Engine.Pause(true);
            Engine.Reset(Application.persistentDataPath);
            Floor(1, true);
            Assert.StartsWith("一時保存", Find<Dialog>("DialogFor3D").Message.text);
            Answer(ok);
            Assert.Equal(ok ? 6 : 8, Field().CountAvailable());
            if (ok) Assert.Equal(cards, Shown.Select(p => p.CurrentCard.CardType));
            Assert.Equal(ok, Field().HasRestoreData(1));
        }

        [Fact]
        public void RetryReloadsTheSameFloorAfresh()
        {
            var pm = Floor(2, true);
            Pick(CardTypes.Search, CardTypes.Search);
            var retry = Make("Retry", null, null, typeof(ButtonRetry)).GetComponent<ButtonRetry>();
            Engine.Step();
            retry.OnClick();
            Engine.Step();
            // pm == null uses Unity's equality, which is true for a destroyed object, so Retry
            // destroys the old PanelManager and builds a fresh floor 2 with all 16 panels.
            Assert.True(pm == null);
            Assert.Equal("Dungeon", Engine.LoadedScene);
            Assert.Equal(2, Object.FindObjectOfType<PanelManager>().CurrentFloor);
            Assert.Equal(16, Field().CountAvailable());
        }

        [Fact]
        public void BattleNotFoughtComesBackFaceDownAfterAPause()
        {
            Floor(1, true);
            Pick(CardTypes.Search, CardTypes.Search);
            Pick(CardTypes.Monster, CardTypes.Monster);
            // The monster pair was picked but its battle never loaded back; after pause and reload
            // both Monster panels are on the field again and 6 remain.
            Engine.Pause(true);
            Engine.Reset(Application.persistentDataPath);
            Floor(1, true);
            Answer(true);
            Assert.Equal(6, Field().CountAvailable());
            Assert.Equal(2, Shown.Count(p => p.CurrentCard.CardType == CardTypes.Monster));
        }

        [Fact]
        public void BackFromBattleTheMusicAndTheFloorGoOn()
        {
            // Loading Battle plays the battle clip, so the return to Dungeon has to switch the
            // music back.
            Engine.RegisterScene("Battle", () => BgmManager.Instance.Play(Bgm.Battle.FileName()));
            var pm = Floor(1, false);
            var music = BgmManager.Instance.GetComponent<AudioSource>();
            Assert.Equal(Bgm.Dungeon.FileName(), music.clip.name);
            Pick(CardTypes.Monster, CardTypes.Monster);
            Assert.Equal(Bgm.Battle.FileName(), music.clip.name);
            SceneConector.Instance.LoadScene(SceneConector.Scenes.Dungeon);
            Engine.Steps(2);
            Assert.Equal(Bgm.Dungeon.FileName(), music.clip.name);
            // The return keeps one PanelManager and the fought monster pair off the field: 8 less
            // 2 gives 6, then a Search and a Treasure pair leave 2.
            Assert.Single(Object.FindObjectsOfType<PanelManager>());
            Assert.Equal(6, Field().CountAvailable());

            var picked = Pick(CardTypes.Search, CardTypes.Search);
            TapMessage();
            CameraAnimated();
            Engine.Step();
            Assert.All(picked, p => Assert.False(p.gameObject.activeSelf));
            Assert.False(Cover.activeSelf);
            Assert.Equal(3, User.ExtraPoint);
            Pick(CardTypes.Treasure, CardTypes.Treasure);
            Assert.Equal(2, pm.GetComponentInChildren<Panels>().CountAvailable());
        }
    }
}
