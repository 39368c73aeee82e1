/*
 * Gives an item a Guid identity, a settable parent group Guid, and a group flag.
 */
namespace ObjectLibrary
{
    using System;
    public interface IGroupable
    {
        Guid ID { get; }
        Guid ParentID { get; set; }
        bool IsGroup { get; set; }
    }
}
