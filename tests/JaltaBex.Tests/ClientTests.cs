/*
 * Runs the whole client in-process through Program, Client and Engine, and checks what the start
 * leaves behind: the city scene, the player, saved logins, bundle entries and the command queue
 * files. Each test starts after Client.Reset in the constructor. Call turns the network manager's
 * success and failure callbacks into one blocking step that fails the test on a failure answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.Dto.Request;
using JaltaBex.Shared.StaticData;
using JaltaBex.Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace JaltaBex.Tests
{
    /// <summary>
    /// The client as the start joins it, against the server stand-in.
    /// </summary>
    [Collection("Engine")]
    public class ClientTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so this reset runs before every one.
        /// </summary>
        public ClientTests()
        {
            Client.Reset();
        }

        /// <summary>
        /// Both slots start null and the client is pumped until a callback fills one; T is a class
        /// because null marks an answer that has not yet come.
        /// </summary>
        private static T Call<T>(Action<Action<T>, Action<T>> send) where T : class
        {
            T success = null, failure = null;
            send(x => success = x, x => failure = x);
            Client.RunUntil(() => success != null || failure != null);
            Assert.Null(failure);
            return success;
        }

        [Fact]
        public void StartReachesTheCityWithThePlayerFromTheProfile()
        {
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));

            Assert.Equal("CityScene", SceneManager.GetActiveScene().name);
            var match3 = GameManager.Instance.staticStorage.StaticData.Match3;
            Assert.Equal(match3.InitialLivesCount, GameManager.Instance.playerBl.Match3.Lives);
        }

        [Fact]
        public void NetManagerSignsInAsGuestAndLoadsStaticDataTimeAndProfile()
        {
            // One frame runs before GameManager.Instance is read; each request then waits for the
            // one before it.
            Program.CreateFirstScene();
            Engine.Frame();
            var game = GameManager.Instance;
            var net = game.netManager;

            Call<NetManager.SignInGuestNetResponse>((ok, fail) => net.SignInGuest(null, ok, fail));
            Call<NetManager.GetVersionNetResponse>((ok, fail) => net.GetVersion(DataFormat.Xml, ok, fail));
            var data = Call<NetManager.GetStaticDataNetResponse>((ok, fail) => net.GetStaticData(ok, fail));
            game.SetStaticData(StaticStorage.LoadFromStringXml(data.ResponseString));
            var time = Call<NetManager.GetServerTimeNetResponse>((ok, fail) => net.GetServerTime(ok, fail));
            game.InitTimer(time.ResponseData.ServerTime, time.ResponseData.Speed);
            var profile = Call<NetManager.GetProfileDataNetResponse>((ok, fail) => net.GetProfileData(ok, fail));
            game.InitDynamicData(profile.ResponseData.Profile);

            Assert.InRange(time.ResponseData.ServerTime, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
            Assert.Equal(game.staticStorage.StaticData.Match3.InitialLevel, game.playerBl.Match3.Level);

            // A server time that runs twice as fast counts from the moment it came.
            Client.RunFor(5);
            // Five units after the answer, the timer restarts at speed 2. One more unit must put
            // the clock at ServerTime plus 2 seconds, within 0.1, so the five units before count
            // for nothing.
            game.InitTimer(time.ResponseData.ServerTime, 2);
            Client.RunFor(1);
            Assert.InRange(game.gameTimer.currentDateTime, time.ResponseData.ServerTime.AddSeconds(1.9), time.ResponseData.ServerTime.AddSeconds(2.1));
        }

        [Fact]
        public void AStartWithUnreadableSavedLoginsSignsInAsANewGuest()
        {
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
            var first = GameManager.Instance.playerBl.Id;
            // Single fails unless the first start saved exactly one user_data.etgd under the
            // persistent path.
            var folder = Path.GetDirectoryName(Directory.GetFiles(Engine.PersistentDataPath, "user_data.etgd", SearchOption.AllDirectories).Single());
            File.WriteAllText(Path.Combine(folder, "user_data.etgd"), "{oops");
            File.WriteAllText(Path.Combine(folder, "social_data.etgd"), "{oops");

            // The path is kept across the reset so that the second start reads the folder with
            // both broken files.
            var persistent = Engine.PersistentDataPath;
            Client.Reset();
            Engine.PersistentDataPath = persistent;
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));

            // A new Id means a new guest was made in place of the broken login.
            Assert.NotEqual(first, GameManager.Instance.playerBl.Id);
            Assert.Null(LocalManager.instance.localStaticDataManager.GetSocialDataAuth(Shared.Dto.Entity.SocialType.Facebook));
        }

        [Fact]
        public void AScenesWholeBundleIsUnloadedUnlessAnEntryKeepsIt()
        {
            var requirer = new GameObject("Scene").AddComponent<BundleRequirer>();
            requirer.AddPreloadAsset(new AssetInBundle { bundle = "icons", needToUnload = true });
            Assert.True(requirer.GetPreloadAssets().Single().needToUnload);

            // The same bundle added again keeps one entry, and this false entry overrides the
            // earlier true.
            requirer.AddPreloadAsset(new AssetInBundle { bundle = "icons", needToUnload = false });
            Assert.False(requirer.GetPreloadAssets().Single().needToUnload);
        }

        [Fact]
        public void CommandsQueueInTheirFileAndGoAsABulkOfTen()
        {
            Assert.Equal(0, Program.Run(TimeSpan.FromSeconds(30)));
            var registrator = GameManager.Instance.commandManager.commandRegistrator;
            var folder = Path.Combine(Engine.PersistentDataPath, "CommandBulk");
            // A missing file counts as zero lines, like an emptied one.
            int Lines(string file) => File.Exists(Path.Combine(folder, file))
                ? File.ReadAllLines(Path.Combine(folder, file)).Count(x => x.Trim().Length > 0) : 0;
            void Register() => registrator.RegisterCommand(CommandNames.Match3WasteLive, CommandArgs.Empty);

            for (var i = 0; i < 9; i++)
                Register();
            Assert.Equal(9, Lines("command_bulk.etgd"));

            // The tenth command fills the bulk and the eleventh goes to the temp file, giving 10
            // and 1.
            Register();
            Register();
            Assert.Equal(10, Lines("command_bulk.etgd"));
            Assert.Equal(1, Lines("command_bulk_temp.etgd"));

            // Once the bulk is answered and the temp file empties, the bulk file holds just the
            // one command that came while the bulk was going.
            Client.RunUntil(() => Lines("command_bulk_temp.etgd") == 0);
            Assert.Equal(1, Lines("command_bulk.etgd"));

            // Ten that come in while a bulk goes make the next bulk with the next command.
            for (var i = 0; i < 19; i++)
                Register();
            // From 1 queued, nine more fill the bulk to ten and the other ten wait in the temp
            // file. After that file empties, one more registration is needed to drain the bulk
            // file.
            Client.RunUntil(() => Lines("command_bulk_temp.etgd") == 0);
            Register();
            Client.RunUntil(() => Lines("command_bulk.etgd") == 0);

            // A bulk that can't reach the server stays queued.
            var settings = typeof(GeneralSettings).GetField("_asset", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var url = typeof(GeneralSettings).GetField("_baseUrl", BindingFlags.NonPublic | BindingFlags.Instance);
            var server = url.GetValue(settings);
            url.SetValue(settings, "http://127.0.0.1:" + Client.FreePort());
            try
            {
                for (var i = 0; i < 10; i++)
                    Register();
                Client.AwaitUnshownAnswer();
                // The bulk file was empty before these ten, so all ten must still be queued across
                // the two files.
                Assert.Equal(10, Lines("command_bulk.etgd") + Lines("command_bulk_temp.etgd"));
            }
            finally
            {
                url.SetValue(settings, server);
            }
        }
    }
}
