/*
 * Declares the application-wide Prism composite commands as read-only properties, grouped into
 * file, edit and run-time commands, so that one shared instance can be reached by every view.
 */
namespace ObjectLibrary
{
    using Prism.Commands;
    /// <summary>
    /// Executing a CompositeCommand runs each registered child command, and it reports that it can
    /// execute only when all of its registered children can, so one menu entry can drive several
    /// views.
    /// </summary>
    public interface IApplicationCommands
    {
        // File commands
        CompositeCommand NewProject { get; }
        CompositeCommand SaveProject { get; }
        CompositeCommand OpenProject { get; }

        CompositeCommand CloseProject { get; }
        CompositeCommand CloseAllTab { get; }

        CompositeCommand NewScreen { get; }

        //Edit Commands
        CompositeCommand BringForward { get; }
        CompositeCommand BringToFront { get; }
        CompositeCommand SendBackward { get; }
        CompositeCommand SendToBack { get; }

        CompositeCommand Group { get; }
        CompositeCommand Ungroup { get; }

        CompositeCommand Cut { get; }
        CompositeCommand Copy { get; }
        CompositeCommand Paste { get; }
        CompositeCommand Delete { get; }

        CompositeCommand SelectAll { get; }

        CompositeCommand AlignTop { get; }
        CompositeCommand AlignDown { get; }
        CompositeCommand AlignLeft { get; }
        CompositeCommand AlignRight { get; }

        //Run time commands
        CompositeCommand Run { get; }
        CompositeCommand Stop { get; }
        CompositeCommand Default { get; }
    }
}
