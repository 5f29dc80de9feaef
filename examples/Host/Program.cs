// The start: a console host that plays the engine's part for the game's scripts. It sets up the save
// data as the top screen does, builds the dungeon screen, taps two panels of floor 1 with the
// skip-animation preference on, and prints what happened.
using System;
using System.IO;
using System.Reflection;
using App.Model.Data;
using App.Model.Object;
using App.Observal;
using App.UI;
using App.UI.Quest;
using App.UI.Top;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Program
{
    /// <summary>
    /// Names of the four floor layouts; the digits after the sixth character give how many panels
    /// BuildDungeon makes under each, e.g. "Panels16".Substring(6) is "16", so 16 Panel children.
    /// </summary>
    static readonly string[] Fields = { "Panels8", "Panels16", "Panels24", "Panels48" };

    static int Main()
    {
        // Each run starts from an empty data folder, so AbstractTable finds no save file and
        // builds a fresh one, and UserDataManager.Setup makes a new user on floor 1 with BaseHP.
        var folder = Path.Combine(Path.GetTempPath(), "dungeon-host");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Engine.Reset(folder);
        Engine.BuildScenes.AddRange(Enum.GetNames(typeof(SceneConector.Scenes)));
        // BuildDungeon supplies the objects of the scene named Dungeon when it loads.
        Engine.RegisterScene("Dungeon", BuildDungeon);

        // The top screen: UserController opens (or makes) the save data.
        new GameObject("UserController").AddComponent<UserController>();
        // Gives the UserController added above a frame to run before the preference is saved and
        // the dungeon loads.
        Engine.Step();
        // Saved before the dungeon loads, so the dungeon's scripts can read it as they wake.
        AppPrefs.SaveSkipAnimation(AppPrefs.YesNo.Yes);
        SceneConector.Instance.LoadScene(SceneConector.Scenes.Dungeon);
        // Gives the load, and the new scene's objects, frames to run before they are looked up
        // below.
        Engine.Steps(2);

        var user = UserDataManager.GetInstance();
        var field = Object.FindObjectOfType<Panels>();
        var message = Object.FindObjectOfType<ResultMessageManager>();
        var resolved = false;
        // The |= keeps the flag true once any RestoreCamera notification arrives, which ends the
        // wait loop below.
        NotificationCenter.GetInstance().AddObserver(n => resolved |= n.Key == Notification.Keys.RestoreCamera);
        Console.WriteLine("Floor " + user.CurrentFloor + ": " + Object.FindObjectOfType<AreaName>().GetComponent<Text>().text + " (" + field.Total() + " panels)");

        // Read before the taps, because the result below is chosen by comparing these two card
        // types.
        var a = field.Get(0).CurrentCard.CardType;
        var b = field.Get(1).CurrentCard.CardType;
        // Sends each panel a pointer click, panel 0 first, straight to its IPointerClickHandler
        // components, as a tap would.
        foreach (var i in new[] { 0, 1 })
            ExecuteEvents.Execute<IPointerClickHandler>(field.Get(i).gameObject, new PointerEventData(), (h, e) => h.OnPointerClick((PointerEventData) e));
        Console.WriteLine("Cards: " + FloorCard.GetHeadline(a) + " / " + FloorCard.GetHeadline(b));
        // Steps at most 1200 frames, stopping early once RestoreCamera was seen, the scene is no
        // longer Dungeon, or the floor has changed from 1.
        for (var frame = 0; frame < 1200 && !resolved && Engine.LoadedScene == "Dungeon" && user.CurrentFloor == 1; frame++) Engine.Step();

        string happened;
        // Checked in order: different card types mean no match; otherwise a switch to Battle
        // reports the dungeon step passed in the scene args; otherwise the result message text,
        // with newlines turned into spaces.
        if (a != b) happened = "no match";
        else if (Engine.LoadedScene == "Battle") happened = "a battle on stage " + SceneConector.Instance.PullArgs()[SceneConector.Args.DungeonStep];
        else happened = message.Message.text.Replace("\n", " ");
        Console.WriteLine("Result: " + happened);
        Console.WriteLine("HP: " + user.HP + "/" + user.MaxHP + ", points: " + user.ExtraPoint + ", floor now: " + user.CurrentFloor);
        return 0;
    }

    /// <summary>
    /// Creates a named object with the given components; with a parent it is attached keeping its
    /// local transform (worldPositionStays false).
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Returns the T component of a new child named name, used to fill the fields of the scripts
    /// built below.
    /// </summary>
    static T Part<T>(GameObject parent, string name) where T : Component
    {
        return Make(name, parent.transform, typeof(T)).GetComponent<T>();
    }

    /// <summary>The dungeon scene's objects that PanelManager finds, each set up before it wakes.</summary>
    static void BuildDungeon()
    {
        Build("DialogFor3D", go =>
        {
            var d = go.AddComponent<Dialog>();
            d.Message = Part<Text>(go, "Message");
            d.Headline = Part<Text>(go, "Headline");
            d.Picture = Part<Image>(go, "Picture");
            d.Icon = Part<Image>(go, "Icon");
            d.Ok = Part<Button>(go, "Ok");
            d.Cancel = Part<Button>(go, "Cancel");
            d.OkOnly = Part<Button>(go, "OkOnly");
            // OkText is a non-public instance field of Dialog, so it is set through reflection; if
            // the field were renamed, GetField would return null and this call would throw.
            typeof(Dialog).GetField("OkText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d, Part<Text>(go, "OkText"));
        });
        // The Animator CamerAngle drives is added to the same object.
        Build("CenterPoint", go => go.AddComponent<CamerAngle>().AnimatorCameraAngle = go.AddComponent<Animator>());
        foreach (var name in new[] { "ResultBoardLeft", "ResultBoardRight" })
            Build(name, go => { var r = go.AddComponent<ResultBoard>(); r.Icon = Part<Image>(go, "Icon"); r.Headline = Part<Text>(go, "Headline"); });
        Build("ResultMessagePanel", go => { var m = go.AddComponent<ResultMessageManager>(); m.Message = Part<Text>(go, "Message"); m.Icon = Part<Image>(go, "Icon"); go.AddComponent<Button>().onClick.AddListener(m.OnTap); });
        // Named in full to pick the SoundController in App.UI.Quest.
        Make("Sound", null, typeof(App.UI.Quest.SoundController));
        Build("Stamina Player", go => go.AddComponent<Bar>().CharaName = Part<Text>(go, "Name"));
        Make("Player", null, typeof(PlayerStaminaController));
        foreach (var name in new[] { "WallLeft", "WallRight", "WallBack", "Ground" }) Make(name, null, typeof(MeshRenderer));
        Make("AreaName", null, typeof(Text), typeof(AreaName));
        Make("ScreenCover", null, typeof(ScreenCover));
        Build("PanelManager", go =>
        {
            // The tag is set while the object is still inactive, so it is already in place when
            // PanelManager wakes.
            go.tag = "PanelManager";
            var pm = go.AddComponent<PanelManager>();
            pm.PanelsField = Array.ConvertAll(Fields, name =>
            {
                var f = Make(name, go.transform);
                // Each layout starts inactive, so the Panels component added to it does not wake
                // here.
                f.SetActive(false);
                // Each child is tagged PanelManager.TagPanel and carries a MeshRenderer and a
                // Panel script.
                for (var i = 0; i < int.Parse(name.Substring(6)); i++) Make("Panel" + i, f.transform, typeof(MeshRenderer), typeof(Panel)).tag = PanelManager.TagPanel;
                return f.AddComponent<Panels>();
            });
            // One wall and one floor material per layout, in Fields order.
            pm.WallMaterials = Array.ConvertAll(Fields, n => new Material());
            pm.FloorMaterials = Array.ConvertAll(Fields, n => new Material());
            // Three wall slots and two result board slots, left null.
            pm.Wall = new MeshRenderer[3];
            pm.DecidedPanels = new ResultBoard[2];
        });
    }

    /// <summary>
    /// The object stays inactive while setup adds components and fills their fields; Unity runs
    /// Awake and OnEnable only on SetActive(true), so those scripts see the filled fields.
    /// </summary>
    static void Build(string name, Action<GameObject> setup)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        setup(go);
        go.SetActive(true);
    }
}
