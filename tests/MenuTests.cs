/*
 * Exercises the dungeon menu and its panels. The Scene class builds a Root hierarchy with the
 * stamina bar, dialog, cover, equipment, item and status panels, the point editor and one menu
 * element per MenuItemType, filling the components' fields by hand. Helpers make objects, text
 * fields and scroll lists with a row template, and tap buttons through their pointer-click
 * handler. Tests seed UserDataManager with equipment, items, points or avatars before building the
 * Scene, open a panel through the menu, and check the shown texts, the user data and what was
 * saved to the tables.
 */
using System;
using System.IO;
using System.Linq;
using App;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Model.Object;
using App.UI;
using App.UI.Quest;
using SWorker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static App.Tests.DungeonScene;
using Kind = App.UI.Quest.MenuElement.MenuItemType;

namespace App.Tests
{
    public class MenuTests : WorldTest
    {
        /// <summary>The dungeon screen's menu, panels, stamina bar, dialog and cover, wired as the scene wires them.</summary>
        class Scene
        {
            public Transform Root = new GameObject("Dungeon").transform;
            public Menu Menu;
            public MenuEquipment Equipment;
            public MenuItem Items;
            public MenuStatus Status;
            public Bar Stamina;
            public Dialog Dialog;
            public ScreenCover Cover;
            public Component EquipList, ItemList, AvatarList;

            public Scene()
            {
                // Root stays inactive while fields are filled, so Unity holds back Awake and
                // OnEnable of the added components until activation, when every reference is set.
                Root.gameObject.SetActive(false);
                Stamina = Add<Bar>("Stamina Player", Root);
                Stamina.CharaName = Txt(Stamina.transform);
                var player = Add<PlayerStaminaController>("Player", Root);
                Dialog = DungeonScene.BuildDialog("Dialog");
                Cover = Add<ScreenCover>("Cover", Root);

                Equipment = Add<MenuEquipment>("Equipment", Root);
                // Each panel's InfiniteScroll is taken from the object List built, so the panel's
                // list and its scroll share one object.
                EquipList = Equipment.Content = List<ScrollMenuEquipmentContent>(Equipment.transform, "Name", "Value");
                Equipment.infiniteScroll = EquipList.GetComponent<InfiniteScroll>();
                Items = Add<MenuItem>("Items", Root);
                ItemList = Items.MenuItemScroll = List<ScrollMenuItem>(Items.transform, "Name", "Count");
                // Potions used from this list heal through this controller, which is what moves
                // the bar in the potion test.
                Items.MenuItemScroll.PlayerStamina = player;
                Items.infiniteScroll = ItemList.GetComponent<InfiniteScroll>();

                Status = Add<MenuStatus>("Status", Root);
                var st = Status.transform;
                Status.AvatarIcon = Add<Image>("Face", st);
                Status.PlayerName = Txt(st); Status.ExtraTotal = Txt(st); Status.StaminaCurrent = Txt(st); Status.StaminaMax = Txt(st);
                Status.SubCover = new GameObject("SubCover");
                Status.SubCover.transform.SetParent(st, false);
                Status.PanelAvatars = Add<MenuAvatars>("Avatars", st);
                AvatarList = Status.PanelAvatars.ScrollAvatar = List<ScrollMenuAvatar>(Status.PanelAvatars.transform, "Name");
                var e = Status.PanelEditor = Add<PanelPointEdit>("Editor", st);
                e.ExtraPoint = Txt(e.transform); e.UnAssignExtraPoint = Txt(e.transform);
                e.HP = Txt(e.transform); e.ATK = Txt(e.transform); e.DEF = Txt(e.transform);
                // The editor changes the stamina bar and the status panel as points move; the
                // tests expect StaminaMax to follow HP points.
                e.ParentPanel = Status; e.PlayerHP = Stamina;
                Status.WeaponEquipmentInfo = Info(PanelEquipmentInfo.EquipmentType.Weapon);
                Status.ProtectorEquipmentInfo = Info(PanelEquipmentInfo.EquipmentType.Protector);

                Menu = Add<Menu>("Menu", Root);
                ((RectTransform)Menu.transform).sizeDelta = new Vector2(1080, 0);
                Menu.menuEquipment = Equipment; Menu.menuItem = Items; Menu.menuStatus = Status;
                // One element per MenuItemType, named after it so Open and the tests can find it;
                // each button calls OnTapItem with its own element.
                foreach (Kind kind in Enum.GetValues(typeof(Kind)))
                {
                    var element = Add<MenuElement>(kind.ToString(), Menu.transform);
                    element.ItemType = kind;
                    var menu = Menu;
                    element.gameObject.AddComponent<Button>().onClick.AddListener(() => menu.OnTapItem(element));
                }
                var back = Add<DungeonReceiverBackKeyPress>("BackKey", Root);
                Set(back, "menu", Menu); Set(back, "menuEquipment", Equipment); Set(back, "menuStatus", Status); Set(back, "menuItem", Items);
                Root.gameObject.SetActive(true);
                Engine.Step();
            }

