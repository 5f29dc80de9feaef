/*
 * Tests the title-screen panels by building each one's objects by hand, wiring the listeners a
 * scene would wire, and driving them through taps, frame steps and timed runs. Present builds the
 * present button and its manager. Taken writes bonus timestamps that many seconds in the past, and
 * AdRollWins seeds Random so the ad offer comes up. Collection and Settings build their panels
 * over the shared cover that Cover creates. Each builder stores what it builds in the instance
 * fields, so a test must call a builder before it reads that builder's field.
 */
using System;
using System.Linq;
using System.Threading;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.UI;
using App.UI.Title;
using App.UI.Top;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static App.Tests.UiHost;
using static App.Tests.DungeonScene;

namespace App.Tests
{
    public class TopTests : WorldTest
    {
        /// <summary>
        /// Filled by the builders and read by the assertions; xUnit makes a new class instance for
        /// each test, so a test never sees another test's objects.
        /// </summary>
        ScreenCover cover;
        Dialog dialog;
        GameObject buttonPresent;

        /// <summary>The screen cover, its tap wired to OnTapView.</summary>
        void Cover() { Build("Cover", go => { cover = go.AddComponent<ScreenCover>(); go.AddComponent<Button>().onClick.AddListener(cover.OnTapView); }); }

        /// <summary>
        /// Builds the dialog, the cover and the present button, then a PresentManager holding the
        /// button and cover, with the button's tap routed to OpenPresent.
        /// </summary>
        void Present()
        {
            dialog = BuildDialog("Dialog");
            Cover();
            var button = Build("ButtonPresent", go => go.AddComponent<Button>()).GetComponent<Button>();
            buttonPresent = button.gameObject;
            Build("Present", go =>
            {
                var p = go.AddComponent<PresentManager>();
                Set(p, "buttonPresent", buttonPresent);
                Set(p, "cover", cover);
                button.onClick.AddListener(p.OpenPresent);
            });
            // Steps one frame so the manager can settle the button's state before a test checks
            // it.
            Engine.Step();
        }

        /// <summary>
        /// Saves the key as the current timestamp minus secondsAgo, as a string. For example, 3600
        /// means the bonus was taken an hour ago and 86000 means just under a day (86400 s) ago.
        /// </summary>
        static void Taken(AppPrefs.Keys key, long secondsAgo) =>
            PlayerPrefs.SetString(key.ToString(), (App.Model.Utils.GetTimestamp() - secondsAgo).ToString());

        /// <summary>
        /// FirstOrDefault gives null when the item isn't held, which SkippedAdOrCancelGivesNothing
        /// relies on.
        /// </summary>
        static UserItem Held(int itemId) => UserDataManager.GetInstance().Items.FirstOrDefault(i => i.ItemId == itemId);

        [Fact]
        public void LoginPresentGivesTheTierItemWithItsIcon()
        {
            // Raises max HP to 300 before the manager is built, so the item checked below is the
            // one given at that level.
            var user = UserDataManager.GetInstance();
            user.AddExtraPoint(20);
            user.AssignHPExtra(20);
            Assert.Equal(300, user.MaxHP);
            Present();
            Assert.True(buttonPresent.activeSelf);

            Tap(buttonPresent.transform);
            var item = new Items().FindById<Item>(2);
            Assert.InRange(Held(2).Count, 1, 2);
            Assert.Same(item.Icon(), dialog.Icon.sprite);
            Assert.Contains(item.Name, dialog.Headline.text);
            Assert.True(cover.gameObject.activeSelf);

            Tap(dialog.OkOnly);
            // Lets the closing animations finish before checking that the button and cover are
            // hidden.
            Engine.RunFor(0.6f);
            Assert.False(buttonPresent.activeSelf || cover.gameObject.activeSelf);
        }

