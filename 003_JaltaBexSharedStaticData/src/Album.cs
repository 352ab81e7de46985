/*
 * Maps a card album from XML: an album reward plus named collections, each listing card ids as
 * strings and carrying its own reward.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Альбом карточек
    /// </summary>
    [Serializable]
    public class Album: BaseObject
    {
        public List<CardCollection> Collections;

        public ObjectPack Reward;
    }

    [Serializable]
    public class CardCollection
    {
        [XmlAttribute("id")]
        public string Id;

        public List<string> Cards;

        public ObjectPack Reward;
    }
}
