/*
 * An emotion entry whose actor ids sit in one attribute, which XmlSerializer writes as a
 * space-separated list.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Attributes;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Emotion : BaseObject
    {
        [XmlAttribute("actors")]
        public string[] Actors;

        public Emotion()
        {
            Actors = new string[0];
        }

        /// <summary>
        /// Omits the attribute when the array is null or empty.
        /// </summary>
        public bool ShouldSerializeActors()
        {
            return Actors != null && Actors.Any();
        }
    }
}
