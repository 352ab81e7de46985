/*
 * Base type of the argument classes here; Empty holds one shared instance that can be replaced.
 */
using System;

namespace JaltaBex.Shared.Dto.Commands
{
    [Serializable]
    public class CommandArgs
    {
        public static CommandArgs Empty { get; set; } = new CommandArgs();
    }
}
