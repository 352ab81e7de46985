// Stand-in for the game server: runs until stopped. The first argument names the project's folder (default: the current one).
using System;
using System.IO;
using System.Threading;

namespace JaltaBex.Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var root = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
            var server = new GameServer(root, GameServer.SettingsPort(root));
            server.Start();
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
        }
    }
}