        // Seeds Random so that the one-in-four ad roll offers the ad.
        static void AdRollWins()
        {
            // Tries seeds 1, 2, … until Range(1, 5), which draws from 1 to 4, gives 1. For
            // example, if seed 1 draws 3 and seed 2 draws 1, the loop stops at 2. Seeding with 2
            // again replays that draw, so the manager's first roll is 1.
            var seed = 0;
            do UnityEngine.Random.InitState(++seed); while (UnityEngine.Random.Range(1, 5) != 1);
            UnityEngine.Random.InitState(seed);
        }

        [Fact]
        public void NextDayAdPresentAsksPlaysTheAdAndGivesThreeOrFour()
        {
            // With the login bonus taken an hour ago, the winning roll makes the button offer the
            // ad, shown by the dialog's Cancel button.
            Taken(AppPrefs.Keys.GainLoginBonusTimestamp, 3600);
            AdRollWins();
            Present();

            Tap(buttonPresent.transform);
            Assert.True(dialog.Cancel.gameObject.activeSelf);
            Tap(dialog.Ok);
            Engine.RunFor(0.6f);
            Assert.InRange(Held(1).Count, 3, 4);
            Assert.True(dialog.Headline.gameObject.activeSelf && cover.gameObject.activeSelf);
            Tap(dialog.OkOnly);
            Engine.RunFor(0.6f);
            Assert.False(buttonPresent.activeSelf || cover.gameObject.activeSelf);
        }

        [Fact]
        public void SkippedAdOrCancelGivesNothing()
        {
            Taken(AppPrefs.Keys.GainLoginBonusTimestamp, 3600);
            // Stubs the ad outcome, so pressing Ok plays an ad that reports Skipped.
            Advertisement.Result = ShowResult.Skipped;
            AdRollWins();
            Present();
            Tap(buttonPresent.transform);
            Tap(dialog.Ok);
            Engine.RunFor(0.6f);
            Tap(buttonPresent.transform);
            Tap(dialog.Cancel);
            Engine.RunFor(0.6f);
            Assert.Null(Held(1));
            // Neither path records the one-day bonus: its timestamp stays 0 and no item 1 is held.
            Assert.Equal(0, AppPrefs.GetOneDayBonusTimeStamp());
        }

        [Fact]
        public void NothingIsOfferedWithinADayOfBoth()
        {
            // Login bonus 86000 s ago and the one-day bonus 60 s ago are both inside 86400 s, so
            // the button stays hidden.
            Taken(AppPrefs.Keys.GainLoginBonusTimestamp, 86000);
            Taken(AppPrefs.Keys.GainOneDayBonusTimestamp, 60);
            Present();
            Assert.False(buttonPresent.activeSelf);
        }

        PanelCollection collection;
        Toggle toggleEquipment, toggleMonster;

        /// <summary>
        /// The cells argument sets how many grid cells exist. Cells beyond the list's length are
        /// hidden.
        /// </summary>
        void Collection(int cells)
        {
            Cover();
            Build("PanelCollection", go =>
            {
                collection = go.AddComponent<PanelCollection>();
                collection.Cover = cover;
                collection.Grid = Child<PanelCollectionGrid>(collection, "Grid");
                for (var i = 0; i < cells; i++)
                {
                    var cell = Child<PanelCollectionGridItem>(collection.Grid, "Cell");
                    cell.Icon = Child<Image>(cell, "Icon");
                    cell.LabelName = Child<Text>(cell, "Name");
                    cell.DescriptionArea = Child<Image>(cell, "Description").gameObject;
                }
                collection.Switcher = Child<ToggleGroup>(collection, "Switcher");
                toggleEquipment = Child<Toggle>(collection.Switcher, "Toggle Equipment");
                toggleMonster = Child<Toggle>(collection.Switcher, "Toggle Monster");
                // Both toggles share the panel's group, with equipment starting on.
                toggleEquipment.group = toggleMonster.group = collection.Switcher;
                toggleEquipment.isOn = true;
            });
            // Listeners are added only after Build, so setting isOn during setup doesn't call
            // ChangeCurrentToggle before the panel is built.
            toggleMonster.onValueChanged.AddListener(collection.ChangeCurrentToggle);
            toggleEquipment.onValueChanged.AddListener(collection.ChangeCurrentToggle);
        }

