using System;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Amounts split by kind: resources, boosters, bonus packs and album cards.
    /// </summary>
    [Serializable]
    public class ObjectPack
    {
        public AmountObject[] Resources;
        public AmountObject[] Boosters;
        public AmountObject[] Packs;
        public AmountObject[] Cards;
    }
}
