/*
 * Checks what DorberoId.Init returns on a fresh device, after a restart and when the server is
 * unreachable, together with what DorberoIdLocalStorage keeps between launches. Init returns the
 * account the service settles on, or null when it cannot reach the server.
 */
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class InitTests
    {
        private const short APP_ID = 1;

        [Fact]
        public void AGuestFirstThenTheRegisteredAccountIsRestoredAfterARestart()
        {
            Engine.NewDevice();
            // A device with nothing stored gets an unregistered account that still carries a token
            // from the server.
            Account guest = Engine.Await(DorberoId.Init(APP_ID, false));
            Assert.False(guest.IsRegistered);
            Assert.NotNull(guest.Token);

            // Another device whose player signed in by email in an earlier launch.
            Account restored = Engine.RegisteredLaunch("init@example.com");

            Assert.True(restored.IsRegistered);
            Assert.Equal("init@example.com", restored.internalAccount.email);
            // After the restart only the stored account links the two launches, so an equal Id
            // shows it was read back rather than created again.
            Engine.Restart();
            Assert.Equal(restored.Id, Engine.Await(DorberoId.Init(APP_ID, false)).Id);
        }

        [Fact]
        public void AnUnreachableServerGivesNoAccountAndKeepsTheSavedOne()
        {
            Engine.NewDevice();
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(false);
            // The account is written straight to storage with id 12, so the service finds it
            // without any server call.
            storage.SaveAccount(new Account(new InternalAccount { id = 12, token = "saved", email = "s@example.com" }, true));
            UnityHost.WebOrigin = "http://127.0.0.1:9";

            DorberoIdService service = new DorberoIdService(new DorberoIdFactory(), APP_ID, false);
            Account account = Engine.Await(service.Init());

            Assert.Null(account);
            Assert.False(service.IsInitialized);
            // The failed Init still leaves the stored account in Account, even though
            // IsInitialized stays false and Init resolved to null.
            Assert.Equal(12, service.Account.Id);
        }
    }
}