        [Fact]
        public void CollectionListsEquipmentThenMonstersAndCloses()
        {
            var user = UserDataManager.GetInstance();
            user.AddTemporaryEquipment(new Equipments().FindById<Equipment>(3));
            user.SyncTemporary();
            user.AddMonsterRecord(new Monsters().FindById<Monster>(2));
            Collection(10);
            collection.Show();
            Engine.RunFor(0.6f);
            var cells = collection.Grid.GetComponentsInChildren<PanelCollectionGridItem>(true);
            // Held entries land at index id minus one here, so equipment 3 sits in cell 2 with a
            // white icon. Equipment 4 isn't held, so cell 3 shows the unknown label and a black
            // icon but keeps its sprite.
            Assert.Equal(("鉄の剣\nATK:12", Color.white), (cells[2].LabelName.text, cells[2].Icon.color));
            Assert.Equal(("不明\n---", Color.black), (cells[3].LabelName.text, cells[3].Icon.color));
            Assert.Same(new Equipments().FindById<Equipment>(4).Icon(), cells[3].Icon.sprite);
            // The equipment list fills cells 0 to 7; cell 8 onward is hidden.
            Assert.Equal(new[] { true, false }, new[] { cells[7], cells[8] }.Select(c => c.gameObject.activeSelf));

            Tap(toggleMonster);
            Assert.Equal("コウモリ\nNormal", cells[1].LabelName.text);
            Assert.Equal("不明\n---", cells[6].LabelName.text);
            // The monster list covers one more cell, 0 to 8, so the hide boundary moves to cell 9.
            Assert.Equal(new[] { true, false }, new[] { cells[8], cells[9] }.Select(c => c.gameObject.activeSelf));

            // ToggleDescription flips the description's y scale between 0 and 1. Each flip is
            // given 0.4 s to finish.
            cells[0].ToggleDescription();
            Engine.RunFor(0.4f);
            Assert.Equal(0f, cells[0].DescriptionArea.transform.localScale.y);
            cells[0].ToggleDescription();
            Engine.RunFor(0.4f);
            Assert.Equal(1f, cells[0].DescriptionArea.transform.localScale.y);

            collection.OnTapCloseButton();
            Engine.RunFor(0.4f);
            Assert.False(collection.IsShow || collection.gameObject.activeSelf || cover.gameObject.activeSelf);
        }

        PanelSettings settings;

        void Settings()
        {
            Build("PanelSettings", go =>
            {
                // The panel rests at y 800, and the end marker at y -200 is where Show slides it
                // to.
                go.transform.localPosition = new Vector3(0, 800, 0);
                settings = go.AddComponent<PanelSettings>();
                settings.Cover = cover;
                settings.TriggerBGM = Child<Toggle>(settings, "BGM");
                settings.TriggerSE = Child<Toggle>(settings, "SE");
                var marker = new GameObject("EndMarker");
                marker.transform.localPosition = new Vector3(0, -200, 0);
                Set(settings, "endMarker", marker);
            });
            // The toggles' bool value is dropped; the panel's handlers take no arguments.
            settings.TriggerBGM.onValueChanged.AddListener(_ => settings.OnChangeToggleBGM());
            settings.TriggerSE.onValueChanged.AddListener(_ => settings.OnChangeToggleSE());
        }

        [Fact]
        public void SettingsStartFromPrefsSaveTogglesAndSlide()
        {
            // BGM is saved as off and SE is left unset, so the toggles start off and on.
            AppPrefs.SaveSoundBGM(AppPrefs.YesNo.No);
            Cover();
            Settings();
            Engine.Step();
            Assert.True(!settings.TriggerBGM.isOn && settings.TriggerSE.isOn);

            var music = BgmManager.Instance.GetComponent<AudioSource>();
            Tap(settings.TriggerBGM);
            // Turning BGM on starts the clip at once; turning it off stops it and saves No.
            Assert.True(music.isPlaying && music.clip.name == "genomby");
            Tap(settings.TriggerBGM);
            Assert.False(music.isPlaying);
            Assert.Equal(AppPrefs.YesNo.No, AppPrefs.GetSoundBGM());
            Tap(settings.TriggerSE);
            Assert.Equal(AppPrefs.YesNo.No, AppPrefs.GetSoundSE());
        }

