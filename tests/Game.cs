using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    /// <summary>
    /// The game around the SDK: its overlay listener, and the player's eyes and hands on the open
    /// windows.
    /// </summary>
    internal sealed class Game : IDorberoIdOverlayListener
    {
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// The token the game's Facebook login hands; null: the player cancels it.
        /// </summary>
        public string FacebookToken;

        public Account ClosedWith;

        public bool IsClosed
        {
            get { return Calls.Contains("closed"); }
        }

        public static Game ShowOverlay()
        {
            Game game = new Game();
            DorberoId.ShowOverlay(game);
            Settle();
            return game;
        }

        /// <summary>
        /// Frames until nothing has waited for a few frames in a row.
        /// </summary>
        public static void Settle()
        {
            int idleFrames = 0;
            Engine.RunUntil(() =>
            {
                idleFrames = UnityHost.IsIdle ? idleFrames + 1 : 0;
                return idleFrames >= 5;
            });
        }

        public static T Window<T>() where T : BaseWindow
        {
            T window = Object.FindObjectOfType<T>();
            Assert.True(window != null, typeof(T).Name + " is not open");
            return window;
        }

        public static bool IsOpen<T>() where T : MonoBehaviour
        {
            return Object.FindObjectOfType<T>() != null;
        }

        /// <summary>
        /// What a window shows: its serialized fields.
        /// </summary>
        public static JObject Shown(MonoBehaviour window)
        {
            return JObject.Parse(JsonUtility.ToJson(window));
        }

        public static void Click(System.Action click)
        {
            click();
            Settle();
        }

        /// <summary>
        /// Email, then the code the server mailed, then the success window's button.
        /// </summary>
        public static void SignInByEmail(string email)
        {
            Click(() => Window<LoginWithEmailWindow>().OnSubmitEmailButtonClick(email));
            Click(() => Window<CodeEnteringWindow>().OnSubmitCodeButtonClick(Engine.Server.LastCode(email)));
            Click(() => Window<SuccessfulConnectionWindow>().OnAcceptButtonClick());
        }

        public void OnOverlayClosed(Account account)
        {
            ClosedWith = account;
            Calls.Add("closed");
        }

        public void OnOverlayError(string error)
        {
            Calls.Add("error: " + error);
        }

        public void OnFacebookLoginRequired(IFacebookTokenCallback callback)
        {
            Calls.Add("facebook login");
            if (FacebookToken != null)
            {
                callback.SendToken(FacebookToken);
            }
            else
            {
                callback.SendCancelled();
            }
        }

        public void OnFacebookUnlinked()
        {
            Calls.Add("facebook unlinked");
        }

        public void OnGooglePlayGamesUnlinked()
        {
            Calls.Add("google play unlinked");
        }
    }
}
