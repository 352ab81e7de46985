/*
 * A park static object at the top of the layout tree, holding its alleys plus its own reward and
 * number.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// парк
    /// </summary>
    [Serializable]
    public class Park : BaseObject
    {
        public ObjectPack Reward;
 
        public List<Alley> Alleys;

        [XmlAttribute("number")]
        public int Number;
    }
}
