using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class DeviceRegistrationTests
    {
        private static int Count(StringWriter console, string request)
        {
            // Regex.Escape makes the slashes and dots match literally, and Matches counts
            // non-overlapping hits, so each printed request counts once.
            return Regex.Matches(console.ToString(), Regex.Escape(request)).Count;
        }

        [Fact]
        public void TheEndpointLookupIsRetriedThenTheDeviceRegistersOnce()
        {
            Engine.NewDevice();
            StandInServerConsole console = new StandInServerConsole();
            try
            {
                // The first lookup finds no server.
                UnityHost.WebOrigin = "http://127.0.0.1:9";
                Stopwatch stopwatch = Stopwatch.StartNew();
                EvmeTia.DorberoId.Init("evme-app");
                Engine.RunUntil(() => stopwatch.ElapsedMilliseconds > 300);
                UnityHost.WebOrigin = Engine.Server.Origin;

                Engine.RunUntil(() => PlayerPrefs.GetString("dorbero_id_token") != "");
                // At least one second passed in all, so the retry came after a wait and not right
                // after the failure.
                Assert.True(stopwatch.Elapsed.TotalSeconds >= 1);
                Assert.Equal(1, Count(console.Output, "GET /api/v1/init"));
                Assert.Equal(1, Count(console.Output, "POST /v1/kostil"));

                // A later launch has the token and sends nothing.
                Engine.Restart();
                EvmeTia.DorberoId.Init("evme-app");
                Stopwatch later = Stopwatch.StartNew();
                // 1.5 s of frames gives any further lookup or registration time to show up in the
                // count.
                Engine.RunUntil(() => later.ElapsedMilliseconds > 1500);
                Assert.Equal(1, Count(console.Output, "GET /api/v1/init"));
                Assert.Equal(1, Count(console.Output, "POST /v1/kostil"));
            }
            finally
            {
                console.Dispose();
            }
        }

        /// <summary>
        /// Reads what the server stand-in prints of each request while a test runs.
        /// </summary>
        private sealed class StandInServerConsole : IDisposable
        {
            private readonly TextWriter _previous = Console.Out;

            public StandInServerConsole()
            {
                // Output is already set here, since property initializers run before the
                // constructor body; the synchronized wrapper serializes writes coming from other
                // threads.
                Console.SetOut(TextWriter.Synchronized(Output));
            }

            public StringWriter Output { get; } = new StringWriter();

            public void Dispose()
            {
                Console.SetOut(_previous);
            }
        }
    }
}
