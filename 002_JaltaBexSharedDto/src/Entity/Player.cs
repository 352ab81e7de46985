/*
 * Root of a player's saved game state: level, resources, actions, Match3 data, boosters, parks,
 * gardens, album, characters and profile flags. The constructor creates Actions, BoosterContainer,
 * Parks, Gardens, AdViewHistory and Characters. Resources, Match3, AgumentReality and Album start
 * as null.
 */
using System;
using System.Collections.Generic;
using JaltaBex.Shared.Dto.Entity.Characters;

namespace JaltaBex.Shared.Dto.Entity
{
    [Serializable]
    public class Player : ILevel
    {
        public string Id;
        public int Level;
        public List<AmountObject> Resources;
        public DateTime StateTime;
        public List<Action> Actions;
        public string Nickname;
        public string City;
        public bool IsFirstTimeHere;
        public Match3 Match3;
        public BoosterContainer BoosterContainer;
        public AgumentReality AgumentReality;
        public List<Park> Parks;
        public List<Garden> Gardens;
        public Album Album;
        public int UniqueCounter;

        public bool IsNicknameSetted;
        public bool IsCitySetted;
        public string Country;
        public AdViewHistory AdViewHistory;
        public IList<Character> Characters;

        public Player()
        {
            Actions = new List<Action>();
            BoosterContainer = new BoosterContainer();
            Parks = new List<Park>();
            Gardens = new List<Garden>();
            AdViewHistory = new AdViewHistory();
            Characters = new List<Character>();
        }

        /// <summary>
        /// GetLevel and SetLevel read and write Level directly with no range check, so any int is
        /// stored as given.
        /// </summary>
        public int GetLevel()
        {
            return Level;
        }

        public void SetLevel(int level)
        {
            Level = level;
        }

    }
}
