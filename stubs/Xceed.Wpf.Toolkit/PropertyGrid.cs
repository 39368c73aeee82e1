// Stand-in for the Xceed WPF Toolkit PropertyGrid: the editor type named in [Editor] attributes and
// the Attributes namespace that the controls import.
namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    /// <summary>Named by [Editor] on list properties; the stand-in grid edits them as a plain list.</summary>
    public class CollectionEditor
    {
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    internal class Marker
    {
    }
}
