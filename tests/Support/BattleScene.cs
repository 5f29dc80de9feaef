/*
 * Base for battle tests that builds the Battle scene by hand. The constructor defines layers and
 * fills the prefabs the battle loads (player, nine monsters, effects, trap and bomb) with the
 * components each needs. Start registers BuildScene under the name "Battle" and loads it through
 * SceneConector; BuildScene creates the camera, bars, joystick, dialog, messages, counter, map,
 * sound and scene manager, and fills their private fields by reflection. The properties then find
 * the live player and mobs, and Collide, Trigger and Stay send the messages a physics engine
 * would.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using App.Model;
using App.Model.Data;
using App.Model.Object;
using App.UI;
using App.UI.Battle;

namespace App.Tests
{
    /// <summary>
    /// Plays the host of the Battle scene: the prefabs the battle instantiates and the scene's objects.
    /// </summary>
    public abstract class BattleScene : WorldTest
    {
        protected TiledMapCreator Map;
        protected App.UI.Battle.SceneManager Scene;
        protected MessageManager Messages;
        protected CNJoystick Stick;
        protected Dialog Dialog;
        protected Text Counter;
        protected Bar EnemyBar;
        protected GameObject Camera;
        protected UserDataManager User;

        protected BattleScene()
        {
            User = UserDataManager.GetInstance();
            // The Player and Enemy layer names are defined before any prefab or scene object is
            // built.
            Engine.DefineLayer("Player");
            Engine.DefineLayer("Enemy");
            AppPrefs.DoneBattle();
            var player = Engine.Prefab(Player.ResourcePath);
            player.tag = "Player";
            Add(player, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D),
                typeof(Player), typeof(PlayerStaminaController), typeof(Battler), typeof(StickController));
            foreach (var name in new[] { "Slime", "Bat", "Goblin", "Skeleton", "Golem", "Mimic", "KingSlime", "Minotaur", "DemonLord" })
            {
                // Each monster prefab is tagged Enemy and gets a child Sensor with a trigger
                // collider, whose parent field points back to the monster's Mob.
                var mob = Engine.Prefab("Prefabs/Monsters/" + name);
                mob.tag = "Enemy";
                Add(mob, typeof(Rigidbody2D), typeof(Animator), typeof(BoxCollider2D), typeof(Mob));
                var sensor = new GameObject("Sensor");
                sensor.transform.SetParent(mob.transform, false);
                sensor.AddComponent<Sensor>().parent = mob.GetComponent<Mob>();
                sensor.AddComponent<BoxCollider2D>().isTrigger = true;
            }
            // The Contact and Aura effects are registered with no components added.
            Engine.Prefab("Prefabs/Effects/Contact");
            Engine.Prefab("Prefabs/Effects/Aura");
            Add(Engine.Prefab("Prefabs/Objects/Trap"), typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Trap));
            Add(Engine.Prefab("Prefabs/Skills/Bomb"), typeof(BoxCollider2D), typeof(Animator), typeof(App.Model.Object.Skills.Mine));
        }

        protected static void Add(GameObject go, params System.Type[] types)
        {
            // Components are added in the order listed.
            foreach (var t in types) go.AddComponent(t);
        }

        protected static void Set(object target, string field, object value)
        {
            // GetField returns null when the runtime type declares no such non-public instance
            // field (private fields of base classes aren't found), and SetValue then throws
            // NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        static Text Label(string name, Transform parent)
        {
            return Build(name, null, parent).AddComponent<Text>();
        }

        static Button Button(string name, Transform parent)
        {
            return Build(name, null, parent).AddComponent<Button>();
        }

        /// <summary>Loads the Battle scene for the stage as a matched pair does, and runs until the map is set up.</summary>
        protected void Start(int stageId)
        {
            // The builder is registered before LoadScene, so the load can build the scene. The
            // stage id travels under DungeonStep.
            Engine.RegisterScene("Battle", BuildScene);
            SceneConector.Instance.LoadScene(SceneConector.Scenes.Battle,
                new Dictionary<SceneConector.Args, object> { { SceneConector.Args.DungeonStep, stageId } });
            // Three Steps is a fixed allowance; a test that needs more setup time must step on its
            // own.
            Engine.Steps(3);
        }

        void BuildScene()
        {
            Camera = Build("Main Camera", go =>
            {
                // The MainCamera tag lets Camera.main find it, since that returns the first
                // enabled camera with this tag. Both image effects start disabled.
                go.tag = "MainCamera";
                Add(go, typeof(Camera), typeof(CameraWork));
                go.AddComponent<BloomOptimized>().enabled = false;
                go.AddComponent<NoiseAndScratches>().enabled = false;
            });
            // Only the enemy's bar is kept; the player's bar just has to exist.
            StaminaBar("Stamina Player");
            EnemyBar = StaminaBar("Stamina Enemy");
            // The joystick is created as a child of CNControlCamera.
            Stick = Build("CNJoystick", null, Build("CNControlCamera").transform).AddComponent<CNJoystick>();
            Dialog = Build("Dialog", d =>
            {
                var dialog = d.AddComponent<Dialog>();
                dialog.Message = Label("Message", d.transform);
                dialog.Headline = Label("Headline", d.transform);
                dialog.Picture = Build("Picture", null, d.transform).AddComponent<Image>();
                dialog.Icon = Build("Icon", null, d.transform).AddComponent<Image>();
                dialog.Ok = Button("Ok", d.transform);
                dialog.Cancel = Button("Cancel", d.transform);
                dialog.OkOnly = Button("OkOnly", d.transform);
                // OkText is private, so it is set by reflection like the scene manager's fields
                // below.
                Set(dialog, "OkText", Label("OkText", d.transform));
            }).GetComponent<Dialog>();
            Messages = Build("Messages", m => m.AddComponent<MessageManager>().Message = Label("Text", m.transform)).GetComponent<MessageManager>();
            // The chained assignment puts the same label into the MonsterCounter's Counter field
            // and the test's Counter field.
            var counter = Build("Counter", c => Counter = c.AddComponent<MonsterCounter>().Counter = Label("Text", c.transform)).GetComponent<MonsterCounter>();
            // The map is tagged TiledMap, and its private counter field is given the
            // MonsterCounter built just above.
            Map = Build("TiledMap", m => { m.tag = "TiledMap"; Set(m.AddComponent<TiledMapCreator>(), "monsterConter", counter); }).GetComponent<TiledMapCreator>();
            Build("Sound", s => s.AddComponent<App.UI.Battle.SoundController>().mapCreator = Map);
            // The scene manager is built last, so that the dialog, joystick, messages and camera
            // effects it is given already exist.
            Scene = Build("SceneManager", s =>
            {
                var scene = s.AddComponent<App.UI.Battle.SceneManager>();
                Set(scene, "dialog", Dialog);
                Set(scene, "joystick", Stick);
                Set(scene, "messageManager", Messages);
                Set(scene, "bloom", Camera.GetComponent<BloomOptimized>());
                Set(scene, "noiseAndScrathces", Camera.GetComponent<NoiseAndScratches>());
            }).GetComponent<App.UI.Battle.SceneManager>();
        }

        static Bar StaminaBar(string name)
        {
            return Build(name, g => g.AddComponent<Bar>().CharaName = Label("Name", g.transform)).GetComponent<Bar>();
        }

        /// <summary>
        /// Player is looked up by tag on each use, so it always reflects the current player. If
        /// none exists, GetComponent is called on null and throws.
        /// </summary>
        protected Player Player { get { return GameObject.FindWithTag("Player").GetComponent<Player>(); } }
        protected PlayerStaminaController Stamina { get { return Player.GetComponent<PlayerStaminaController>(); } }
        protected List<Mob> Mobs { get { return Object.FindObjectsOfType<Mob>().ToList(); } }
        protected Mob MobNamed(string name) { return Mobs.First(m => m.Name == name); }
        /// <summary>
        /// Throws if the music source has no clip.
        /// </summary>
        protected string Music { get { return BgmManager.Instance.GetComponent<AudioSource>().clip.name; } }

        /// <summary>The physics engine's part: the two bodies touch, and each side hears of it.</summary>
        protected void Collide(Mob mob)
        {
            // Both sides get a Collision2D naming the other object, with one shared contact at the
            // mob's position and an upward normal. The player hears first.
            var contact = new ContactPoint2D(mob.transform.position, Vector2.up);
            Player.SendMessage("OnCollisionEnter2D", new Collision2D(mob.gameObject, contact));
            mob.SendMessage("OnCollisionEnter2D", new Collision2D(Player.gameObject, contact));
        }

        protected void Trigger(Component target, string message, Component other)
        {
            target.SendMessage(message, other.GetComponent<Collider2D>());
        }

        /// <summary>Keeps other inside target's trigger for the given time, frame by frame.</summary>
        protected void Stay(Component target, Component other, float seconds)
        {
            // One OnTriggerStay2D and one Step go out per 1/60 s, about seconds × 60 frames in all
            // (0.5 s gives roughly 30); float rounding can add one more frame.
            for (float t = 0; t < seconds; t += 1f / 60f)
            {
                Trigger(target, "OnTriggerStay2D", other);
                Engine.Step();
            }
        }
    }
}
