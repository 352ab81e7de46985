/*
 * Turns a command name and its arguments into CommandData, stamps it with the time reader's
 * current time and serializes the arguments. The result goes to the listeners of
 * OnCommandRegister, starting with the listener given at construction. Dispose replaces every
 * handler with an empty delegate, so later commands are still built but reach nobody.
 */
using System;

using JaltaBex.Shared.Dto.Commands;

namespace JaltaBex.Shared.Bl
{
    public class CommandRegistrator : ICommandRegistrator, IDisposable
    {
        private readonly ITimeReader _timeReader;
        private readonly ISerializer _serializer;

        public event EventHandler<CommandRegisterEventArgs> OnCommandRegister;

        public CommandRegistrator(ITimeReader timeReader, ISerializer serializer, EventHandler<CommandRegisterEventArgs> commandRegisterListener)
        {
            // The listener and the serializer are required, while timeReader is not checked.
            if (commandRegisterListener == null) throw new ArgumentNullException(nameof(commandRegisterListener));
            if (serializer == null) throw new ArgumentNullException(nameof(serializer));

            _timeReader = timeReader;
            _serializer = serializer;
            OnCommandRegister += commandRegisterListener;
        }

        private void RegisterCommand(DateTime time, CommandNames commandName, CommandArgs args)
        {
            // This returns early only when every handler has been removed; after Dispose the event
            // holds an empty delegate and is not null.
            if (OnCommandRegister == null)
            {
                return;
            }

            // With null args the serializer is not called and Data stays null.
            string data = args != null ? _serializer.Serialize(args) : null;
            var command = new CommandData
            {
                Time = time,
                Name = commandName,
                Data = data,
            };

            OnCommandRegister(this, new CommandRegisterEventArgs {Command = command});
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnCommandRegister = delegate { };
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The time is read when this is called, not when a listener handles the event.
        /// </summary>
        public void RegisterCommand(CommandNames command, CommandArgs args)
        {
            RegisterCommand(_timeReader.Time, command, args);
        }
    }

    public class CommandRegisterEventArgs : EventArgs
    {
        public CommandData Command
        {
            get;
            set;
        }
    }
}
