/*
 * Checks email sign-in in the DorberoId overlay: an email and its code sign in and open the main
 * window, and a wrong code returns to the email screen with the email kept. It also checks that an
 * address the server rejects shows its error without blocking a later sign-in.
 */
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class EmailSignInTests
    {
        [Fact]
        public void EmailThenCodeSignsInAndOpensTheMainWindow()
        {
            Engine.NewDevice();
            // The guest account from Init is kept so its id can be compared with the signed-in
            // account's.
            Account guest = Engine.Await(DorberoId.Init(1, false));
            Game game = Game.ShowOverlay();

            Game.SignInByEmail("Email@Example.com");

            Assert.True(Game.IsOpen<MainWindow>());
            Game.Click(() => Game.Window<HeaderWindow>().OnQuitButtonClick());
            // Quitting closes the overlay with a registered account whose id differs from the
            // guest's.
            Assert.True(game.ClosedWith.IsRegistered);
            Assert.NotEqual(guest.Id, game.ClosedWith.Id);

            // The used code request is gone: the next launch opens the main window.
            Engine.Restart();
            // Restart keeps the device's data, so this Init restores the registered account.
            Assert.True(Engine.Await(DorberoId.Init(1, false)).IsRegistered);
            Game.ShowOverlay();
            Assert.True(Game.IsOpen<MainWindow>());
        }

        [Fact]
        public void AWrongCodeGoesBackToTheEmail()
        {
            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            Game.Click(() => Game.Window<LoginWithEmailWindow>().OnSubmitEmailButtonClick("wrong@example.com"));
            // Adds one to the real code and wraps at a million, so it always differs: 000123 gives
            // 124 and 999999 gives 0, with the leading zeros dropped by int.Parse and ToString.
            string wrongCode = ((int.Parse(Engine.Server.LastCode("wrong@example.com")) + 1) % 1000000).ToString();

            Game.Click(() => Game.Window<CodeEnteringWindow>().OnSubmitCodeButtonClick(wrongCode));
            Assert.Equal(DorberoIdConstants.ERROR_CODE_NOT_VALID, (int)Game.Shown(Game.Window<ErrorWindow>())["_code"]);
            Game.Click(() => Game.Window<ErrorWindow>().OnCloseButtonClick());
            // Closing the error returns to the email screen with the same email filled in.
            Assert.Equal("wrong@example.com", (string)Game.Shown(Game.Window<LoginWithEmailWindow>())["_email"]);
            Assert.False(Game.IsOpen<CodeEnteringWindow>());
        }

        [Fact]
        public void ABadEmailShowsTheServersErrorAndTheScreenStaysUsable()
        {
            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();

            Game.Click(() => Game.Window<LoginWithEmailWindow>().OnSubmitEmailButtonClick("not-an-email"));

            ErrorWindow error = Game.Window<ErrorWindow>();
            Assert.Equal(DorberoIdConstants.ERROR_INVALID_INPUT, (int)Game.Shown(error)["_code"]);
            // The window shows the server's own message along with the invalid-input code.
            Assert.False(string.IsNullOrEmpty((string)Game.Shown(error)["_message"]));
            Game.Click(() => error.OnCloseButtonClick());
            Assert.False(Game.IsOpen<ErrorWindow>());

            Game.SignInByEmail("good@example.com");
            Assert.True(Game.IsOpen<MainWindow>());
        }
    }
}
