/*
 * Checks the sign-out window and the escape key on CanvasWindow: escape goes back while a back
 * button is shown, otherwise it closes the overlay and hands the account to the game listener.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class SignOutAndCloseTests
    {
        [Fact]
        public void TheSignOutWindowShowsTheEmailAndGoesBackToTheMainWindow()
        {
            Engine.RegisteredLaunch("sign-out@example.com");
            Game.ShowOverlay();
            Game.Click(() => Game.Window<MainWindow>().OnSignOutButtonClick());
            // The sign-out window has to show the signed-in email, read from its serialized field.
            Assert.Equal("sign-out@example.com", (string)Game.Shown(Game.Window<SignOutWindow>())["_email"]);

            Game.Click(() => Game.Window<SignOutWindow>().OnCancelButtonClick());

            Assert.True(Game.IsOpen<MainWindow>());
            Assert.False(Game.IsOpen<SignOutWindow>());
        }

        [Fact]
        public void EscapeGoesBackWhereBackIsShownElseQuitsAndTheGameHearsTheAccount()
        {
            Account account = Engine.RegisteredLaunch("close@example.com");
            Game game = Game.ShowOverlay();
            Game.Click(() => Game.Window<MainWindow>().OnSettingsButtonClick());
            Assert.True((bool)Game.Shown(Game.Window<HeaderWindow>())["_backButtonVisible"]);

            // The first escape only goes back from settings to the main window, so the game is not
            // told the overlay closed.
            Game.Click(() => Object.FindObjectOfType<CanvasWindow>().OnEscapeButtonClick());
            Assert.True(Game.IsOpen<MainWindow>());
            Assert.False(game.IsClosed);

            Game.Click(() => Object.FindObjectOfType<CanvasWindow>().OnEscapeButtonClick());
            Assert.True(game.IsClosed);
            // The closed callback receives the same account that was signed in, compared by Id.
            Assert.Equal(account.Id, game.ClosedWith.Id);
            Assert.False(Game.IsOpen<CanvasWindow>());
            Assert.False(Game.IsOpen<HeaderWindow>());
        }

        [Fact]
        public void EscapeBeforeTheFirstWindowHasLoadedIsIgnored()
        {
            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            // ShowOverlay is called without Settle so the test can stop right after the loading
            // screen goes away.
            Game game = new Game();
            DorberoId.ShowOverlay(game);
            // The loop first waits for the loading screen to appear, so that the next wait for it
            // to vanish does not succeed right away.
            Engine.RunUntil(() => Game.IsOpen<LoadingScreenWindow>());
            Engine.RunUntil(() => !Game.IsOpen<LoadingScreenWindow>());
            Assert.False(Game.IsOpen<HeaderWindow>());

            // The header is missing at this point; this escape must not close the overlay, and the
            // login window opens as usual.
            Game.Click(() => Object.FindObjectOfType<CanvasWindow>().OnEscapeButtonClick());
            Assert.False(game.IsClosed);
            Assert.True(Game.IsOpen<LoginWithEmailWindow>());

            Game.Click(() => Object.FindObjectOfType<CanvasWindow>().OnEscapeButtonClick());
            Assert.True(game.IsClosed);
            Assert.False(Game.IsOpen<HeaderWindow>());
        }
    }
}
