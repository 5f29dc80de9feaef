/*
 * Tests of the shared UI pieces and helpers: the dialog, screen cover, icon menu, blinking,
 * animation notifications, native toast and alert, sound effects, back key, letter spacing, UniRx
 * bridges and small math and parse helpers. UiHost supplies the tap and child helpers, while
 * Build, BuildDialog and Set wire up objects. Engine.RunFor and Engine.Step move time forward, so
 * slide animations, tweens and deferred callbacks finish before the assertions look at their
 * results. Several tests reach singletons (NotificationCenter, SEManager) and check only what they
 * caused, by counting or by removing their observer afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App.Extensions;
using App.Model;
using App.Observal;
using App.UI;
using App.UI.Quest;
using Soltenix.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static App.Tests.UiHost;
using static App.Tests.DungeonScene;
using Keys = App.Observal.Notification.Keys;
using Dir = App.Extensions.ContactPoint2DExtension.Direction2D;

namespace App.Tests
{
    internal static class UiHost
    {
        /// <summary>
        /// Passing false to SetParent keeps the new object's local position, rotation and scale
        /// instead of changing them to hold its world placement.
        /// </summary>
        public static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        // A finger down and up on the object, as the event system sends it.
        public static void Tap(Component target, int clicks = 1)
        {
            // Down and click share one PointerEventData, so both handlers see the same clickCount.
            // Tap(button, 2) in the sound test relies on this to send a double tap. Down is sent
            // before click, as a real press would send them.
            var e = new PointerEventData { clickCount = clicks };
            ExecuteEvents.Execute<IPointerDownHandler>(target.gameObject, e, (h, d) => h.OnPointerDown((PointerEventData)d));
            ExecuteEvents.Execute<IPointerClickHandler>(target.gameObject, e, (h, d) => h.OnPointerClick((PointerEventData)d));
        }

        /// <summary>
        /// The true argument includes inactive children, so the caption is found even when its
        /// label is hidden.
        /// </summary>
        public static string OkText(Dialog d) => d.OkOnly.GetComponentInChildren<Text>(true).text;
    }

    /// <summary>A scene script that reaches the sound effects in its Awake, before theirs has run.</summary>
    internal class EarlySound : MonoBehaviour
    {
        /// <summary>
        /// ToString only forces the Instance getter; the result is dropped. The sound test adds
        /// this script before SEManager on the same object, so Instance is reached before
        /// SEManager's own Awake.
        /// </summary>
        void Awake() { SEManager.Instance.ToString(); }
    }

    public class SharedUiTests : WorldTest
    {
        [Fact]
        public void DialogReportsOkAndCancelAfterSlideOut()
        {
            // The same results.Add is passed to both Show calls, so the list builds up across
            // them: false from Cancel, then true from OkOnly.
            var d = BuildDialog("Dialog");
            var results = new List<bool>();
            d.SetMessageText("hello", Dialog.ButtonType.OkCancel);
            d.Show(results.Add);
            // 0.6 s lets the slide-in end. A later tap reports nothing until another 0.6 s lets
            // the slide-out finish.
            Engine.RunFor(0.6f);
            Assert.True(d.Message.gameObject.activeSelf && d.Cancel.gameObject.activeSelf);
            Tap(d.Cancel);
            Assert.Empty(results);
            Engine.RunFor(0.6f);
            Assert.Equal(new[] { false }, results);

            d.SetPictureSprite(new Sprite(), Dialog.ButtonType.OkOnly);
            d.Show(results.Add);
            // A picture with OkOnly hides both the message and the Ok button.
            Assert.True(d.Picture.gameObject.activeSelf && !d.Message.gameObject.activeSelf && !d.Ok.gameObject.activeSelf);
            Tap(d.OkOnly);
            Engine.RunFor(0.6f);
            Assert.Equal(new[] { false, true }, results);
        }

        [Fact]
        public void MultiLineMessagePagesWithNextThenOk()
        {
            var d = BuildDialog("Dialog");
            bool? result = null;
            d.SetMessageText(new[] { "one", "two" }, Dialog.ButtonType.OkOnly);
            d.Show(r => result = r);
            // The first page shows the paging caption. A tap moves to line two and changes the
            // caption to OK without closing, so result stays null even after the wait.
            Assert.Equal("次へ", OkText(d));
            Tap(d.OkOnly);
            Assert.Equal("two", d.Message.text);
            Assert.Equal("OK", OkText(d));
            Engine.RunFor(0.6f);
            Assert.Null(result);
            Tap(d.OkOnly);
            Engine.RunFor(0.6f);
            Assert.True(result);

            // A headline shown after the paged message is one page, with its own buttons.
            d.SetHeadlineAndIcon("got", new Sprite(), Dialog.ButtonType.OkCancel);
            d.Show(r => result = r);
            Assert.True(d.Headline.gameObject.activeSelf && d.Cancel.gameObject.activeSelf);
            // The caption is back to OK, so no paging state from the two-line message carries
            // over.
            Assert.Equal("OK", OkText(d));
        }

        [Fact]
        public void ScreenCoverFollowsNotificationsAndTapsRunItsCallback()
        {
            ScreenCover cover = null;
            Build("Cover", go => cover = go.AddComponent<ScreenCover>());
            Sprite front = new Sprite(), back = new Sprite();
            var icon = new GameObject("IconMenu").AddComponent<Image>();
            icon.sprite = front;
            var menu = icon.gameObject.AddComponent<IconMenu>();
            // Set fills private fields by reflection, as serialized fields would be filled in a
            // scene.
            Set(menu, "iconBack", back);
            Set(menu, "cover", cover);
            Assert.False(cover.gameObject.activeSelf);
            var center = NotificationCenter.GetInstance();

            center.SendNotification(new Notification(Keys.ShowScreenCover, this));
            Assert.True(cover.gameObject.activeSelf);
            // A tap while no callback is set leaves the cover shown; only the hide notification
            // hides it.
            cover.OnTapView();
            Assert.True(cover.gameObject.activeSelf);
            center.SendNotification(new Notification(Keys.HideScreenCover, this));
            Assert.False(cover.gameObject.activeSelf);

            menu.ToggleIcon();
            Assert.Same(back, icon.sprite);
            var tapped = 0;
            // The third argument carries the cover's tap callback. One tap runs it once, hides the
            // cover and clears the callback.
            center.SendNotification(new Notification(Keys.ShowScreenCover, this, (Action)(() => tapped++)));
            // The sprite flips on each toggle whether or not the cover is showing: back after the
            // first toggle, front after the second.
            menu.ToggleIcon();
            Assert.Same(front, icon.sprite);
            cover.OnTapView();
            Assert.Equal(1, tapped);
            Assert.False(cover.gameObject.activeSelf || cover.IsSetCallback());
        }

        [Fact]
        public void BlinkAndBlinkTextPulseUntilEnd()
        {
            var image = new GameObject("Blink").AddComponent<Image>();
            var blink = image.gameObject.AddComponent<Blink>();
            Set(blink, "target", image);
            var text = new GameObject("BlinkText").AddComponent<Text>();
            var blinkText = text.gameObject.AddComponent<BlinkText>();
            Set(blinkText, "target", text);
            image.color = text.color = Color.white;
            blink.Begin();
            blinkText.Begin();
            Engine.RunFor(0.25f);
            // After 0.25 s both colours have lost most of their blue and the image has grown past
            // 1.1 scale. The attached iTween a second later shows the pulse is still running.
            Assert.True(image.color.b < 0.1f && text.color.b < 0.1f && image.transform.localScale.x > 1.1f);
            Engine.RunFor(1f);
            Assert.True(blink.GetComponent<iTween>() && blinkText.GetComponent<iTween>());
            blink.End();
            blinkText.End();
            // End plus 0.3 s restores white and scale 1 and removes the tween.
            Engine.RunFor(0.3f);
            Assert.Equal(new[] { Color.white, Color.white }, new[] { image.color, text.color });
            Assert.Equal(1f, image.transform.localScale.x);
            Assert.Null(blink.GetComponent<iTween>());
        }

        [Fact]
        public void AnimationLifecycleSendsByAnimatorDirection()
        {
            var anim = new GameObject("Effect").AddComponent<Animator>();
            var life = anim.gameObject.AddComponent<AnimationLifecycle>();
            var got = new List<Keys>();
            Action<Notification> observer = n => got.Add(n.Key);
            NotificationCenter.GetInstance().AddObserver(observer);
            // At speed 1 only OnNotifyFinish sends, and at speed −1 only OnNotifyReverseFinish
            // sends, so four calls give exactly two keys, in that order. The observer is removed
            // before the assertion so later notifications don't reach the list.
            life.OnNotifyFinish();
            life.OnNotifyReverseFinish();
            anim.speed = -1f;
            life.OnNotifyFinish();
            life.OnNotifyReverseFinish();
            NotificationCenter.GetInstance().RemoveObserver(observer);
            Assert.Equal(new[] { Keys.FinishAnimation, Keys.FinishReverseAnimation }, got);
        }

        [Fact]
        public void NativeToastAndAlertReachDismiss()
        {
            NativeMessenger.ShowToast("saved");
            var alerted = false;
            NativeMessenger.ShowAlert("sure?", () => alerted = true);
            // One Step runs the alert's callback. The recorded Android calls then show both
            // messages, and no NativeMessageAdapter object remains.
            Engine.Step();
            Assert.True(alerted);
            Assert.Equal(new[] { "showToast", "showAlert" },
                AndroidJavaObject.Calls.Where(c => c.ClassName == "soltenix.utils.NativeMessenger").Select(c => c.Method));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<NativeMessageAdapter>());
        }

        [Fact]
        public void SEPlaysOnlyWhileOnAndClickSoundsOnlyUsableControls()
        {
            // The clip is registered under the path the sound effects load from, before the Sounds
            // object is built.
            Engine.RegisterAsset("Audio/SE/normal", new AudioClip { name = "normal" });
            Build("Sounds", go => { go.AddComponent<EarlySound>(); go.AddComponent<SEManager>(); });
            var button = new GameObject("Button", typeof(Button), typeof(ClickController)).GetComponent<Button>();
            var disabled = new GameObject("Disabled", typeof(Button), typeof(ClickController)).GetComponent<Button>();
            disabled.interactable = false;
            var toggle = new GameObject("Toggle", typeof(Toggle), typeof(ClickController)).GetComponent<Toggle>();
            var played = SEManager.Instance.GetComponent<AudioSource>().PlayedOneShots;

            Tap(button);
            Tap(button, 2);
            Tap(disabled);
            Tap(toggle);
            // The single and the double tap each give one sound; the non-interactable button and
            // the toggle give none, so there are two in all.
            Assert.Equal(new[] { "normal", "normal" }, played.Select(c => c.name));

            App.Model.Data.AppPrefs.SaveSoundSE(App.Model.Data.AppPrefs.YesNo.No);
            Tap(button);
            SEManager.Instance.Play(App.Model.Sound.SE.ButtonClick);
            // With sound effects saved as off, neither a tap nor a direct Play adds a sound.
            Assert.Equal(2, played.Count);
        }

        [Fact]
        public void BackKeyAsksTheAndroidActivityToFinish()
        {
            Build("Back", go => go.AddComponent<ReceiverBackKeyPress>());
            Engine.PressKey(KeyCode.Escape);
            // One Step lets an Update see the pressed Escape key.
            Engine.Step();
            Assert.Contains(AndroidJavaObject.Calls, c => c.Method == "finish" && c.ClassName.EndsWith("currentActivity"));
        }

        [Fact]
        public void LetterSpacingSpreadsACentredLine()
        {
            var text = new GameObject("Label").AddComponent<Text>();
            var spacing = text.gameObject.AddComponent<LetterSpacing>();
            text.text = "abcde";
            text.fontSize = 20;
            text.alignment = TextAnchor.MiddleCenter;
            spacing.spacing = 10;
            // 24 vertices are supplied; five letters use 20 of them, four per quad.
            var verts = Enumerable.Repeat(new UIVertex(), 24).ToList();
            spacing.ModifyVertices(verts);
            var moved = verts.Select(v => v.position.x).ToArray();
            // Centred, the letters are moved symmetrically about the middle one: letter i by (i −
            // 2) × 2, giving −4, −2, 0, 2 and 4. Every vertex of a quad moves by the same amount.
            Assert.Equal(new[] { -4f, -2f, 0f, 2f, 4f }, Enumerable.Range(0, 5).Select(i => moved[i * 4]));
            Assert.All(Enumerable.Range(0, 20), i => Assert.Equal(moved[i / 4 * 4], moved[i]));
        }

        [Fact]
        public void UniRxTurnsEventsAndDirtyCallbacksIntoObservablesUntilDisposed()
        {
            var onZero = new UnityEvent();
            var onTwo = new UnityEvent<int, string>();
            var text = new GameObject("Label").AddComponent<Text>();
            int zero = 0, dirty = 0;
            var pairs = new List<Tuple<int, string>>();
            // The two-argument event arrives as a Tuple, and the dirty-vertices callback fires
            // when the text changes.
            var subs = new[]
            {
                onZero.AsObservable().Subscribe(_ => zero++),
                onTwo.AsObservable().Subscribe(pairs.Add),
                text.DirtyVerticesCallbackAsObservable().Subscribe(_ => dirty++),
            };
            onZero.Invoke();
            onTwo.Invoke(3, "a");
            text.text = "x";
            foreach (var s in subs) s.Dispose();
            // These happen after Dispose, so none of them reaches a counter and each count stays
            // at 1.
            onZero.Invoke();
            onTwo.Invoke(4, "b");
            text.text = "y";
            Assert.Equal((1, 1), (zero, dirty));
            Assert.Equal(new[] { Tuple.Create(3, "a") }, pairs);
        }

        [Fact]
        public void HelpersGiveTheirDocumentedResults()
        {
            var self = new GameObject("Self").transform;
            var target = new GameObject("Target").transform;
            target.position = new Vector3(0, 5, 0);
            // The target is straight above. With up as the facing axis no turn is needed (z = 0);
            // with right as the facing axis the turn is 90°.
            self.LookAt2D(target, Vector2.up);
            Assert.Equal(0f, self.eulerAngles.z, 3);
            self.LookAt2D(target, Vector2.right);
            Assert.Equal(90f, self.eulerAngles.z, 3);

            // (0, 2) and (0, -3) point straight up and down, at angles 0 and 180.
            Assert.Equal(new[] { new Vector2(0, 1), new Vector2(1, 1), new Vector2(-1, 0), new Vector2(0, -1) },
                new[] { new Vector2(0, 2), new Vector2(3, 3), new Vector2(-5, 0.2f), new Vector2(0, -3) }.Select(v => v.Convert8PatternDirection()));

            // Nearly vertical and horizontal normals give a side; the 45° normal (0.7, 0.7) gives
            // Unknown.
            Assert.Equal(new[] { Dir.Back, Dir.Right, Dir.Unknown }, new[] { new Vector2(0.1f, 0.9f), new Vector2(-1, 0), new Vector2(0.7f, 0.7f) }
                .Select(n => new ContactPoint2D(Vector2.zero, n).ToDirection()));

            var rolls = Enumerable.Range(0, 500).ToList();
            // Across 500 rolls, 0 never succeeds and 100 always does. A null XML source gives null
            // rather than an exception.
            Assert.DoesNotContain(rolls, _ => Utils.RandomGain(0));
            Assert.All(rolls, _ => Assert.True(Utils.RandomGain(100)));
            Assert.Null(XMLParser.LoadFromXml<App.Model.Data.TiledMap>(null));
        }
    }
}
