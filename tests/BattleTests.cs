/*
 * Battle-scene tests built on BattleScene: each test starts a stage by id, then feeds input
 * through the stick, contacts through Collide, Trigger and Stay, and time through Engine.Step,
 * Steps and RunFor. It then checks the player, the mobs, user data, UI texts, the music and the
 * loaded scene. Tests that need a stronger user call Strong before Start. The skill tests build a
 * throwaway prefab with Skill, hang it on a mob with Arm and let Fire run one cast past the
 * pre-skill pause before looking for the spawned clone. Roll seeds Unity's random so that a
 * one-in-four roll comes out as the test needs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityStandardAssets.ImageEffects;
using App.Extensions;
using App.Model.Data;
using App.Model.Database.Entities;
using App.Model.Database.Tables;
using App.Model.Object;
using App.Model.Object.Skills;
using App.Model.Sound;
using Xunit;

namespace App.Tests
{
    public class BattleTests : BattleScene
    {
        /// <summary>
        /// One step with the stick pushed up leaves the player walking, which changes how a
        /// following Collide is scored (see StandingStillDoublesTheHitAndSparesTheEnemy).
        /// </summary>
        void Walk()
        {
            Stick.Touch();
            Stick.Move(Vector2.up);
            Engine.Step();
        }

        /// <summary>
        /// Adds atk extra points and assigns the same amount to ATK; the kill tests call it before
        /// Start so one contact is enough to kill.
        /// </summary>
        void Strong(int atk)
        {
            User.AddExtraPoint(atk);
            User.AssignATKExtra(atk);
        }

        [Fact]
        public void MapBuildsLayersObjectsAndCounterFromTheStage()
        {
            var sheet = Resources.LoadAll<Sprite>("Maps/maptip");
            var wallTile = sheet[16];
            // Paints sheet cell 16 red over all of its 32 x 32 = 1024 pixels, so that the cell can
            // be recognised in the texture the map builds from it.
            wallTile.texture.SetPixels((int)wallTile.rect.x, (int)wallTile.rect.y, 32, 32, Enumerable.Repeat(Color.red, 1024).ToArray());
            Start(301);

            var walls = Map.transform.Find("Middleground").GetComponent<MeshRenderer>();
            var texture = (Texture2D)walls.sharedMaterial.mainTexture;
            // 10x8 tiles in a 320 px square texture: the top-left cell is a wall, the one inside it is empty.
            Assert.True(texture.GetPixels(5, 315, 1, 1)[0] == Color.red);
            Assert.True(texture.GetPixels(40, 270, 1, 1)[0] == Color.clear);
            Assert.Equal("Middleground", walls.sortingLayerName);
            Assert.NotNull(Map.transform.Find("Background"));
            Assert.Null(Map.transform.Find("BombArea"));
            Assert.Equal(12, Map.BombTiles.Count);

            // Stage 301 places the player on a half-tile centre facing up, while the last boss
            // faces down.
            Assert.True(new Vector3(2.5f, -6.5f, 0) == Player.transform.position);
            Assert.Equal(1f, Player.GetComponent<Animator>().GetFloat("DirectionY"));
            Assert.Equal(LayerMask.NameToLayer("Player"), Player.gameObject.layer);
            var boss = MobNamed("魔王");
            Assert.True(boss.IsLastBoss);
            Assert.Equal(-1f, boss.GetComponent<Animator>().GetFloat("DirectionY"));
            Assert.All(Mobs.Where(m => m != boss), m => Assert.Contains(m.Name, new[] { "ゴーレム", "ミミック" }));
            Assert.All(Mobs, m => Assert.Equal(LayerMask.NameToLayer("Enemy"), m.gameObject.layer));
            // "3/3" counts the stage's mobs, and Collide kills lower it (see
            // TouchingEnemiesHurtsBothAndKillsPayOut).
            Assert.Equal("3/3", Counter.text);

            // The trap is built stretched to two tiles wide.
            Assert.True(new Vector3(2, 1, 1) == Object.FindObjectOfType<Trap>().transform.localScale);
            Assert.Equal(4, GameObject.FindGameObjectsWithTag("Wall").Count(w => w.GetComponent<BoxCollider2D>() != null));
            var front = GameObject.Find("37").GetComponent<SpriteRenderer>();
            Assert.Same(sheet[37], front.sprite);
            Assert.Equal("Foreground", front.sortingLayerName);
            Assert.True(Object.FindObjectOfType<BgmChanger>().GetComponent<Collider2D>().isTrigger);
        }

        [Fact]
        public void JoystickDrivesThePlayerAndTheCameraFollows()
        {
            Start(1);
            var body = Player.GetComponent<Rigidbody2D>();
            Stick.Touch();
            Stick.Move(new Vector2(0.3f, 0.4f));
            Engine.Steps(2);
            Assert.True(Player.Walking);
            // The stick vector (0.3, 0.4) comes out as a velocity of (1.2, 1.6), four times the
            // stick vector; two steps are taken before the check.
            Assert.True(new Vector2(1.2f, 1.6f) == body.velocity);

            Player.transform.position = new Vector3(4, -3, 0);
            Engine.Step();
            // The camera takes the player's x and y after one step and keeps z at -10.
            Assert.True(new Vector3(4, -3, -10) == Camera.transform.position);

            Stick.Lift();
            Engine.Step();
            Assert.False(Player.Walking);
            Assert.True(Vector2.zero == body.velocity);

            // 1000 damage is far above the 100 HP these tests start with, so the player dies and
            // the stick is hidden.
            Stamina.Damage(1000, hp => { });
            Assert.False(Stick.gameObject.activeSelf);
        }

        [Fact]
        public void TouchingEnemiesHurtsBothAndKillsPayOut()
        {
            Strong(400);
            Start(101);
            Walk();
            var boss = MobNamed("キングスライム");
            Collide(boss);
            Assert.Equal("キングスライム", EnemyBar.CharaName.text);
            Assert.True(boss.IsDeth);
            Assert.True(User.HP < 100);
            // The kill is also recorded under monster id 7 and makes avatar 4 owned.
            Assert.Equal(410, User.ExtraPoint);
            Assert.Equal(1, User.MonsterRecords.Single(r => r.MonsterId == 7).Count);
            Assert.True(User.HasAvatar(4));
            Engine.Step();
            Assert.Contains("キングスライム", Messages.Message.text);
            // After 1.6 s more, a second message naming 騎士 has replaced the kill message.
            Engine.RunFor(1.6f);
            Assert.Contains("騎士", Messages.Message.text);
            Assert.Equal("2/3", Counter.text);

            // Killing the remaining mobs brings the counter to zero and hides the stick, as a
            // death does.
            Mobs.Where(m => !m.IsDeth).ToList().ForEach(Collide);
            Assert.Equal("0/3", Counter.text);
            Assert.False(Stick.gameObject.activeSelf);
        }

        [Fact]
        public void StandingStillDoublesTheHitAndSparesTheEnemy()
        {
            Start(1);
            var goblin = MobNamed("ゴブリン");
            // No points: both ratios are 2. Standing: 14 * 2 / 2 taken, nothing dealt.
            Collide(goblin);
            // Standing: 100 - 14 * 2 / 2 = 86 HP, and the goblin stays at 60.
            Assert.Equal((86, 60), (User.HP, EnemyBar.ActualValue));
            // Walking: 14 / 2 taken; at least 1 dealt, times 2.
            Walk();
            Collide(goblin);
            // Walking: 86 - 14 / 2 = 79, and the goblin loses 1 * 2 = 2, from 60 to 58.
            Assert.Equal((79, 58), (User.HP, EnemyBar.ActualValue));
        }

        [Fact]
        public void SensorChasesALivePlayerAndLetsGo()
        {
            Start(1);
            var mob = Mobs[0];
            var sensor = mob.GetComponentInChildren<Sensor>();
            Trigger(sensor, "OnTriggerEnter2D", Player);
            Engine.Steps(2);
            var towards = ((Vector2)(Player.transform.position - mob.transform.position)).normalized;
            // After two steps the mob moves almost exactly towards the player (the cosine of the
            // angle is above 0.99).
            Assert.True(Vector2.Dot(mob.Body2D.velocity.normalized, towards) > 0.99f);

            Trigger(sensor, "OnTriggerExit2D", Player);
            Engine.Step();
            Assert.True(Vector2.zero == mob.Body2D.velocity);

            // A dead player entering the sensor is not chased: the mob stays still.
            Stamina.Damage(1000, hp => { });
            Trigger(sensor, "OnTriggerEnter2D", Player);
            Engine.Step();
            Assert.True(Vector2.zero == mob.Body2D.velocity);
        }

        /// <summary>
        /// Registers a prefab under Test/name carrying the body, animator, renderer and collider a
        /// skill uses plus the skill component T. The Balls case later loads it back by that path
        /// with Resources.Load.
        /// </summary>
        GameObject Skill<T>(string name) where T : Component
        {
            var prefab = Engine.Prefab("Test/" + name);
            Add(prefab, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(T));
            return prefab;
        }

        SkillController Arm(Mob mob, GameObject skill, SkillController.ExecuteType type)
        {
            var controller = mob.gameObject.AddComponent<SkillController>();
            controller.Skill = skill;
            controller.ExeType = type;
            return controller;
        }

        /// <summary>
        /// Instantiated copies carry Unity's "(Clone)" suffix, so this counts the live shots
        /// spawned from one test prefab.
        /// </summary>
        int Count(string skill)
        {
            return Object.FindObjectsOfType<Shot>().Count(s => s.name == skill + "(Clone)");
        }

        [Fact]
        public void SkillsFireOnceRepeatOrOnContactAfterThePreSkillPause()
        {
            Start(1);
            var mobs = Mobs;
            Arm(mobs[0], Skill<Shot>("Once"), SkillController.ExecuteType.Once);
            Arm(mobs[1], Skill<Shot>("Repeat"), SkillController.ExecuteType.Repeat);
            var contact = Skill<Shot>("Contact");
            // With borderFire 2, the two Collide calls below produce exactly one Contact shot by
            // the end of the test.
            contact.GetComponent<Shot>().borderFire = 2;
            Arm(mobs[2], contact, SkillController.ExecuteType.Contact);
            Engine.Step();
            mobs.ForEach(m => Trigger(m.GetComponentInChildren<Sensor>(), "OnTriggerEnter2D", Player));
            Collide(mobs[2]);
            Collide(mobs[2]);

            // At 1.5 s the Once mob shows an aura and stands still without having fired: this is
            // the pre-skill pause.
            Engine.RunFor(1.5f);
            Assert.NotNull(mobs[0].transform.Find("Aura(Clone)"));
            Assert.True(Vector2.zero == mobs[0].Body2D.velocity);
            Assert.Equal(0, Count("Once"));

            // At 4.5 s the aura is gone, Once has fired one shot, Repeat has fired again and
            // Contact has fired only once.
            Engine.RunFor(3f);
            Assert.Null(mobs[0].transform.Find("Aura(Clone)"));
            Assert.Equal(1, Count("Once"));
            Assert.True(Count("Repeat") >= 2);
            Assert.Equal(1, Count("Contact"));
        }

        /// <summary>
        /// Arms a Once controller, steps once so it starts, triggers it with the player, and waits
        /// 2.1 s to pass the pause. It then destroys the controller so no second cast follows, and
        /// returns the spawned clone, or null when the skill leaves no clone of its own (as Balls
        /// does).
        /// </summary>
        GameObject Fire(Mob mob, GameObject skill)
        {
            var controller = Arm(mob, skill, SkillController.ExecuteType.Once);
            Engine.Step();
            controller.OnTrigger(true, Player);
            Engine.RunFor(2.1f);
            Object.Destroy(controller);
            return GameObject.Find(skill.name + "(Clone)");
        }

        [Fact]
        public void EachSkillDoesItsDamage()
        {
            Start(1);
            var mob = Mobs[0];
            var hp = User.HP;

            var shot = Fire(mob, Skill<Shot>("Shot"));
            // The shot flies at speed 2 along the unit vector from the mob to the player.
            var aim = ((Vector2)(Player.transform.position - mob.transform.position)).normalized * 2f;
            Assert.True(aim == shot.GetComponent<Rigidbody2D>().velocity);
            Trigger(shot.transform, "OnTriggerEnter2D", Player);
            // Each plain skill hit in this test costs 10 HP; hp keeps the expected running total.
            Assert.Equal(hp -= 10, User.HP);
            Trigger(shot.transform, "OnTriggerEnter2D", GameObject.FindWithTag("Wall").transform);
            Engine.Step();
            // Touching a wall destroys the shot by the next step.
            Assert.True(shot == null);

            var ball = Skill<FireBall>("Ball");
            ball.GetComponent<FireBall>().Speed = 3f;
            Skill<FireBalls>("Balls").GetComponent<FireBalls>().Original = ball.GetComponent<FireBall>();
            Assert.Null(Fire(mob, Resources.Load<GameObject>("Test/Balls")));
            var balls = Object.FindObjectsOfType<FireBall>();
            // Balls spawns eight FireBalls, each moving at speed 3, in eight distinct directions.
            Assert.Equal(8, balls.Select(b => b.GetComponent<Rigidbody2D>().velocity).Count(v => Mathf.Abs(v.magnitude - 3f) < 1e-4f));
            Assert.Equal(8, balls.Select(b => b.GetComponent<Rigidbody2D>().velocity.normalized).Distinct().Count());
            Trigger(balls[0].transform, "OnTriggerEnter2D", Player);
            Assert.Equal(hp -= 10, User.HP);

            // The bomb prefab's Mine damage is set to 7 so a mine hit can be told apart from the
            // 10-point hits.
            Set(Resources.Load<GameObject>("Prefabs/Skills/Bomb").GetComponent<Mine>(), "damage", 7);
            var beam = Skill<Beam>("Beam");
            var pivot = new GameObject("Pivot");
            pivot.transform.SetParent(beam.transform, false);
            // The pivot starts flat (y scale 0); after 1 s of the beam it has grown to 1.
            pivot.transform.localScale = new Vector3(1, 0, 1);
            var fragment = new GameObject("Fragment");
            fragment.transform.SetParent(pivot.transform, false);
            fragment.AddComponent<BeamFragment>();
            Set(beam.GetComponent<Beam>(), "beamPivots", new[] { pivot.AddComponent<BeamPivot>() });
            var shown = Fire(mob, beam);
            Assert.Same(mob.transform, shown.transform.parent);
            Engine.RunFor(1f);
            Assert.Equal(1f, shown.transform.Find("Pivot").localScale.y, 3);
            var mines = Map.GetComponentsInChildren<Mine>();
            Assert.Equal(5, mines.Length);
            Trigger(mines[0], "OnTriggerEnter2D", Player);
            Assert.Equal(hp -= 7, User.HP);
            var hit = shown.transform.Find("Pivot/Fragment");
            Trigger(hit, "OnTriggerEnter2D", Player);
            // Staying 1.05 s on the beam fragment costs exactly one 10-point hit.
            Stay(hit, Player, 1.05f);
            Assert.Equal(hp -= 10, User.HP);
            Engine.RunFor(3f);
            // 3 s later the beam has removed itself.
            Assert.True(shown == null);
            // Ends each mine's animation before the Bombs cast, whose mines are then counted.
            foreach (var mine in mines) mine.SendMessage("OnAnimationLastFrame");
            Engine.Step();

            Fire(mob, Skill<Bombs>("Bombs"));
            mines = Map.GetComponentsInChildren<Mine>();
            Assert.Equal(10, mines.Length);
            // Of the ten mines, exactly one is soundable.
            Assert.Single(mines, m => m.Soundable);

            var lava = Skill<Lava>("Lava");
            lava.GetComponent<Lava>().DamageRatio = 0.2f;
            lava = Fire(mob, lava);
            Trigger(lava.transform, "OnTriggerEnter2D", Player);
            // With DamageRatio 0.2, entering the lava costs MaxHP / 5, which is 20 of 100.
            Assert.Equal(hp -= User.MaxHP / 5, User.HP);
            Trigger(lava.transform, "OnTriggerEnter2D", mob);
            Stay(lava.transform, mob, 0.25f);
            Trigger(lava.transform, "OnTriggerExit2D", mob);
            // A mob inside the lava costs the user nothing.
            Assert.Equal(hp, User.HP);
            // A 0.25 s stay by the player costs one 10-point hit.
            Stay(lava.transform, Player, 0.25f);
            Assert.Equal(hp -= 10, User.HP);
            lava.SendMessage("OnAnimationLastFrame");
            Engine.Step();
            Assert.True(lava == null);

            var notes = Fire(mob, Skill<Moujanotes>("Notes"));
            Trigger(notes.transform, "OnTriggerEnter2D", Player);
            Assert.Equal(hp -= 10, User.HP);
            // The notes are gone after 1.6 s.
            Engine.RunFor(1.6f);
            Assert.True(notes == null);
        }

        [Fact]
        public void TrapHurtsFivePercentOfMaxHPEveryOneAndAHalfSecondsOfContact()
        {
            Start(1);
            var trap = Object.FindObjectOfType<Trap>();
            Trigger(trap, "OnTriggerEnter2D", Player);
            // A 1.45 s stay by the player does no damage, and a mob's stay is not counted towards
            // it.
            Stay(trap, Player, 1.45f);
            Stay(trap, Mobs[0], 0.1f);
            Assert.Equal(100, User.HP);
            Stay(trap, Player, 0.1f);
            // At 1.55 s the first hit lands: 5% of 100 = 5 HP.
            Assert.Equal(95, User.HP);
            Stay(trap, Player, 1.5f);
            // Another 1.5 s of contact costs 5 more.
            Assert.Equal(90, User.HP);
        }

        [Fact]
        public void LeavingTheMusicChangerTowardsTheBossSwitchesTrackAndWallsItOff()
        {
            Start(301);
            var changer = Object.FindObjectOfType<BgmChanger>();
            // Leaving the changer on its lower side keeps the battle track.
            Player.transform.localPosition = changer.transform.localPosition + Vector3.down;
            Trigger(changer, "OnTriggerExit2D", Player);
            Assert.Equal(Bgm.Battle.FileName(), Music);

            // Leaving on the upper side, towards the boss, switches to the last-boss track, turns
            // the trigger into a solid wall and shows tile 158 on the foreground layer.
            Player.transform.localPosition = changer.transform.localPosition + Vector3.up;
            Trigger(changer, "OnTriggerExit2D", Player);
            Assert.Equal(Bgm.LastBoss.FileName(), Music);
            Assert.False(changer.GetComponent<Collider2D>().isTrigger);
            var tile = changer.GetComponent<SpriteRenderer>();
            Assert.Same(Resources.LoadAll<Sprite>("Maps/maptip")[158], tile.sprite);
            Assert.Equal("Foreground", tile.sortingLayerName);
        }

        [Theory]
        [InlineData(1, Bgm.Battle, 0)]
        [InlineData(101, Bgm.Boss, 1)]
        public void ClearWaitsForTheMessagesThenBloomsAndLeaves(int stageId, Bgm track, int floorsDown)
        {
            // Stage 1 plays the battle track, stays on the same floor and drops the temporary
            // treasure; stage 101 plays the boss track, goes one floor down and keeps the
            // treasure.
            Strong(1000);
            var treasure = new Equipments().FindById<Equipment>(1);
            User.AddTemporaryEquipment(treasure);
            var floor = User.CurrentFloor;
            Start(stageId);
            Assert.Equal(track.FileName(), Music);
            var bloom = Camera.GetComponent<BloomOptimized>();
            Walk();
            Mobs.ForEach(Collide);

            // At 0.4 s the messages are still running and bloom is off. By 2.0 s bloom is on but
            // the scene is still Battle, and by 3.5 s it is Dungeon.
            Engine.RunFor(0.4f);
            Assert.False(Messages.IsAllFin());
            Assert.False(bloom.enabled);
            Engine.RunFor(1.6f);
            Assert.True(bloom.enabled);
            Assert.Equal("Battle", Engine.LoadedScene);
            Engine.RunFor(1.5f);
            Assert.Equal("Dungeon", Engine.LoadedScene);
            Assert.Equal(floor + floorsDown, User.CurrentFloor);
            Assert.Equal(floorsDown == 1, User.Equipments.Contains(treasure));
        }

        [Fact]
        public void LastBossKillEndsTheBattleWithTheEndingThenTitle()
        {
            Strong(2000);
            Start(301);
            Walk();
            Collide(MobNamed("魔王"));
            // Killing the last boss plays the clear track within 3 s. After three OK taps and 1 s
            // more, the review URL has been opened and the title loads.
            Engine.RunFor(3f);
            Assert.Equal("Battle", Engine.LoadedScene);
            Assert.Equal(Bgm.GameClear.FileName(), Music);
            for (int i = 0; i < 3; i++) Dialog.TapOK();
            Engine.RunFor(1f);
            Assert.Contains(Config.Url.ReviewAndroid.Text(), Application.OpenedUrls);
            Assert.Equal("Title", Engine.LoadedScene);
        }

        /// <summary>
        /// Tries seeds from 0 upward until Random.Range(1, 5), which gives 1 to 4, lands on 1 (when
        /// one) or not (when !one). It then re-seeds with that seed, so the next such roll repeats
        /// the result that was found.
        /// </summary>
        static void Roll(bool one)
        {
            for (int seed = 0; ; seed++)
            {
                Random.InitState(seed);
                if ((Random.Range(1, 5) == 1) != one) continue;
                Random.InitState(seed);
                return;
            }
        }

        [Theory]
        [InlineData(true, true, ShowResult.Finished, "Battle")]
        [InlineData(true, true, ShowResult.Skipped, "GameOver")]
        [InlineData(true, false, ShowResult.Finished, "GameOver")]
        [InlineData(false, true, ShowResult.Finished, "GameOver")]
        public void DeathOffersAnAdOneTimeInFourAndAFinishedAdRevives(bool offer, bool accept, ShowResult result, string scene)
        {
            Start(1);
            Advertisement.Result = result;
            var noise = Camera.GetComponent<NoiseAndScratches>();
            Stamina.Damage(1000, hp => { });
            Assert.True(noise.enabled);
            Assert.All(Mobs, m => Assert.True(m.Body2D.isKinematic));
            Roll(offer);
            Engine.RunFor(3.6f);
            if (offer)
            {
                Assert.Equal("Battle", Engine.LoadedScene);
                if (accept) Dialog.TapOK(); else Dialog.TapCancel();
                Engine.RunFor(0.6f);
            }
            Assert.Equal(scene, Engine.LoadedScene);
            if (scene != "Battle") return;
            Assert.Equal(User.MaxHP, User.HP);
            Assert.True(Stamina.IsInvincible);
            Assert.False(noise.enabled);
            Assert.True(Stick.gameObject.activeSelf);
            Assert.All(Mobs, m => Assert.False(m.Body2D.isKinematic));
        }

        [Fact]
        public void FirstBattleShowsTheTutorialWithTheStickOff()
        {
            // With PlayerPrefs cleared, the stage counts as the first battle: the stick is
            // disabled and walking does nothing until all seven tutorial pages are tapped.
            PlayerPrefs.DeleteAll();
            Start(1);
            Assert.False(Stick.enabled);
            Walk();
            Assert.False(Player.Walking);
            for (int i = 0; i < 7; i++) Dialog.TapOK();
            Engine.RunFor(0.6f);
            Assert.False(AppPrefs.IsFirstBattle());
            Walk();
            Assert.True(Player.Walking);
        }
    }
}
