/*
 * Three-state change marker: no change, an addition or a removal.
 */
namespace ObjectLibrary
{
    public enum Action
    {
        None,
        Add,
        Remove,
    }
}
