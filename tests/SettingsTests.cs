/*
 * Links and unlinks Facebook through the settings window and checks what happens when the
 * account's token dies while a link is in progress. ExpireTokens lets any test invalidate a
 * signed-in account from outside the SDK.
 */
using System;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Every token of the account stops working, as after a logout on all devices elsewhere.
        /// </summary>
        internal static void ExpireTokens(Account account)
        {
            // A separate server instance sends the logout, so the SDK's own DorberoId state is
            // left as it was.
            DorberoIdServer server = new DorberoIdFactory().CreateServer(1, false);
            server.SetToken(account.Token);
            Assert.False(Engine.Await(server.LogOut(true).Send()).isError);
        }

        [Fact]
        public void LinkAndUnlinkAServiceFromSettings()
        {
            Engine.RegisteredLaunch("settings@example.com");
            Game game = Game.ShowOverlay();
            // The token is set after the overlay opens, because Game.OnFacebookLoginRequired reads
            // it only when the SDK asks for the Facebook login.
            game.FacebookToken = "fb:" + Guid.NewGuid().ToString("N");
            Game.Click(() => Game.Window<MainWindow>().OnSettingsButtonClick());
            SettingsWindow window = Game.Window<SettingsWindow>();
            Assert.Equal(1, (int)Game.Shown(window)["_myApp"]["id"]);
            Assert.Equal(new[] { "facebook" }, Game.Shown(window)["_supportedServices"].ToObject<string[]>());

            Game.Click(() => window.OnLinkServiceButtonClick("facebook"));
            // The link id the server assigned is read back from the window, because unlinking
            // takes that id rather than the service name.
            string linkId = (string)Game.Shown(window)["_linkedServices"][0]["id"];
            Assert.Equal("facebook", (string)Game.Shown(window)["_linkedServices"][0]["type"]);

            Game.Click(() => window.OnUnlinkServiceButtonClick(linkId));
            Assert.Empty(Game.Shown(window)["_linkedServices"]);
            // Unlinking must also reach the game listener through OnFacebookUnlinked.
            Assert.Contains("facebook unlinked", game.Calls);

            // The account kept no link: the next launch shows none either.
            Engine.Restart();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            Game.Click(() => Game.Window<MainWindow>().OnSettingsButtonClick());
            Assert.Empty(Game.Shown(Game.Window<SettingsWindow>())["_linkedServices"]);
        }

        [Fact]
        public void AnExpiredTokenWhileLinkingLeadsToTheNotRegisteredScreens()
        {
            Account account = Engine.RegisteredLaunch("settings-expired@example.com");
            Game game = Game.ShowOverlay();
            game.FacebookToken = "fb:" + Guid.NewGuid().ToString("N");
            Game.Click(() => Game.Window<MainWindow>().OnSettingsButtonClick());
            // The tokens expire after settings have loaded, so only the link request meets the
            // expired token.
            ExpireTokens(account);

            Game.Click(() => Game.Window<SettingsWindow>().OnLinkServiceButtonClick("facebook"));
            Game.Click(() => Game.Window<ErrorWindow>().OnCloseButtonClick());

            Assert.True(Game.IsOpen<LoginWithEmailWindow>());
            // Closing the error window must also remove the saved account, or the next launch
            // would reuse the dead token.
            Assert.Null(new DorberoIdLocalStorage(false).GetAccount());
        }
    }
}
