/*
 * One stage of the city tree, read from XML attributes: a stage number, an integer CpValue and the
 * id of an object tied to that stage.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class CityTreeStage
    {
        [XmlAttribute("stageNumber")]
        public int StageNumber;

        [XmlAttribute("cpValue")]
        public int CpValue;

        [XmlAttribute("objectId")]
        public string ObjectId;
    }
}
