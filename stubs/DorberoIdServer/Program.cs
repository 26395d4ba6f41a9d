// Stand-in for the DorberoId account server and the endpoint-lookup / device-registration
// server that the SDK's requests go to, which can't be had here. This is the console entry:
// `dotnet run --project stubs/DorberoIdServer -- 5055` serves on http://127.0.0.1:5055/
// until Ctrl+C (or the process is terminated).

using System;
using System.Threading;

namespace DorberoIdServer
{
    public static class Program
    {
        private const int DEFAULT_PORT = 5055;

        public static int Main(string[] args)
        {
            int port = DEFAULT_PORT;
            if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
            {
                Console.Error.WriteLine("usage: DorberoIdServer [port]   (default " + DEFAULT_PORT + ")");
                return 1;
            }

            // Not disposed: ProcessExit may still set it after Main has left the using block.
            ManualResetEventSlim stop = new ManualResetEventSlim(false);
            using (StandInServer server = new StandInServer(port))
            {
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();

                server.Start();
                Console.WriteLine("DorberoId stand-in listening on " + server.Origin + "/ (Ctrl+C to stop)");
                stop.Wait();
                Console.WriteLine("stopping");
            }
            return 0;
        }
    }
}
