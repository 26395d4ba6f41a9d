/*
 * Checks the BackOffice events that DorberoIdAnalyticsImpl writes to the Unity log: funnel and
 * error events carry the current account's id, and clearing the account sends id 0. It also checks
 * that the Track helpers on server and social-token responses log an error event only for
 * failures. Each check reads the newest log line marked as a BackOffice event and looks for
 * key=value parts in it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class AnalyticsTests
    {
        /// <summary>
        /// Last throws when no line matches, so each call follows an event being logged.
        /// </summary>
        private static string LastEvent()
        {
            return UnityHost.Log.Last(line => line.Contains("BackOffice event"));
        }

        [Fact]
        public void FunnelAndErrorEventsReachBackOfficeWithTheAccountsId()
        {
            Engine.NewDevice();
            IDorberoIdAnalytics analytics = new DorberoIdAnalyticsImpl();
            analytics.SetAccount(new Account(new InternalAccount { id = 77, token = "t" }, false));

            analytics.OnSignInCompleted("email", true);
            string funnel = LastEvent();
            Assert.Contains("WIDfunnel dorberoId=77", funnel);
            Assert.Contains("Action=signIn", funnel);
            Assert.Contains("Place=loginWindow", funnel);
            Assert.Contains("Trigger=email", funnel);
            Assert.Contains("Registered=1", funnel);
            Assert.Contains("Result=1", funnel);

            analytics.OnError(ErrorEvent.CreateErrorEvent("link", ErrorEventType.ServerError, "facebook", 9));
            string error = LastEvent();
            Assert.Contains("WIDError dorberoId=77", error);
            Assert.Contains("Action=link", error);
            Assert.Contains("Service=facebook", error);
            // The error type appears as its enum's integer value, not its name.
            Assert.Contains("Error=" + (int)ErrorEventType.ServerError, error);
            Assert.Contains("ServerError=9", error);
            // Only a server error code was given, so no third-party code is written.
            Assert.DoesNotContain("ThirdPartyError", error);
        }

        [Fact]
        public void ClearingTheAccountSendsIdZero()
        {
            Engine.NewDevice();
            IDorberoIdAnalytics analytics = new DorberoIdAnalyticsImpl();
            analytics.SetAccount(new Account(new InternalAccount { id = 77 }, true));
            // Clearing the account after setting one makes later events carry id 0.
            analytics.SetAccount(null);

            analytics.OnSignOutCompleted(AnalyticsWindowType.SignOutWindow, true);

            string funnel = LastEvent();
            Assert.Contains("dorberoId=0", funnel);
            Assert.Contains("Place=signOutWindow", funnel);
            Assert.Contains("Registered=0", funnel);
        }

        [Fact]
        public void FailuresAreTrackedAsErrorEventsAndSuccessesAreNot()
        {
            Engine.NewDevice();
            IDorberoIdAnalytics analytics = new DorberoIdAnalyticsImpl();
            analytics.SetAccount(new Account(new InternalAccount { id = 3 }, true));
            // Counting WIDError lines before and after shows that the two successful responses
            // below add none.
            int before = UnityHost.Log.Count(line => line.Contains("WIDError"));

            new ServerResponse<object> { data = new object() }.Track(analytics, "auth", "email");
            SocialTokenResponse.CreateSuccessfulResponse("x").Track(analytics, "auth", "google");
            Assert.Equal(before, UnityHost.Log.Count(line => line.Contains("WIDError")));

            // A failed response with no server error data counts as a network error, and a null
            // service leaves Service= out of the event.
            new ServerResponse<object> { isError = true }.Track(analytics, "open", null);
            Assert.Contains("Error=" + (int)ErrorEventType.NetworkError, LastEvent());
            Assert.DoesNotContain("Service=", LastEvent());

            new ServerResponse<object> { isError = true, internalClientError = new ErrorData { code = 7 } }.Track(analytics, "account", null);
            Assert.Contains("ServerError=7", LastEvent());

            // The social SDK's code is sent as ThirdPartyError.
            SocialTokenResponse.CreateSocialSdkErrorResponse(1001).Track(analytics, "auth", "appleid");
            Assert.Contains("Error=" + (int)ErrorEventType.SocialSdkError, LastEvent());
            Assert.Contains("ThirdPartyError=1001", LastEvent());

            SocialTokenResponse.CreateCanceledResponse().Track(analytics, "link", "google");
            Assert.Contains("Error=" + (int)ErrorEventType.Canceled, LastEvent());
        }
    }
}