        [Fact]
        public void ContinueMenuShowsAndHides()
        {
            var menu = Build("MenuContinue", go => go.AddComponent<MenuContinueController>()).GetComponent<MenuContinueController>();
            // Build activates the object, yet it is inactive here, so the controller hides itself
            // when it starts.
            Assert.False(menu.gameObject.activeSelf);
            menu.Show();
            Engine.RunFor(0.6f);
            Assert.True(menu.IsShow && menu.transform.localScale.x == 1f);
            menu.Hide();
            Assert.False(menu.IsShow);
            Engine.RunFor(0.4f);
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void EachPanelRaisesTheCoverAndItsCloseButtonCoverTapOrBackKeyLiftsIt()
        {
            Collection(0);
            Settings();
            MenuContinueController menu = null;
            Build("MenuContinue", go => menu = go.AddComponent<MenuContinueController>());
            Build("BackKey", go =>
            {
                var back = go.AddComponent<TopReceiverBackKeyPress>();
                Set(back, "panelSettings", settings);
                Set(back, "panelCollection", collection);
                Set(back, "menuController", menu);
                Set(back, "screenCover", cover);
            });
            Engine.Step();
            // True only when no panel reports IsShow and the cover is hidden.
            Func<bool> closed = () => !(settings.IsShow || collection.IsShow || menu.IsShow || cover.gameObject.activeSelf);

            settings.Show();
            Engine.RunFor(0.6f);
            // The settings panel slides to the end marker's y and back to its 800 start; both are
            // compared to 3 decimal places.
            Assert.Equal(-200f, settings.transform.localPosition.y, 3);
            Assert.True(cover.gameObject.activeSelf);
            settings.OnTapClose();
            Engine.RunFor(0.6f);
            Assert.Equal(800f, settings.transform.localPosition.y, 3);
            Assert.True(closed());

            collection.Show();
            Engine.RunFor(0.6f);
            // A tap on the cover alone closes the open collection.
            Tap(cover);
            Engine.RunFor(0.4f);
            Assert.True(closed() && !collection.gameObject.activeSelf);

            menu.Show();
            Engine.RunFor(0.6f);
            Assert.True(cover.gameObject.activeSelf);
            // The first Escape closes the open menu. The second, with nothing open, loads the
            // Title scene after two frames.
            Engine.PressKey(KeyCode.Escape);
            Engine.RunFor(0.4f);
            Assert.True(closed() && !menu.gameObject.activeSelf);
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Engine.Step();
            Assert.Equal("Title", Engine.LoadedScene);
        }

        [Fact]
        public void ReleaseCheckMarksIOSOffAndroidAndNotWhenTheStoreCantBeReached()
        {
            // On Android the store request fails: it goes through a proxy on this machine that refuses it.
            System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy("http://127.0.0.1:9");
            Build("ReleaseChecker", go => go.AddComponent<ReleaseChecker>());
            // Up to 100 frames, 10 ms apart, give the refused request real time to fail before the
            // iOS flag is checked.
            for (var i = 0; i < 100; i++, Thread.Sleep(10)) Engine.Step();
            Assert.False(AppPrefs.IsReleasedIOS());
            // On IPhonePlayer a new checker sets the iOS flag within a single frame.
            Application.platform = RuntimePlatform.IPhonePlayer;
            Build("ReleaseChecker", go => go.AddComponent<ReleaseChecker>());
            Engine.Step();
            Assert.True(AppPrefs.IsReleasedIOS());
        }
    }
}
