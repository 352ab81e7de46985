/*
 * Configures Match3 lives, move packs and the level list, and exposes the initial level and the
 * levels through ILevel getters and setters. Match3Level adds a reward to each level, and
 * Match3Bonus is a plain static object with no extra fields.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Match3 : ILevel
    {
        [XmlAttribute("initialLivesCount")]
        public int InitialLivesCount;
        
        [XmlAttribute("maxLivesCount")]
        public int MaxLivesCount;

        /// <summary>
        /// Seconds for one life to regenerate; for example, 1800 means one life per 30 minutes.
        /// </summary>
        [XmlAttribute("timePerOneLiveRegeneration")]
        public int TimePerOneLiveRegeneration;   // sec
        
        public MovePack MovesPack;

        public PricePack LivesPackPrice;

        [XmlAttribute("initialLevel")]
        public int InitialLevel;

        public ObjectLevel[] Levels;

        public int GetInitialLevel()
        {
            return InitialLevel;
        }

        /// <summary>
        /// Plain assignment with no check against Levels.
        /// </summary>
        public void SetInitialLevel(int initialLevel)
        {
            InitialLevel = initialLevel;
        }

        public ObjectLevel[] GetLevels()
        {
            return Levels;
        }

        public void SetLevels(ObjectLevel[] levels)
        {
            Levels = levels;
        }
    }

     [Serializable]
    public class Match3Level : ObjectLevel
    {
        public ObjectPack Reward;
    }

    
     /// <summary>
    /// бонус вводится в рации
    /// </summary>
    [Serializable]
    public class Match3Bonus : BaseObject
    {
    }
}
