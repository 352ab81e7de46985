/*
 * Contract for recording a named command with its arguments and for raising an event when a
 * command is registered.
 */
using System;
using JaltaBex.Shared.Dto.Commands;

namespace JaltaBex.Shared.Bl
{
    public interface ICommandRegistrator
    {
        void RegisterCommand(CommandNames command, CommandArgs args);

        event EventHandler<CommandRegisterEventArgs> OnCommandRegister;
    }
}
