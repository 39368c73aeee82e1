// Stand-in for Prism 6 (Prism.Commands): a command that runs every command registered into it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> commands = new List<ICommand>();
        // Kept here because a command may hold its handlers weakly (CommandManager does).
        private readonly List<EventHandler> handlers = new List<EventHandler>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            commands.Add(command);
            EventHandler handler = (s, e) => CanExecuteChanged?.Invoke(this, e);
            handlers.Add(handler);
            command.CanExecuteChanged += handler;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (var command in commands.ToList())
                command.Execute(parameter);
        }
    }
}
