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
            Assert.Equal("My games", Game.Window<MainWindow>().transform.Find("Title").GetComponent<Text>().text);

            GameObject label = new GameObject("Label");
            label.SetActive(false);
            UiTextLocalizer localizer = label.AddComponent<UiTextLocalizer>();
            JsonUtility.FromJsonOverwrite("{\"_localizationKey\":\"no_such_key\"}", localizer);
            label.SetActive(true);
            Assert.Equal("#no_such_key#", label.GetComponent<Text>().text);
        }

        [Fact]
        public void OpenAndDisablePromisesWaitForTheAnimationAndForceCloseDoesNot()
        {
            Engine.NewDevice();
            UnityHost.ScreenWidth = 720;
            UnityHost.ScreenHeight = 1280;
            IWindowManager windows = new CanvasManager().GetCurrentWindowManager();
            Engine.Await(windows.LoadCanvas()).Open();
            IErrorWindow window = Engine.Await(windows.LoadWindow<IErrorWindow>("ErrorWindow"));
            Assert.Same(window, Engine.Await(windows.LoadWindow<IErrorWindow>("ErrorWindow")));
            Assert.NotNull(GameObject.Find("UICanvas Portrait(Clone)"));

            bool opened = false;
            window.Open();
            window.GetOpenAnimationPromise().Done(() => opened = true);
            Assert.False(opened);
            Engine.RunUntil(() => opened);

            bool disabled = false;
            window.Close();
            window.GetDisablePromise().Done(() => disabled = true);
            Assert.False(disabled);
            Assert.True(Game.IsOpen<ErrorWindow>());
            Engine.RunUntil(() => disabled);
            Assert.False(Game.IsOpen<ErrorWindow>());

            bool forced = false;
            window.Open();
            window.ForceClose();
            window.GetDisablePromise().Done(() => forced = true);
            Assert.True(forced);
            Assert.False(Game.IsOpen<ErrorWindow>());
        }
    }
}
