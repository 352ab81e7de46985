/*
 * Describes buying extra moves or time in Match3: base move and time counts, plus a list of price
 * options, each paired with a reward.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class MovePack
    {
        [XmlAttribute("moveCount")]
        public int MoveCount;
        [XmlAttribute("timeCount")]
        public int TimeCount;
        public MovePackPrice[] MovePackPrices;
    }

    [Serializable]
    public class MovePackPrice
    {
        public PricePack Price;
        public ObjectPack Reward;
    }
}
