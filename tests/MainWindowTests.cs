/*
 * Checks the main window's game lists on Android and its open, install and settings buttons,
 * reading the window's serialized fields through Game.Shown.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Turns each list entry into "appId:TypeName"; an entry with application id 2 and a type
        /// value of NotInstalled becomes "2:NotInstalled".
        /// </summary>
        private static string[] Apps(JObject shown, string list)
        {
            return shown[list].Select(entry => entry["application"]["id"] + ":" + (ApplicationType)(int)entry["type"]).ToArray();
        }

        [Fact]
        public void ShowsThisMyAndOtherGamesAndOpensOrInstallsThem()
        {
            // The player came from game 2 before playing game 1; game 3 is installed.
            Engine.RegisteredLaunch("games@example.com", 2);
            // The platform and the installed package are set before the restart and Init, so the
            // next launch sees them when it classifies the games.
            UnityHost.Platform = RuntimePlatform.Android;
            NativeManager.InstalledApps.Add("com.example.words");
            Engine.Restart();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();

            MainWindow window = Game.Window<MainWindow>();
            JObject shown = Game.Shown(window);
            // The current game leads its list, followed by the game the player came from.
            Assert.Equal(new[] { "1:Current", "2:NotInstalled" }, Apps(shown, "_myApps"));
            Assert.Equal(new[] { "3:Installed", "4:NotInstalled" }, Apps(shown, "_otherApps"));

            Game.Click(() => window.OnOpenAppButtonClick(3));
            Game.Click(() => window.OnInstallButtonClick(2));
            // App 3 is opened through its installed package, while app 2 is sent to its store page
            // and logs an install event carrying the app's name.
            Assert.Contains("Log: OpenInstalledApp: com.example.words", UnityHost.Log);
            Assert.Contains("Log: OpenURL: market://details?id=com.example.racers", UnityHost.Log);
            Assert.Contains(UnityHost.Log, line => line.Contains("Trigger=install") && line.Contains("Source=Tiny Racers"));

            Game.Click(() => window.OnSettingsButtonClick());
            Assert.True(Game.IsOpen<SettingsWindow>());
            Assert.False(Game.IsOpen<MainWindow>());
        }
    }
}