            /// <summary>
            /// Builds a weapon or protector info block with its icon and four texts, tied to the
            /// status panel.
            /// </summary>
            PanelEquipmentInfo Info(PanelEquipmentInfo.EquipmentType type)
            {
                var info = Add<PanelEquipmentInfo>(type.ToString(), Status.transform);
                var t = info.transform;
                info.CurrentEquipmentType = type; info.ParentPanel = Status; info.Icon = Add<Image>("Icon", t);
                info.Total = Txt(t); info.EquipmentName = Txt(t); info.EquipmentValue = Txt(t); info.AtachePoint = Txt(t);
                return info;
            }

            /// <summary>
            /// Opens the menu, waits out its half-second animation, taps the element named after
            /// kind and waits again, after which that kind's panel is expected to be shown.
            /// </summary>
            public void Open(Kind kind)
            {
                Menu.OnTap();
                Engine.RunFor(0.5f);
                Tap(Menu.transform.Find(kind.ToString()).GetComponent<Button>());
                Engine.RunFor(0.5f);
            }
        }

        static T Add<T>(string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        static Text Txt(Transform parent) { return Add<Text>("Text", parent); }

        /// <summary>A list object with its row template: a button with an icon and the named texts.</summary>
        static T List<T>(Transform parent, params string[] texts) where T : Component
        {
            // The row template stays inactive and is given to InfiniteScroll as ItemBase; shown
            // rows carry its Button, Icon image and one Text per name, which Label reads.
            var row = new GameObject("Row");
            row.SetActive(false);
            row.AddComponent<Button>();
            ((RectTransform)row.transform).sizeDelta = new Vector2(600, 100);
            Add<Image>("Icon", row.transform);
            foreach (var name in texts) Add<Text>(name, row.transform);
            var list = new GameObject("List");
            list.transform.SetParent(parent, false);
            list.AddComponent<InfiniteScroll>().ItemBase = row;
            return list.AddComponent<T>();
        }

        /// <summary>
        /// GetComponentsInChildren skips inactive objects by default, so the inactive template is
        /// not counted as a row.
        /// </summary>
        static Button[] Rows(Component list) { return list.GetComponentsInChildren<Button>(); }
        static string Label(Button row, string name) { return row.transform.Find(name).GetComponent<Text>().text; }
        /// <summary>
        /// Goes through the Button's own pointer-click handling rather than invoking onClick
        /// directly.
        /// </summary>
        static void Tap(Button button) { button.OnPointerClick(new PointerEventData()); }
        static UserDataManager Data { get { return UserDataManager.GetInstance(); } }
        static Equipment Gear(int id) { return new Equipments().FindById<Equipment>(id); }
        static Item Potion { get { return new Items().FindById<Item>(1); } }

        [Fact]
        public void MenuOpensWhereEachElementSaysAndCloses()
        {
            var s = new Scene();
            s.Menu.OnTap();
            Engine.RunFor(0.5f);
            Assert.True(s.Menu.IsShow);
            // Opening sets the menu's height to 80 while keeping the width set at build.
            Assert.Equal(80f, ((RectTransform)s.Menu.transform).sizeDelta.y);
            Assert.True(s.Cover.gameObject.activeSelf);

            // Without equipment or items these elements only show a dialog and open no panel.
            Tap(s.Menu.transform.Find("Equipment").GetComponent<Button>());
            Assert.Equal("装備を持っていないみたいです...", s.Dialog.Message.text);
            Tap(s.Menu.transform.Find("Item").GetComponent<Button>());
            Assert.Equal("アイテムを持っていないみたいです...", s.Dialog.Message.text);
            Assert.False(s.Equipment.IsShow || s.Items.IsShow);
            s.Dialog.TapOK();
            Engine.RunFor(0.6f);

            // With one potion the Item element opens the item panel and hides the menu; closing
            // the panel also lifts the cover.
            Data.AddItem(Potion, 1);
            Tap(s.Menu.transform.Find("Item").GetComponent<Button>());
            Engine.RunFor(0.5f);
            Assert.True(s.Items.IsShow && s.Items.gameObject.activeSelf);
            Assert.False(s.Menu.IsShow);
            s.Items.OnTap();
            Engine.RunFor(0.5f);
            Assert.False(s.Items.gameObject.activeSelf || s.Cover.gameObject.activeSelf);

            s.Open(Kind.Status);
            Assert.True(s.Status.IsShow && s.Status.gameObject.activeSelf);
            s.Status.OnTapClode();
            Engine.RunFor(0.5f);

            s.Menu.OnTap();
            Engine.RunFor(0.5f);
            s.Menu.OnTapClose();
            Engine.RunFor(0.5f);
            Assert.False(s.Menu.gameObject.activeSelf || s.Cover.gameObject.activeSelf);

            // The BackTop element loads the Top scene.
            s.Open(Kind.BackTop);
            Assert.Equal("Top", Engine.LoadedScene);
        }

        [Fact]
        public void EquippingFromTheListChangesTotalsAndStatus()
        {
            Data.AddTemporaryEquipment(Gear(1));
            Data.AddTemporaryEquipment(Gear(2));
            var s = new Scene();
            s.Open(Kind.Equipment);
            var rows = Rows(s.EquipList);
            Assert.Equal(2, rows.Length);
            // Rows follow the order the equipment was added: id 1 with ATK +5, then id 2 with DEF
            // +3.
            Assert.Equal(("木の剣", "ATK +5"), (Label(rows[0], "Name"), Label(rows[0], "Value")));
            Assert.Equal("DEF +3", Label(rows[1], "Value"));

            Tap(rows[0]);
            Engine.Step();
            Tap(Rows(s.EquipList)[1]);
            Engine.Step();
            // Equipping both makes AtkTotal 5 and DefTotal 3, and equipped rows are no longer
            // interactable.
            Assert.Equal((5, 3), (Data.AtkTotal, Data.DefTotal));
            Assert.All(Rows(s.EquipList), row => Assert.False(row.interactable));

            s.Equipment.OnTap();
            Engine.RunFor(0.5f);
            s.Open(Kind.Status);
            var weapon = s.Status.WeaponEquipmentInfo;
            var protector = s.Status.ProtectorEquipmentInfo;
            Assert.Equal(("木の剣", "+5", "5"), (weapon.EquipmentName.text, weapon.EquipmentValue.text, weapon.Total.text));
            Assert.Equal(("革の鎧", "+3", "3"), (protector.EquipmentName.text, protector.EquipmentValue.text, protector.Total.text));
        }

        [Fact]
        public void UsingAPotionRaisesHPAndUsesOneUp()
        {
            Data.HP = 20;
            Data.AddItem(Potion, 2);
            var s = new Scene();
            // The bar starts at the saved HP 20; one potion raises it to MaxHP 100, cuts the count
            // from x2 to x1 and saves both the item count and HP to the tables.
            Assert.Equal(20, s.Stamina.ActualValue);
            s.Open(Kind.Item);
            var row = Rows(s.ItemList).Single();
            Assert.Equal(("ポーション", "x2"), (Label(row, "Name"), Label(row, "Count")));

            Tap(row);
            Engine.Step();
            Assert.Equal((100, 100), (s.Stamina.ActualValue, Data.HP));
            Assert.Equal("x1", Label(Rows(s.ItemList).Single(), "Count"));
            Assert.Equal((1, 100), (new UserItems().FindAll<UserItem>().Single().Count, new Users().Find().HP));
        }

        [Fact]
        public void StatusPanelShowsPlayerWithoutEquipmentAndClosesOnlyUnlocked()
        {
            // Four extra points with one on ATK: the weapon block shows +1 and total 1 with no
            // weapon, and the protector with no points shows - and 0.
            Data.AddExtraPoint(4);
            Data.AssignATKExtra(1);
            Data.HP = 60;
            var s = new Scene();
            s.Open(Kind.Status);
            var st = s.Status;
            Assert.Equal(("勇者", "4", "60", "100"), (st.PlayerName.text, st.ExtraTotal.text, st.StaminaCurrent.text, st.StaminaMax.text));
            Assert.Equal(Data.EquipAvatar.Face().name, st.AvatarIcon.sprite.name);
            var weapon = st.WeaponEquipmentInfo;
            var protector = st.ProtectorEquipmentInfo;
            Assert.Equal(("そうびしていません", "-", "+1", "1"), (weapon.EquipmentName.text, weapon.EquipmentValue.text, weapon.AtachePoint.text, weapon.Total.text));
            Assert.Equal(("そうびしていません", "-", "-", "0"), (protector.EquipmentName.text, protector.EquipmentValue.text, protector.AtachePoint.text, protector.Total.text));

            // Locked keeps the status panel open on close; once unlocked it closes and the cover
            // goes with it.
            st.Locked = true;
            st.OnTapClode();
            Engine.RunFor(0.5f);
            Assert.True(st.gameObject.activeSelf);
            st.Locked = false;
            st.OnTapClode();
            Engine.RunFor(0.5f);
            Assert.False(st.gameObject.activeSelf || s.Cover.gameObject.activeSelf);
        }

        [Fact]
        public void PointEditorRaisesLowersSplitsAndWarns()
        {
            // Eight free points: raising and lowering a stat by one moves one point between it and
            // the free count. AssignAuto splits 8 as 2 each with the remainder 2 going to HP and
            // ATK, giving 3, 3, 2; three HP points take MaxHP from 100 to 130.
            Data.AddExtraPoint(8);
            var s = new Scene();
            s.Open(Kind.Status);
            s.Status.OnTapEditor();
            var e = s.Status.PanelEditor;
            var assign = new Action<int>[] { e.AssignHP, e.AssignATK, e.AssignDEF };
            var shown = new[] { e.HP, e.ATK, e.DEF };
            for (int i = 0; i < 3; i++)
            {
                assign[i](1);
                Assert.Equal(("1", "7"), (shown[i].text, e.UnAssignExtraPoint.text));
                assign[i](-1);
                Assert.Equal(("0", "8"), (shown[i].text, e.UnAssignExtraPoint.text));
            }

            e.AssignAuto();
            Assert.Equal(("3", "3", "2", "0"), (e.HP.text, e.ATK.text, e.DEF.text, e.UnAssignExtraPoint.text));
            Assert.Equal("130", s.Status.StaminaMax.text);

            // With none free, one more point brings up the dialog; while it is up the status panel
            // does not close, and after OK it does.
            e.AssignATK(1);
            Assert.Equal("割り振り可能なポイントがありません", s.Dialog.Message.text);
            s.Status.OnTapClode();
            Engine.RunFor(0.5f);
            Assert.True(s.Status.IsShow && s.Status.gameObject.activeSelf);
            s.Dialog.TapOK();
            Engine.RunFor(0.6f);
            s.Status.OnTapClode();
            Engine.RunFor(0.5f);
            Assert.False(s.Status.gameObject.activeSelf);
        }

        [Fact]
        public void ChosenAvatarReachesBarAndIsSavedOnClose()
        {
            // Avatar 2 joins the default one; choosing it switches the equipped avatar and the
            // bar's name at once, and tapping the sub cover hides the list and saves AvatarId.
            Data.AddAvatar(2, false);
            var s = new Scene();
            Assert.Equal("勇者", s.Stamina.CharaName.text);
            s.Open(Kind.Status);
            s.Status.OnTapAvatar();
            var rows = Rows(s.AvatarList);
            Assert.Equal(new[] { "勇者", "魔法使い" }, rows.Select(r => Label(r, "Name")));

            Tap(rows[1]);
            Assert.Equal(2, Data.EquipAvatar.RowID);
            Assert.Equal("魔法使い", s.Stamina.CharaName.text);
            s.Status.OnTapSubCover();
            Assert.False(s.Status.PanelAvatars.gameObject.activeSelf);
            Assert.Equal(2, new Users().Find().AvatarId);
        }

        [Fact]
        public void ShareSavesScreenshotAndPostsOrFallsBackToChooser()
        {
            // The canvas stays inactive until the share buttons' fields are set.
            var root = new GameObject("Canvas");
            root.SetActive(false);
            var canvas = root.AddComponent<Canvas>();
            root.AddComponent<CanvasScaler>();
            var target = (RectTransform)Add<Image>("Board", root.transform).transform;
            target.sizeDelta = new Vector2(600, 400);
            // Builds a share button bound to the canvas, the 600x400 board to capture, and its
            // service.
            ButtonShare Share(string name, ButtonShare.ShareSNS sns)
            {
                var button = Add<ButtonShare>(name, root.transform);
                Set(button, "ownerCanvas", canvas); Set(button, "targetRectTransform", target); Set(button, "snsType", sns);
                return button;
            }
            var twitter = Share("Share Twitter", ButtonShare.ShareSNS.Twitter);
            var line = Share("Share Line", ButtonShare.ShareSNS.Line);
            root.SetActive(true);

            // A share writes shot.png to persistentDataPath and posts it with the share tag and
            // the Android store link.
            twitter.OnClickTwitter();
            Engine.Step();
            var shot = Path.Combine(Application.persistentDataPath, "shot.png");
            Assert.True(File.ReadAllBytes(shot).Length > 0);
            var post = SocialWorker.Posts.Single();
            Assert.Equal(("Twitter", shot), (post.Service, post.ImagePath));
            Assert.Contains(Config.ShareTag, post.Message);
            Assert.Contains(Config.Url.StoreAndroid.Text(), post.Message);

            // When the service reports NotAvailable, the share falls back to a chooser post; the
            // posted service follows snsType, so the Line button's call posts as Line first.
            SocialWorker.Result = SocialWorkerResult.NotAvailable;
            line.OnClickTwitter();
            Engine.Step();
            Assert.Equal(new[] { "Twitter", "Line", "Chooser" }, SocialWorker.Posts.Select(p => p.Service));
        }

        [Fact]
        public void BackKeyClosesMenuThenPanelThenGoesTop()
        {
            Data.AddItem(Potion, 1);
            var s = new Scene();
            s.Menu.OnTap();
            Engine.RunFor(0.5f);
            // Escape closes the open menu first, then an open panel while staying in the dungeon,
            // and only with nothing open loads Top.
            Engine.PressKey(KeyCode.Escape);
            Engine.RunFor(0.5f);
            Assert.False(s.Menu.gameObject.activeSelf);

            s.Open(Kind.Item);
            Engine.PressKey(KeyCode.Escape);
            Engine.RunFor(0.5f);
            Assert.False(s.Items.gameObject.activeSelf);
            Assert.NotEqual("Top", Engine.LoadedScene);

            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Assert.Equal("Top", Engine.LoadedScene);
        }

        [Fact]
        public void PointRulesLowerWithoutFreePointsAndSplitRemainders()
        {
            // Seven points split 2 each with the remainder 1 to HP: 3, 2, 2. Lowering needs no
            // free points and returns each point, leaving 3 free, which a second AssignAuto splits
            // one each back to 3, 2, 2; a third finds none and shows the dialog.
            Data.AddExtraPoint(7);
            var s = new Scene();
            s.Open(Kind.Status);
            s.Status.OnTapEditor();
            var e = s.Status.PanelEditor;
            e.AssignAuto();
            Assert.Equal(("3", "2", "2"), (e.HP.text, e.ATK.text, e.DEF.text));
            e.AssignHP(-1);
            e.AssignATK(-1);
            e.AssignDEF(-1);
            Assert.Equal(("2", "1", "1", "3"), (e.HP.text, e.ATK.text, e.DEF.text, e.UnAssignExtraPoint.text));
            e.AssignAuto();
            Assert.Equal(("3", "2", "2", "0"), (e.HP.text, e.ATK.text, e.DEF.text, e.UnAssignExtraPoint.text));
            e.AssignAuto();
            Assert.Equal("割り振り可能なポイントがありません", s.Dialog.Message.text);
        }

        [Fact]
        public void EquippingReplacesOnlyTheSameKindAndLastItemLeavesList()
        {
            // Ids 1 and 3 are swords and 2 is armour: taking the armour, then the wooden sword,
            // then the iron sword ends with the iron sword and the armour equipped, and the
            // replaced wooden sword row becomes tappable again.
            Data.AddTemporaryEquipment(Gear(1));
            Data.AddTemporaryEquipment(Gear(2));
            Data.AddTemporaryEquipment(Gear(3));
            Data.AddItem(Potion, 1);
            var s = new Scene();
            s.Open(Kind.Equipment);
            Tap(Rows(s.EquipList)[1]);
            Engine.Step();
            Tap(Rows(s.EquipList)[0]);
            Engine.Step();
            Tap(Rows(s.EquipList)[2]);
            Engine.Step();
            Assert.Equal(("鉄の剣", "革の鎧"), (Data.Weapon.Name, Data.Protector.Name));
            Assert.Equal(new[] { true, false, false }, Rows(s.EquipList).Select(r => r.interactable));

            s.Equipment.OnTap();
            Engine.RunFor(0.5f);
            s.Open(Kind.Item);
            // Using the only potion removes its row and leaves HasItems false.
            Tap(Rows(s.ItemList).Single());
            Engine.Step();
            Assert.Empty(Rows(s.ItemList));
            Assert.False(Data.HasItems);
        }
    }
}
