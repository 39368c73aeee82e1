/*
 * Kinds of tab: none, a screen, or a design tab.
 */
namespace ObjectLibrary
{
    public enum TabTyp
    {
        None,
        Screen,
        Design

    }
}
