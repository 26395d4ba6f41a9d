/*
 * Checks the account-selection screen of the DorberoId overlay: switching to a saved email's
 * account, a saved email whose token no longer works, removing saved emails until none is left,
 * and playing as a guest. Each test sets up a device through Engine, opens the overlay, and drives
 * windows by calling their button handlers inside Game.Click. It then reads a window's shown
 * fields from the JObject that Game.Shown returns.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class AccountSelectionTests
    {
        /// <summary>
        /// Goes from the main window to account selection by signing out and then choosing to
        /// switch account, so the main window must be open first.
        /// </summary>
        private static void ToAccountSelection()
        {
            Game.Click(() => Game.Window<MainWindow>().OnSignOutButtonClick());
            Game.Click(() => Game.Window<SignOutWindow>().OnSwitchAccountButtonClick());
        }

        [Fact]
        public void SwitchingToASavedEmailsAccount()
        {
            Engine.RegisteredLaunch("first@example.com");
            Game.ShowOverlay();
            ToAccountSelection();
            Game.Click(() => Game.Window<AccountSelectionWindow>().OnConnectAccountButtonClick());
            Game.SignInByEmail("second@example.com");

            ToAccountSelection();
            // The account just signed in is the current one and only the earlier email is listed
            // as saved, so the current email is not repeated among the saved accounts.
            JObject shown = Game.Shown(Game.Window<AccountSelectionWindow>());
            Assert.Equal("second@example.com", (string)shown["_currentAccountEmail"]);
            Assert.Equal(new[] { "first@example.com" }, shown["_savedAccounts"].ToObject<string[]>());

            Game.Click(() => Game.Window<AccountSelectionWindow>().OnSelectAccountButtonClick("first@example.com"));
            Assert.True(Game.IsOpen<MainWindow>());
            Assert.Equal("first@example.com", (string)Game.Shown(Game.Window<HeaderWindow>())["_email"]);
        }

        [Fact]
        public void AnExpiredSavedTokenForgetsTheEmailAndPrefillsItForSignIn()
        {
            Engine.NewDevice();
            // Saves an email with a made-up token before Init runs, so the overlay opens straight
            // on account selection and picking that email ends in an error window.
            new DorberoIdLocalStorage(false).AddSavedEmail("expired@example.com", "dead-token");
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();

            Game.Click(() => Game.Window<AccountSelectionWindow>().OnSelectAccountButtonClick("expired@example.com"));
            Game.Click(() => Game.Window<ErrorWindow>().OnCloseButtonClick());

            Assert.Equal("expired@example.com", (string)Game.Shown(Game.Window<LoginWithEmailWindow>())["_email"]);
            // A new storage object is asked, so zero shows the email was removed from what the
            // device keeps and not only from the window's list.
            Assert.Equal(0, new DorberoIdLocalStorage(false).GetSavedEmailsCount());
        }

        [Fact]
        public void RemovingTheLastSavedEmailLeadsToLogin()
        {
            Engine.NewDevice();
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(false);
            storage.AddSavedEmail("a@example.com", "a");
            storage.AddSavedEmail("b@example.com", "b");
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            AccountSelectionWindow window = Game.Window<AccountSelectionWindow>();

            Game.Click(() => window.OnRemoveAccountButtonClick("a@example.com"));
            Assert.Equal(new[] { "b@example.com" }, Game.Shown(window)["_savedAccounts"].ToObject<string[]>());
            // Removing the last saved email leaves nothing to select, so the overlay moves on to
            // email sign-in.
            Game.Click(() => window.OnRemoveAccountButtonClick("b@example.com"));

            Assert.True(Game.IsOpen<LoginWithEmailWindow>());
        }

        [Fact]
        public void PlayingAsGuestLogsOutKeepsTheEmailAndClosesTheOverlay()
        {
            Account registered = Engine.RegisteredLaunch("guest-later@example.com");
            Game game = Game.ShowOverlay();
            ToAccountSelection();

            Game.Click(() => Game.Window<AccountSelectionWindow>().OnPlayGuestButtonClick());

            Assert.True(game.IsClosed);
            Assert.False(game.ClosedWith.IsRegistered);
            // Playing as a guest gives a new unregistered account with an id other than the
            // registered one.
            Assert.NotEqual(registered.Id, game.ClosedWith.Id);
            Assert.Contains(UnityEngine.UnityHost.Log, line => line.Contains("Action=signOut") && line.Contains("Result=1"));

            // The recovery token brings the old account back.
            Game.ShowOverlay();
            // The email stayed saved after sign-out, so the reopened overlay shows account
            // selection.
            Game.Click(() => Game.Window<AccountSelectionWindow>().OnSelectAccountButtonClick("guest-later@example.com"));
            Assert.True(Game.IsOpen<MainWindow>());
        }
    }
}
