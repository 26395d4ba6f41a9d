/*
 * Exercises the SDK's reaction to lost connections and expired tokens through the overlay, driving
 * windows with Game.Click and pointing UnityHost.WebOrigin at an origin that never answers. Each
 * test swaps the origin mid-flow, so the order of origin changes and clicks decides which request
 * fails.
 */
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class ErrorTests
    {
        /// <summary>
        /// An origin these tests treat as unreachable: requests sent while UnityHost.WebOrigin
        /// points here come back as network errors, which opens NoConnectionWindow.
        /// </summary>
        private const string NO_SERVER = "http://127.0.0.1:9";

        [Fact]
        public void TheNoConnectionWindowRetriesOrCloses()
        {
            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            UnityHost.WebOrigin = NO_SERVER;

            Game.Click(() => Game.Window<LoginWithEmailWindow>().OnSubmitEmailButtonClick("retry@example.com"));
            // The email request failed, so the no-connection window must offer closing as well as
            // retrying.
            Assert.True((bool)Game.Shown(Game.Window<NoConnectionWindow>())["_cancelable"]);
            // The real origin goes back before the retry, so the repeated request succeeds and the
            // flow continues to code entry.
            UnityHost.WebOrigin = Engine.Server.Origin;
            Game.Click(() => Game.Window<NoConnectionWindow>().OnRetryButtonClick());
            Assert.True(Game.IsOpen<CodeEnteringWindow>());
            Assert.False(Game.IsOpen<NoConnectionWindow>());

            UnityHost.WebOrigin = NO_SERVER;
            // The code is read from the server while it is reachable through Engine.Server, but
            // the submit itself goes to the dead origin.
            Game.Click(() => Game.Window<CodeEnteringWindow>().OnSubmitCodeButtonClick(Engine.Server.LastCode("retry@example.com")));
            Game.Click(() => Game.Window<NoConnectionWindow>().OnCloseButtonClick());
            Assert.False(Game.IsOpen<NoConnectionWindow>());
            // Closing the no-connection window must also clear the code window's loading state, or
            // its submit would stay blocked.
            Assert.False((bool)Game.Shown(Game.Window<CodeEnteringWindow>())["_codeSubmitLoading"]);
            Assert.Contains(UnityHost.Log, line => line.Contains("WIDError") && line.Contains("Action=submitCode")
                && line.Contains("Error=" + (int)ErrorEventType.NetworkError));
        }

        [Fact]
        public void AFailedProfileLoadClosesTheOverlayWithAnError()
        {
            // The origin is broken only after the registered launch and before the overlay, so
            // only the overlay's profile load fails.
            Engine.RegisteredLaunch("no-profile@example.com");
            UnityHost.WebOrigin = NO_SERVER;
            Game game = Game.ShowOverlay();

            Game.Click(() => Game.Window<NoConnectionWindow>().OnCloseButtonClick());

            Assert.Contains("error: No connection error", game.Calls);
            Assert.False(Game.IsOpen<LoadingScreenWindow>());
            Assert.False(Game.IsOpen<CanvasWindow>());
        }

        [Fact]
        public void AnExpiredTokenAtOpenForgetsTheAccountAndOffersSignIn()
        {
            Account account = Engine.RegisteredLaunch("expired-at-open@example.com");
            // The account stays saved locally while the server no longer accepts its token, so the
            // failure only shows once the overlay asks the server.
            SettingsTests.ExpireTokens(account);
            Game.ShowOverlay();

            Game.Click(() => Game.Window<ErrorWindow>().OnCloseButtonClick());

            Assert.True(Game.IsOpen<LoginWithEmailWindow>());
            Assert.Null(new DorberoIdLocalStorage(false).GetAccount());
        }
    }
}
