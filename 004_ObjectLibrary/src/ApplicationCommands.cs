/*
 * Holds one Prism CompositeCommand for each application-wide action, so that code sharing this
 * object can register its own handlers with a command and menus or toolbars can bind to that one
 * command. Each instance is created with the object and exposed through a get-only property, so it
 * is never replaced and registrations stay attached. Executing a composite runs its registered
 * child commands, and it can execute only when those children allow it.
 */
using Prism.Commands;

namespace ObjectLibrary
{
    /// <summary>
    /// Every member below is a separate command that carries no registrations of its own until
    /// handlers are added.
    /// </summary>
    public class ApplicationCommands : IApplicationCommands
    {
        /// <summary>
        /// Project commands: new, save, open and close.
        /// </summary>
        private CompositeCommand _NewProject = new CompositeCommand();
        public CompositeCommand NewProject { get { return _NewProject; } }
        private CompositeCommand _SaveProject = new CompositeCommand();
        public CompositeCommand SaveProject { get { return _SaveProject; } }
        private CompositeCommand _OpenProject = new CompositeCommand();
        public CompositeCommand OpenProject { get { return _OpenProject; } }
        private CompositeCommand _CloseProject = new CompositeCommand();
        public CompositeCommand CloseProject { get { return _CloseProject; } }

        /// <summary>
        /// Closes every open tab through whatever handlers are registered.
        /// </summary>
        private CompositeCommand _CloseAllTab = new CompositeCommand();
        public CompositeCommand CloseAllTab { get { return _CloseAllTab; } }
        
        /// <summary>
        /// Creates a screen through the registered handlers.
        /// </summary>
        private CompositeCommand _NewScreen = new CompositeCommand();
        public CompositeCommand NewScreen { get { return _NewScreen; } }

        /// <summary>
        /// Z-order commands, one step or all the way, forward or back.
        /// </summary>
        private CompositeCommand _BringForward = new CompositeCommand();
        public CompositeCommand BringForward { get { return _BringForward; } }
        private CompositeCommand _BringToFront = new CompositeCommand();
        public CompositeCommand BringToFront { get { return _BringToFront; } }
        private CompositeCommand _SendBackward = new CompositeCommand();
        public CompositeCommand SendBackward { get { return _SendBackward; } }
        private CompositeCommand _SendToBack = new CompositeCommand();
        public CompositeCommand SendToBack { get { return _SendToBack; } }

        /// <summary>
        /// Group and Ungroup commands.
        /// </summary>
        private CompositeCommand _Group = new CompositeCommand();
        public CompositeCommand Group { get { return _Group; } }
        private CompositeCommand _Ungroup = new CompositeCommand();
        public CompositeCommand Ungroup { get { return _Ungroup; } }
        
        /// <summary>
        /// Edit commands: cut, copy, paste, delete and select all.
        /// </summary>
        private CompositeCommand _Cut = new CompositeCommand();
        public CompositeCommand Cut { get { return _Cut; } }
        private CompositeCommand _Copy = new CompositeCommand();
        public CompositeCommand Copy { get { return _Copy; } }
        private CompositeCommand _Paste = new CompositeCommand();
        public CompositeCommand Paste { get { return _Paste; } }
        private CompositeCommand _Delete = new CompositeCommand();
        public CompositeCommand Delete { get { return _Delete; } }
        private CompositeCommand _SelectAll = new CompositeCommand();
        public CompositeCommand SelectAll { get { return _SelectAll; } }
        
        /// <summary>
        /// Alignment commands for the four edges.
        /// </summary>
        private CompositeCommand _AlignTop = new CompositeCommand();
        public CompositeCommand AlignTop { get { return _AlignTop; } }
        private CompositeCommand _AlignDown = new CompositeCommand();
        public CompositeCommand AlignDown { get { return _AlignDown; } }
        private CompositeCommand _AlignLeft = new CompositeCommand();
        public CompositeCommand AlignLeft { get { return _AlignLeft; } }
        private CompositeCommand _AlignRight = new CompositeCommand();
        public CompositeCommand AlignRight { get { return _AlignRight; } }

        /// <summary>
        /// Run, Stop and Default have no behavior until handlers register with them.
        /// </summary>
        private CompositeCommand _Run = new CompositeCommand();
        public CompositeCommand Run { get { return _Run; } }
        private CompositeCommand _Stop = new CompositeCommand();
        public CompositeCommand Stop { get { return _Stop; } }
        private CompositeCommand _Default = new CompositeCommand();
        public CompositeCommand Default { get { return _Default; } }

    }
}
