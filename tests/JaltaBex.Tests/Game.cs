/*
 * Builds a fresh rules-side player for unit tests: a Player made from a hand-built profile with
 * the static data's initial lives and level, plus the start pack, over a TimeController that the
 * test moves by hand. Registered commands are collected in order, so Last is the latest one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto.Commands;
using JaltaBex.Shared.StaticData;

namespace JaltaBex.Tests
{
    /// <summary>
    /// A new player on the shipped static data, joined to a CommandRegistrator as the client joins
    /// it; every registered command lands in Commands.
    /// </summary>
    internal class Game
    {
        /// <summary>
        /// Loaded once per test run and shared by every Game; each Game still has its own clock,
        /// command list and player.
        /// </summary>
        private static readonly StaticStorage SharedStorage = StaticStorageTests.Load();

        public readonly StaticStorage Storage = SharedStorage;
        public readonly TimeController Time = new TimeController(new System.DateTime(2026, 1, 1));
        public readonly List<CommandData> Commands = new List<CommandData>();
        public readonly Player Player;

        public Game()
        {
            var match3 = Storage.StaticData.Match3;
            var data = new Shared.Dto.Entity.Player
            {
                Id = "player",
                Resources = new List<Shared.Dto.Entity.AmountObject>(),
                Match3 = new Shared.Dto.Entity.Match3 { Lives = match3.InitialLivesCount, Level = match3.InitialLevel },
                StateTime = Time.Time
            };
            var registrator = new CommandRegistrator(Time, new Serializer(), (sender, e) => Commands.Add(e.Command));
            Player = new Player(Time, Storage, data, registrator);
            Player.Steward.TakeObjectPack(Storage.StaticData.StartPack);
        }

        public CommandData Last => Commands.Last();

        public float Bonus(string packId) => Player.Match3.BonusPacks.Single(x => x.ObjectId == packId).Amount;

        private class Serializer : ISerializer
        {
            /// <summary>
            /// Serializes by runtime type with fields included, so public fields of command data
            /// are written too.
            /// </summary>
            public string Serialize(object data) => JsonSerializer.Serialize(data, data.GetType(), new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
