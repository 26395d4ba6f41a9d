/*
 * Drives sign-in through social services on simulated devices. SignInHost or UnityHost decides
 * which account each service returns, and Game.Click presses the AuthView buttons. An unlinked
 * service leads to email sign-in, which links it, and a later launch with the same service account
 * signs straight in.
 */
using System;
using Newtonsoft.Json.Linq;
using SignInStandIns;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class SocialSignInTests
    {
        /// <summary>
        /// Sets the account that the chosen service will report; Game Center reads the user id and
        /// name from UnityHost, and a service not listed here is left unchanged.
        /// </summary>
        private static void SignInTo(string service, string account)
        {
            switch (service)
            {
                case "appleid":
                    SignInHost.AppleAccount = account;
                    break;
                case "google":
                    SignInHost.GoogleAccount = account;
                    break;
                case "googleplay":
                    SignInHost.GooglePlayAccount = account;
                    break;
                case "gamecenter":
                    UnityHost.SocialUserId = account;
                    UnityHost.SocialUserName = account;
                    break;
            }
        }

        /// <summary>
        /// The service account is set after NewDevice and before Init and the overlay, so the
        /// sign-in button finds it when it is clicked.
        /// </summary>
        private static void OpenOnDevice(RuntimePlatform platform, string service, string account)
        {
            Engine.NewDevice(platform);
            SignInTo(service, account);
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
        }

        /// <summary>
        /// Apple ID, Google and Game Center run as iPhone, Google Play as Android.
        /// </summary>
        [Theory]
        [InlineData(RuntimePlatform.IPhonePlayer, "appleid")]
        [InlineData(RuntimePlatform.IPhonePlayer, "google")]
        [InlineData(RuntimePlatform.IPhonePlayer, "gamecenter")]
        [InlineData(RuntimePlatform.Android, "googleplay")]
        public void AnUnlinkedServiceIsLinkedAfterEmailSignInThenSignsIn(RuntimePlatform platform, string service)
        {
            // A new GUID per run keeps the service account and the derived email free of links
            // made by earlier runs.
            string account = service + "-" + Guid.NewGuid().ToString("N");
            OpenOnDevice(platform, service, account);

            // The service account is not linked yet, so the button leads to email sign-in, which
            // remembers the service in _linkServiceType and links it afterwards.
            Game.Click(() => Game.Window<EmailOrFacebookWindow>().GetComponent<AuthView>().OnConnectViaServiceButtonClick(service));
            Assert.Equal(service, (string)Game.Shown(Game.Window<LoginWithEmailWindow>())["_linkServiceType"]);
            Game.SignInByEmail(account + "@example.com");
            Game.Click(() => Game.Window<MainWindow>().OnSettingsButtonClick());
            // The settings list must now contain the service, which shows the email sign-in also
            // made the link.
            Assert.Contains(service, Game.Shown(Game.Window<SettingsWindow>())["_linkedServices"].ToString());

            // A second fresh device with the same service account: the link now exists, so the
            // same button must sign in directly.
            OpenOnDevice(platform, service, account);
            Game.Click(() => Game.Window<EmailOrFacebookWindow>().GetComponent<AuthView>().OnConnectViaServiceButtonClick(service));
            Assert.True(Game.IsOpen<MainWindow>());
            // The header shows the email from the first sign-in, which proves the link led to that
            // account.
            Assert.Equal(account + "@example.com", (string)Game.Shown(Game.Window<HeaderWindow>())["_email"]);
        }

        [Fact]
        public void TheGamesFacebookLoginSignsInALinkedAccount()
        {
            string facebookToken = "fb:" + Guid.NewGuid().ToString("N");
            Account registered = Engine.RegisteredLaunch("facebook@example.com");
            // The token is linked to the registered account through the API first, so the overlay
            // sign-in on the next device finds an owner.
            Assert.True(Engine.Await(DorberoId.LinkFacebook(facebookToken)).IsSuccessful());

            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            Game game = Game.ShowOverlay();
            // The listener hands this token when the SDK asks the game for a Facebook login.
            game.FacebookToken = facebookToken;
            Game.Click(() => Game.Window<LoginWithEmailWindow>().GetComponent<AuthView>().OnConnectViaServiceButtonClick("facebook"));

            Assert.Contains("facebook login", game.Calls);
            Assert.True(Game.IsOpen<MainWindow>());
            Game.Click(() => Game.Window<HeaderWindow>().OnQuitButtonClick());
            // Quitting from the header hands the listener the account that owns the Facebook link.
            Assert.Equal(registered.Id, game.ClosedWith.Id);
        }

        [Fact]
        public void ACancelledSignInLeavesTheScreenUsable()
        {
            // No account is set for Apple ID, which the test expects to end as a cancelled
            // sign-in.
            OpenOnDevice(RuntimePlatform.IPhonePlayer, "appleid", null);
            AuthView services = Game.Window<EmailOrFacebookWindow>().GetComponent<AuthView>();

            Game.Click(() => services.OnConnectViaServiceButtonClick("appleid"));
            // A second attempt with another service follows the first; the screen has to recover
            // from both.
            Game.Click(() => services.OnConnectViaServiceButtonClick("google"));

            Assert.True(Game.IsOpen<EmailOrFacebookWindow>());
            Assert.True((bool)Game.Shown(Game.Window<EmailOrFacebookWindow>())["_buttonsEnabled"]);
            // _loadingServiceType must be back to null, otherwise the view would still treat a
            // service as loading.
            Assert.Equal(JTokenType.Null, Game.Shown(services)["_loadingServiceType"].Type);
            Game.Click(() => Game.Window<EmailOrFacebookWindow>().OnConnectViaEmailButtonClick());
            // The email path must still work after the failed service attempts.
            Game.SignInByEmail("after-cancel@example.com");
            Assert.True(Game.IsOpen<MainWindow>());
        }

        [Fact]
        public void GoogleSignInAnswersOnTheEnginesThread()
        {
            Engine.NewDevice(RuntimePlatform.IPhonePlayer);
            SignInHost.GoogleAccount = "thread@example.com";
            // The service is used on its own, without DorberoId, to see on which thread its
            // promise resolves.
            IGoogleSignInService google = new GoogleSignInService("web-client");

            // Zero marks that no answer has come yet; the callback stores the id of the thread it
            // runs on.
            int answeredOn = 0;
            google.Login().Done(() => answeredOn = Environment.CurrentManagedThreadId);
            // Only the test thread pumps the engine here, so an answer on the same thread shows
            // the result was delivered through the engine's frames.
            Engine.RunUntil(() => answeredOn != 0);

            Assert.Equal(Environment.CurrentManagedThreadId, answeredOn);
        }

        [Fact]
        public void ManyServicesSplitTheLoginScreen()
        {
            // A fresh Android device offers three services, shown on EmailOrFacebookWindow in
            // front of the email form.
            Engine.NewDevice(RuntimePlatform.Android);
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            Assert.Equal(new[] { "google", "googleplay", "facebook" },
                Game.Shown(Game.Window<EmailOrFacebookWindow>().GetComponent<AuthView>())["_visibleServices"].ToObject<string[]>());

            Game.Click(() => Game.Window<EmailOrFacebookWindow>().OnConnectViaEmailButtonClick());
            LoginWithEmailWindow login = Game.Window<LoginWithEmailWindow>();
            // With several services the login window hides its service buttons and shows a back
            // button that returns to the services screen.
            Assert.False((bool)Game.Shown(login.GetComponent<AuthView>())["_visible"]);
            Assert.True((bool)Game.Shown(login)["_backButtonVisible"]);
            Game.Click(() => login.OnCancelButtonClick());
            Assert.True(Game.IsOpen<EmailOrFacebookWindow>());

            // One service fits beside the email field.
            Engine.NewDevice();
            Engine.Await(DorberoId.Init(1, false));
            Game.ShowOverlay();
            Assert.True((bool)Game.Shown(Game.Window<LoginWithEmailWindow>().GetComponent<AuthView>())["_visible"]);
        }
    }
}
