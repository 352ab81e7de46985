/*
 * Feed command arguments that add three things to the character id: an optional Fullness value, a
 * price pack and a lucky-box chance.
 */
using System;
using JaltaBex.Shared.Dto.Entity;
using JaltaBex.Shared.Dto.Entity.Characters;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class CharacterFeedArgs : CharacterArgs
    {
        public int? Fullness;

        public PricePack Price;

        public LuckyBoxChance LuckyBoxChance;
    }
}
