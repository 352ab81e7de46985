using System;
using System.Linq;
using System.Xml.Serialization;
using JaltaBex.Shared.StaticData.Types;

namespace JaltaBex.Shared.StaticData
{
    /// <summary>
    /// Базовый класс для любого статик-даты 
    /// </summary>
    [Serializable]
    public class BaseObject
    {
        /// <summary>
        /// Идентификатор в классификаторе
        /// </summary>
        [XmlAttribute("id")]
        public string Id;
        
        /// <summary>
        /// Тип объекта 
        /// </summary>
        [XmlAttribute("type")]
        public StaticTypes Type;

        /// <summary>
        /// Набор подтипов объекта 
        /// </summary>
        [XmlAttribute("subtypes")]
        public StaticSubtypes[] Subtypes;

        /// <summary>
        /// Starts empty, so IsSubtypeOf works when the subtypes attribute is missing from the XML.
        /// </summary>
        public BaseObject()
        {
            Subtypes = new StaticSubtypes[0];
        }
        
        /// <summary>
        /// Subtypes must not be null here, because Contains on a null array throws.
        /// </summary>
        public bool IsSubtypeOf(StaticSubtypes subtype)
        {
            return Subtypes.Contains(subtype);
        }

        /// <summary>
        /// XmlSerializer calls this and omits an empty subtypes attribute. Reading the XML back
        /// then yields the empty default again.
        /// </summary>
        public bool ShouldSerializeSubtypes()
        {
            return Subtypes != null && Subtypes.Length > 0;
        }
    }
}
