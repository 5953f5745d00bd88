// Starts the stand-in for the game's server: dotnet run --project stubs/Server -- [--port 5000] [--data server-data.json] [--res folder]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5000;
            string data = "server-data.json", res = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--res") res = args[i + 1];
                else { Console.Error.WriteLine("usage: Server [--port N] [--data file] [--res folder]"); return 1; }
            }
            var server = new Server(Path.GetFullPath(data), res == null ? null : Path.GetFullPath(res));
            server.Start(port);
            Console.WriteLine("Game server at " + server.Url + ", data in " + server.DataFile + " (Ctrl+C stops it)");
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
