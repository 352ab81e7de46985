using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using JaltaBex.Server;
using UnityEngine;
using Xunit;

namespace JaltaBex.Tests
{
    /// <summary>
    /// The engine reset for one test: the client's Resources, with the settings pointed at a server
    /// stand-in that this test run starts on a free port, and a new saved-data folder.
    /// </summary>
    internal static class Client
    {
        public static readonly string Root = FindRoot();

        /// <summary>
        /// The data folder: the client's Resources, their settings pointed at the server.
        /// </summary>
        private static readonly Lazy<string> DataPath = new Lazy<string>(() =>
        {
            var port = FreePort();

            var data = Temp();
            var resources = Path.Combine(Root, "004_Assets", "Resources");
            foreach (var file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(data, "Resources", Path.GetRelativePath(resources, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.WriteAllText(copy, File.ReadAllText(file).Replace("127.0.0.1:5180", "127.0.0.1:" + port));
            }
            new GameServer(Root, port).Start();
            return data;
        });

        public static void Reset()
        {
            Engine.Reset();
            // The match-3 controller initialises once a process, as it does once a launch.
            typeof(Match3Controller).GetField("_isInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Engine.DataPath = DataPath.Value;
            Engine.PersistentDataPath = Temp();
        }

        public static void RunUntil(Func<bool> done)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Start.Program.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Half a second of real time, for a server answer that the client does not show.
        /// </summary>
        public static void AwaitUnshownAnswer()
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            RunUntil(() => clock.Elapsed > TimeSpan.FromSeconds(0.5));
        }

        /// <summary>
        /// A local port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Ticks frames until that much game time has passed.
        /// </summary>
        public static void RunFor(float seconds)
        {
            var end = Time.time + seconds;
            RunUntil(() => Time.time >= end);
        }

        private static string Temp()
        {
            var path = Path.Combine(Path.GetTempPath(), "JaltaBex.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        private static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "JaltaBex.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
