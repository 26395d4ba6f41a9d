/*
 * Sends requests straight through a DorberoIdServer from the factory, with no DorberoId
 * initialization, and checks error data and the request body.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class ServerRequestTests
    {
        [Fact]
        public void AClientErrorCarriesTheServersCodeAndANetworkErrorDoesNot()
        {
            Engine.NewDevice();
            DorberoIdServer server = new DorberoIdFactory().CreateServer(1, false);

            // An unknown token makes the server answer with client error code 7, which
            // IsTokenExpiredError has to recognize.
            ServerResponse<UserResponseData> expired = Engine.Await(server.GetMyUser("unknown-token", true).Send());
            Assert.True(expired.isError);
            Assert.Equal(7, expired.internalClientError.code);
            Assert.True(expired.IsTokenExpiredError());

            UnityHost.WebOrigin = "http://127.0.0.1:9";
            // An unreachable origin gives an error with neither a server error object nor data,
            // which is how a network failure differs from a client error.
            ServerResponse<UserResponseData> unreachable = Engine.Await(server.GetMyUser("unknown-token", true).Send());
            Assert.True(unreachable.isError);
            Assert.Null(unreachable.internalClientError);
            Assert.Null(unreachable.data);
        }

        [Fact]
        public void TheLocaleIsCutTo16Characters()
        {
            Engine.NewDevice();
            NativeManager.Locale = "en-US-x-twenty-chars";
            DorberoIdServer server = new DorberoIdFactory().CreateServer(1, false);

            // The locale has 20 characters; the request must send only the first 16,
            // "en-US-x-twenty-c".
            ServerResponse<InitResponseData> response = Engine.Await(server.Init(false).Send());

            Assert.False(response.isError);
            // The request body is taken from the last logged POST to v1/init, which is the one
            // just sent.
            string sent = UnityHost.Log.Last(line => line.Contains("POST ") && line.Contains("v1/init"));
            Assert.Contains("\"locale\":\"en-US-x-twenty-c\"", sent);
        }
    }
}
