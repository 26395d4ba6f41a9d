using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DorberoIdServer;
using SignInStandIns;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BackOfficeSDK.Tests
{
    /// <summary>
    /// Drives the engine stand-in as the host does: a new device, a later launch, frames until
    /// something is done, and one DorberoId server stand-in for all tests.
    /// </summary>
    internal static class Engine
    {
        private static StandInServer _server;

        public static StandInServer Server
        {
            get
            {
                if (_server == null)
                {
                    TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    _server = new StandInServer(port);
                    _server.Start();
                }
                return _server;
            }
        }

        /// <summary>
        /// A fresh device: its own data folder and id, nobody signed in to any service, requests
        /// sent to the server stand-in.
        /// </summary>
        public static void NewDevice(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            UnityHost.Reset();
            UnityHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "dorberoid-tests", Guid.NewGuid().ToString("N"));
            UnityHost.Platform = platform;
            UnityHost.ScreenWidth = 1920;
            UnityHost.ScreenHeight = 1080;
            UnityHost.SocialUserId = null;
            UnityHost.WebOrigin = Server.Origin;
            NativeManager.DeviceId = Guid.NewGuid().ToString("N");
            NativeManager.Locale = "en-US";
            NativeManager.InstalledApps.Clear();
            SignInHost.AppleAccount = null;
            SignInHost.GoogleAccount = null;
            SignInHost.GooglePlayAccount = null;
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        }

        /// <summary>
        /// A later launch of the game on the same device.
        /// </summary>
        public static void Restart()
        {
            UnityHost.Reset();
        }

        /// <summary>
        /// A device whose player signed in by email in an earlier launch; this launch's Init has
        /// restored that account.
        /// </summary>
        public static Account RegisteredLaunch(string email, short applicationId = 1)
        {
            NewDevice();
            DorberoIdService service = new DorberoIdService(new DorberoIdFactory(), applicationId, false);
            ServerResponse<AuthResponseData> auth = Await(service.Server.Auth(email, null, null).Send());
            uint code = uint.Parse(Server.LastCode(email));
            service.UpdateRegisteredAccount(Await(service.Server.SubmitCode(auth.data.requestId, code).Send()).data);

            Restart();
            return Await(DorberoId.Init(applicationId, false));
        }

        public static void RunUntil(Func<bool> done, double seconds = 10)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!done())
            {
                if (stopwatch.Elapsed.TotalSeconds > seconds)
                {
                    throw new TimeoutException("Nothing came in " + seconds + " s");
                }
                UnityHost.RunFrame();
                Thread.Sleep(1);
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                UnityHost.RunFrame();
            }
        }

        public static T Await<T>(IPromise<T> promise, double seconds = 10)
        {
            T result = default(T);
            bool resolved = false;
            promise.Done(value =>
            {
                result = value;
                resolved = true;
            });
            RunUntil(() => resolved, seconds);
            return result;
        }
    }
}
