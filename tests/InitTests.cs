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
            Account guest = Engine.Await(DorberoId.Init(APP_ID, false));
            Assert.False(guest.IsRegistered);
            Assert.NotNull(guest.Token);

            // The player signs in by email in this launch.
            DorberoIdService service = new DorberoIdService(new DorberoIdFactory(), APP_ID, false);
            ServerResponse<AuthResponseData> auth = Engine.Await(service.Server.Auth("init@example.com", null, guest.Token).Send());
            uint code = uint.Parse(Engine.Server.LastCode("init@example.com"));
            ServerResponse<UserResponseData> user = Engine.Await(service.Server.SubmitCode(auth.data.requestId, code).Send());
            service.UpdateRegisteredAccount(user.data);

            Engine.Restart();
            Account restored = Engine.Await(DorberoId.Init(APP_ID, false));

            Assert.True(restored.IsRegistered);
            Assert.Equal(user.data.id, restored.Id);
            Assert.NotEqual(guest.Id, restored.Id);
        }

        [Fact]
        public void AnUnreachableServerGivesNoAccountAndKeepsTheSavedOne()
        {
            Engine.NewDevice();
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(false);
            storage.SaveAccount(new Account(new InternalAccount { id = 12, token = "saved", email = "s@example.com" }, true));
            UnityHost.WebOrigin = "http://127.0.0.1:9";

            DorberoIdService service = new DorberoIdService(new DorberoIdFactory(), APP_ID, false);
            Account account = Engine.Await(service.Init());

            Assert.Null(account);
            Assert.False(service.IsInitialized);
            Assert.Equal(12, service.Account.Id);
        }
    }
}
