/*
 * Checks the game-over screen: record texts that animate to PlayerRecord's figures, the title,
 * result panel and back button shown one after another through their CallbackFin events, and the
 * back key. Each test builds its parts with Build and advances the Engine by fixed times.
 */
using System.Linq;
using App.Model.Data;
using App.UI;
using App.UI.GameOver;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static App.Tests.UiHost;
using static App.Tests.DungeonScene;

namespace App.Tests
{
    public class GameOverTests : WorldTest
    {
        [Fact]
        public void EachRecordSettlesOnItsFigureFromPlayerRecord()
        {
            var record = PlayerRecord.Instance;
            record.StartFloor = 3;
            record.LastFloor = 7;
            record.CountOpenedPanel = 25;
            record.CountKillMonster = 6;
            record.CountGainEquipAndItem = 2;
            record.CountGainAvatar = 1;
            // One text per RecordTyp value in enum order; the expected figures make the first the
            // floors gone down, LastFloor 7 less StartFloor 3 giving 4.
            var texts = System.Enum.GetValues<TextRecord.RecordTyp>().Select(type => Build("Text" + type, go =>
            {
                go.AddComponent<Text>();
                var rec = go.AddComponent<TextRecord>();
                rec.CurrentType = type;
                Set(rec, "anim", go.AddComponent<AnimTextRandom>());
            }).GetComponent<Text>()).ToList();
            Engine.Step();
            // Mid-animation the second text already has the two characters of its final figure 25.
            Assert.Equal(2, texts[1].text.Length);
            Engine.RunFor(1f);
            Assert.Equal(new[] { "4", "25", "6", "2", "1" }, texts.Select(t => t.text));
        }

        [Fact]
        public void TitleMovesUpThenResultPopsUpThenBackButtonLoadsTop()
        {
            Build("Sound", go => go.AddComponent<SoundController>());
            var back = Build("ButtonBackTop", go => go.AddComponent<ButtonBackTop>()).GetComponent<ButtonBackTop>();
            var result = Build("PanelResult", go => go.AddComponent<PanelResult>()).GetComponent<PanelResult>();
            var forced = 0;
            result.CallbackFin.AddListener(back.Show);
            result.CallForceShow.AddListener(() => forced++);
            TextGameOver title = null;
            var canvas = new GameObject("Canvas");
            canvas.transform.position = new Vector3(240, 400, 0);
            Build("TextGameOver", go =>
            {
                title = go.AddComponent<TextGameOver>();
                title.CallbackFin.AddListener(result.Show);
            }, canvas.transform);
            Engine.Step();
            var music = BgmManager.Instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying && music.clip.name == "game_maoudamashii_7_event38");
            Assert.True(result.transform.localScale == Vector3.zero && back.transform.localScale == Vector3.zero);

            Engine.RunFor(1.1f);
            // After 1.1 seconds the title has risen to local (0, 330, 0); its CallbackFin shows
            // the result, whose CallbackFin shows the back button, each at full scale about 0.6
            // seconds later.
            Assert.True(new Vector3(0, 330, 0) == title.transform.localPosition);
            Engine.RunFor(0.6f);
            Assert.Equal(1f, result.transform.localScale.x);
            Engine.RunFor(0.6f);
            Assert.Equal(1f, back.transform.localScale.x);

            // Tapping the result panel raises CallForceShow once.
            result.OnTap();
            Assert.Equal(1, forced);
            back.OnTap();
            Engine.Step();
            Assert.Equal("Top", Engine.LoadedScene);
        }

        [Fact]
        public void BackKeyOnGameOverLoadsTop()
        {
            Build("BackKey", go => go.AddComponent<GameOverReceiverBackKeyPress>());
            Engine.PressKey(KeyCode.Escape);
            Engine.Step();
            Engine.Step();
            Assert.Equal("Top", Engine.LoadedScene);
        }
    }
}
