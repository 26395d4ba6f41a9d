/*
 * Checks UI text localization and the window open, close and force-close timing of the canvas
 * window manager. The timing assertions rely on each window clip lasting 0.1 s and measure elapsed
 * real time against the resolved promises.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class WindowTests
    {
        [Fact]
        public void TitlesShowTheirEnglishTextAndAMissingKeyShowsTheKey()
        {
            Engine.RegisteredLaunch("titles@example.com");
            Game.ShowOverlay();
            // The title's text is filled from the English localization.
            Assert.Equal("My games", Game.Window<MainWindow>().transform.Find("Title").GetComponent<Text>().text);

            // The object stays inactive until the key is written, because Unity runs a component's
            // Awake only once its GameObject is active, and the localizer must see the key by
            // then.
            GameObject label = new GameObject("Label");
            label.SetActive(false);
            UiTextLocalizer localizer = label.AddComponent<UiTextLocalizer>();
            // FromJsonOverwrite sets the serialized private key field, which has no public setter
            // to call.
            JsonUtility.FromJsonOverwrite("{\"_localizationKey\":\"no_such_key\"}", localizer);
            label.SetActive(true);
            // A key with no translation is shown wrapped in '#' characters.
            Assert.Equal("#no_such_key#", label.GetComponent<Text>().text);
        }

        [Fact]
        public void OpenAndCloseWaitForTheirClipsAndForceCloseDoesNot()
        {
            Engine.NewDevice();
            // A 720×1280 screen is taller than wide, so the portrait canvas is the one loaded.
            UnityHost.ScreenWidth = 720;
            UnityHost.ScreenHeight = 1280;
            IWindowManager windows = new CanvasManager().GetCurrentWindowManager();
            Engine.Await(windows.LoadCanvas()).Open();
            IErrorWindow window = Engine.Await(windows.LoadWindow<IErrorWindow>("ErrorWindow"));
            // Loading the same window name twice has to return the same instance.
            Assert.Same(window, Engine.Await(windows.LoadWindow<IErrorWindow>("ErrorWindow")));
            Assert.NotNull(GameObject.Find("UICanvas Portrait(Clone)"));

            // Each clip lasts 0.1 s.
            Stopwatch clock = Stopwatch.StartNew();
            bool opened = false;
            window.Open();
            window.GetOpenAnimationPromise().Done(() => opened = true);
            // Three frames are not enough for a 0.1 s clip, so the open promise must still be
            // pending.
            Engine.RunFrames(3);
            Assert.False(opened);
            Engine.RunUntil(() => opened);
            // The thresholds sit just under 0.1 s and 0.2 s to allow timer rounding.
            Assert.True(clock.Elapsed.TotalSeconds >= 0.099);

            // An open waits for the running close clip, then plays its own.
            clock.Restart();
            bool reopened = false;
            window.Close();
            window.Open();
            window.GetOpenAnimationPromise().Done(() => reopened = true);
            Engine.RunUntil(() => reopened);
            // The open waits for the close clip and then plays its own, two clips or about 0.2 s
            // in all.
            Assert.True(clock.Elapsed.TotalSeconds >= 0.199);

            // A close waits for the open clip, then for the close clip.
            clock.Restart();
            bool disabled = false;
            window.Open();
            window.Close();
            window.GetDisablePromise().Done(() => disabled = true);
            // The window is still there right after Close, because it is only disabled once both
            // clips have run.
            Assert.True(Game.IsOpen<ErrorWindow>());
            Engine.RunUntil(() => disabled);
            Assert.True(clock.Elapsed.TotalSeconds >= 0.199);
            Assert.False(Game.IsOpen<ErrorWindow>());

            bool forced = false;
            window.Open();
            window.ForceClose();
            window.GetDisablePromise().Done(() => forced = true);
            // ForceClose resolves the disable promise at once, without running any frames.
            Assert.True(forced);
            Assert.False(Game.IsOpen<ErrorWindow>());
        }
    }
}
