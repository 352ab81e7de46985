/*
 * Pairs a command name with a time and a payload string; NameString returns the enum member name,
 * or the digits for a value that has no member.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class CommandData
    {
        public DateTime Time;
        public CommandNames Name;
        public string Data;

        public string NameString
        {
            get { return Name.ToString(); }
        }
    }
}
