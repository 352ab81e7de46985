/*
 * Task dialog lines: a monolog is a character id with text, and a dialog is a monolog plus one
 * monolog response.
 */
using System;
using System.Xml.Serialization;

namespace JaltaBex.Shared.StaticData
{
    [Serializable]
    public class TaskDialog : TaskMonolog
    {
        public TaskMonolog Response;
    }

    [Serializable]
    public class TaskMonolog
    {
        [XmlAttribute("character")]
        public string Character;

        [XmlAttribute("text")]
        public string Text;
    }
}
