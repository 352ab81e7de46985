/*
 * A slot on a hill with a type, an order number and a 3D position, plus a list of stages, each
 * with a price, option ids, a task id and task dialogs.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class Slot
    {
        [XmlAttribute("type")]
        public SlotType Type;

        public List<SlotStage> Stages;

        [XmlAttribute("number")]
        public int Number;

        [XmlAttribute("posX")]
        public float PosX;

        [XmlAttribute("posY")]
        public float PosY;

        [XmlAttribute("posZ")]
        public float PosZ;
    }

    [Serializable]
    public class SlotStage
    {
        public PricePack Price;

        public List<string> Options;

        [XmlAttribute("taskId")]
        public string TaskId;

        public List<TaskDialog> TaskDialogs;
    }
}
