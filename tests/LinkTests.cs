/*
 * Links Facebook and Google Play tokens to accounts through DorberoId against the real test server
 * and checks the refusals. GUID-based tokens keep every test's links apart from earlier runs.
 */
using System;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class LinkTests
    {
        /// <summary>
        /// Builds a token unique to each call: the service name, "-code:", then a GUID in "N"
        /// format (32 hex digits without hyphens).
        /// </summary>
        private static string NewAccount(string service)
        {
            return service + "-code:" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void ARegisteredAccountLinksFacebookAndAGuestThenSignsInWithIt()
        {
            Account registered = Engine.RegisteredLaunch("link-fb-" + Guid.NewGuid().ToString("N") + "@example.com");
            string facebookToken = NewAccount("fb");

            LinkServiceResult linked = Engine.Await(DorberoId.LinkFacebook(facebookToken));
            Assert.True(linked.IsSuccessful());
            Assert.True(linked.account.IsAnyAccountLinked("facebook"));

            // The second device starts as a guest, so linking the same token there has to sign in
            // as the account that owns the link.
            Engine.NewDevice();
            Assert.False(Engine.Await(DorberoId.Init(1, false)).IsRegistered);
            LinkServiceResult signedIn = Engine.Await(DorberoId.LinkFacebook(facebookToken));

            Assert.True(signedIn.IsSuccessful());
            Assert.True(signedIn.account.IsRegistered);
            Assert.Equal(registered.Id, signedIn.account.Id);
        }

        [Fact]
        public void GooglePlayLinksOnceAndIsRefusedForAnotherUser()
        {
            Engine.RegisteredLaunch("link-gp-a-" + Guid.NewGuid().ToString("N") + "@example.com");
            string authCode = NewAccount("googleplay");
            Assert.True(Engine.Await(DorberoId.LinkGooglePlay(authCode)).account.IsAnyAccountLinked("googleplay"));

            // A second registered launch makes another user current, so the same auth code now
            // belongs to someone else.
            Engine.RegisteredLaunch("link-gp-b-" + Guid.NewGuid().ToString("N") + "@example.com");
            LinkServiceResult refused = Engine.Await(DorberoId.LinkGooglePlay(authCode));

            Assert.Equal(LinkServiceResultType.ServiceAlreadyLinkedToAnotherUser, refused.type);
            Assert.Null(refused.account);
        }

        [Fact]
        public void BeforeInitOrWithAnUnlinkedServiceNothingIsLinked()
        {
            Engine.NewDevice();
            // Init is started but not awaited, so the following link call runs while
            // initialization is still pending.
            IPromise<Account> init = DorberoId.Init(1, false);
            LinkServiceResult early = Engine.Await(DorberoId.LinkFacebook(NewAccount("fb")));
            Assert.Equal(LinkServiceResultType.DorberoIdInitRequired, early.type);

            Engine.Await(init);
            // A fresh token is linked to no account, so a guest cannot sign in with it and gets
            // ServiceNotLinkedToAnyAccount.
            LinkServiceResult unlinked = Engine.Await(DorberoId.LinkGooglePlay(NewAccount("googleplay")));
            Assert.Equal(LinkServiceResultType.ServiceNotLinkedToAnyAccount, unlinked.type);
        }
    }
}
