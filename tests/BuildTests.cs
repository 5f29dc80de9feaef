/*
 * Checks single screen parts in the WorldTest harness: the back-to-top button, scene arguments
 * passed through SceneConector, the top screen's music switch and the player's stamina bar. Each
 * test builds only the objects it needs, advances the Engine and asserts on the loaded scene, the
 * audio source or HP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using App.Model.Data;
using App.Model.Object;
using App.UI;
using Xunit;

namespace App.Tests
{
    public class BuildTests : WorldTest
    {
        [Fact]
        public void BackTopButtonLoadsTheTopScene()
        {
            var button = Build("Back Top").AddComponent<App.UI.GameOver.ButtonBackTop>();
            button.OnTap();
            Engine.Step();
            Assert.Equal("Top", Engine.LoadedScene);
        }

        [Fact]
        public void SceneArgumentsReachTheNextSceneOnce()
        {
            Dictionary<SceneConector.Args, object> received = null;
            // The Battle builder pulls the arguments when that scene loads, so the second PullArgs
            // afterwards must return null: arguments are handed over once only.
            Engine.RegisterScene("Battle", () => received = SceneConector.Instance.PullArgs());
            SceneConector.Instance.LoadScene(SceneConector.Scenes.Battle,
                new Dictionary<SceneConector.Args, object> { { SceneConector.Args.DungeonStep, 101 } });
            Engine.Step();
            Assert.Equal(101, received[SceneConector.Args.DungeonStep]);
            Assert.Null(SceneConector.Instance.PullArgs());
        }

        [Fact]
        public void TopMusicPlaysOnlyWhileMusicIsOn()
        {
            // With the BGM preference No, a SoundController leaves the shared BgmManager source
            // silent; after switching it on, a second controller starts the looping clip.
            AppPrefs.SaveSoundBGM(AppPrefs.YesNo.No);
            Build("Sound").AddComponent<App.UI.Top.SoundController>();
            Engine.Step();
            var source = BgmManager.Instance.GetComponent<AudioSource>();
            Assert.False(source.isPlaying);

            AppPrefs.SaveSoundBGM(AppPrefs.YesNo.Yes);
            Build("Sound again").AddComponent<App.UI.Top.SoundController>();
            Engine.Step();
            Assert.True(source.isPlaying && source.loop);
            Assert.Equal("genomby", source.clip.name);
        }

        [Fact]
        public void StaminaBarFollowsDamageAndCure()
        {
            var ud = UserDataManager.GetInstance();
            Build("Stamina Player", go => go.AddComponent<Bar>().CharaName = go.AddComponent<Text>());
            var stamina = Build("Player").AddComponent<PlayerStaminaController>();
            Engine.Step();
            float reported = -1;
            // Damage above MaxHP clamps HP to 0 at once, while the callback reports the new value
            // only after a second of bar animation; Cure 30 from 0 then gives 30 the same way.
            stamina.Damage(ud.MaxHP + 50, hp => reported = hp);
            Assert.Equal(0, ud.HP);
            Engine.RunFor(1f);
            Assert.Equal(0, reported);

            stamina.Cure(30, hp => reported = hp);
            Assert.Equal(30, ud.HP);
            Engine.RunFor(1f);
            Assert.Equal(30, reported);
        }
    }
}
