/*
 * Holds a dictionary of Character wrappers keyed by id. It is filled from the saved character list
 * at construction and grows through Settle, which also appends a new entry to that list. Add
 * builds each wrapper from the character's static settings: a Metabolism with its hangry cooldown
 * and a fullness meter on the fullness scale, a lucky box with the feeding bonus cooldown and a
 * reward generator, plus the shared steward and command registrator. Actualize passes the elapsed
 * seconds to every character.
 */
using System;
using System.Collections.Generic;
using JaltaBex.Shared.Bl.Characters;
using JaltaBex.Shared.StaticData;
using Character = JaltaBex.Shared.Bl.Characters.Character;

namespace JaltaBex.Shared.Bl
{
    /// <summary>
    /// The characters settled in the player's parks, found by character id.
    /// </summary>
    public class Zoo
    {
        private readonly IList<Dto.Entity.Characters.Character> _data;
        private readonly IStaticStorage _staticStorage;
        private readonly Steward _steward;
        private readonly ICommandRegistrator _commandRegistrator;
        private readonly Dictionary<string, Character> _characters = new Dictionary<string, Character>();

        public Zoo(ITimeReader timeReader, IList<Dto.Entity.Characters.Character> data, IStaticStorage staticStorage, Steward steward, ICommandRegistrator commandRegistrator)
        {
            _data = data;
            _staticStorage = staticStorage;
            _steward = steward;
            _commandRegistrator = commandRegistrator;
            // Duplicate ids in the saved list make Dictionary.Add throw ArgumentException during
            // construction.
            foreach (var character in data)
            {
                Add(character);
            }
        }

        public Character this[string characterId]
        {
            get
            {
                // An unknown id throws instead of returning null, so check with Settle or the
                // saved data first.
                if (!_characters.TryGetValue(characterId, out var character))
                    throw new KeyNotFoundException($"Character {characterId} is not settled");
                return character;
            }
        }

        /// <summary>
        /// A character already settled stays as it is.
        /// </summary>
        public void Settle(string characterId)
        {
            if (_characters.ContainsKey(characterId))
                return;

            // The new character has only its Id set. It goes into the saved list before its
            // wrapper is built.
            var character = new Dto.Entity.Characters.Character { Id = characterId };
            _data.Add(character);
            Add(character);
        }

        /// <summary>
        /// Every character gets hungrier by the time passed from one to the other; a time that
        /// goes back changes nothing.
        /// </summary>
        public void Actualize(DateTime from, DateTime to)
        {
            // TotalSeconds can be fractional. From 10:00:00 to 10:01:30 gives 90 seconds.
            var seconds = (to - from).TotalSeconds;
            if (seconds <= 0)
                return;

            foreach (var character in _characters.Values)
            {
                character.Actualize(seconds);
            }
        }

        private void Add(Dto.Entity.Characters.Character data)
        {
            var settings = _staticStorage.Get<StaticData.Character>(data.Id);
            var staticData = _staticStorage.StaticData;
            var metabolism = new Metabolism(settings.HangryCooldown, new Fullnessmeter(data, staticData.FullnessScale));
            var luckyBox = new CharacterLuckyBox(settings, data, staticData.CharacterFeeding.FullnesBonusCooldown, new RewardGenerator(_staticStorage));
            _characters.Add(data.Id, new Character(data, metabolism, luckyBox, _steward, _commandRegistrator));
        }
    }
}
