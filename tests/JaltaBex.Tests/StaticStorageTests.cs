/*
 * Checks that static data loads from the StaticData.xml placed beside the test assembly and that
 * objects can be looked up by id and type. Each test builds its own storage through Load and then
 * queries it with Get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JaltaBex.Shared.StaticData;
using JaltaBex.Shared.StaticData.Types;
using Xunit;

namespace JaltaBex.Tests
{
    public class StaticStorageTests
    {
        internal static StaticStorage Load()
        {
            var storage = StaticStorage.LoadFromStringXml(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StaticData.xml")));
            // Init runs right after parsing, so every test queries storage that has already been
            // through it.
            storage.Init();
            return storage;
        }

        [Fact]
        public void ShippedFileLoadsAndFindsObjectsById()
        {
            var storage = Load();

            Assert.True(storage.Get<Booster>("Metio4Booster").IsSubtypeOf(StaticSubtypes.BoosterGrow));
            // Same, not Equal: a lookup by id returns the very object held in the loaded tree.
            Assert.Same(storage.StaticData.Gardener, storage.Get<Gardener>(storage.StaticData.Gardener.Id));
            Assert.IsType<Match3Level>(storage.StaticData.Match3.Levels[0]);
            Assert.Empty(storage.Get<Resource>("Gold").Subtypes);
            Assert.Equal("Gold", storage.GetChangeNicknamePrice().Resources[0].ObjectId);
        }

        [Fact]
        public void UnknownIdOrOtherTypeThrows()
        {
            var storage = Load();

            Assert.Throws<KeyNotFoundException>(() => storage.Get<Booster>("no_such_id"));
            // This id is also expected to throw when it is asked for as a Booster.
            Assert.Throws<KeyNotFoundException>(() => storage.Get<Booster>("pack_shovel"));
        }
    }
}
