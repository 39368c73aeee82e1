/*
 * Settable selection flag for items the editor can select.
 */
namespace ObjectLibrary
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}
