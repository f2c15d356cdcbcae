// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// The state of a compared item: the row states of a list diff (Equal, LeftOnly, RightOnly,
    /// Different, Skipped) and the flags of a compared project object (added, deleted, replaced,
    /// differing in content, name, access rights or properties; the masks combine them).
    /// </summary>
    [Flags]
    public enum DiffState
    {
        Equal = 0,
        LeftOnly = 0x1,
        RightOnly = 0x2,
        Different = 0x4,
        Skipped = 0x8,
        Insertion = 0x10,
        Deletion = 0x20,
        Added = 0x40,
        Deleted = 0x80,
        Replaced = 0x100,
        DifferentContent = 0x200,
        DifferentName = 0x400,
        DifferentAccessRights = 0x800,
        DifferentProperties = 0x1000,
        DifferentOnlyInProperties = DifferentName | DifferentAccessRights | DifferentProperties,
        DifferentInSomeProperties = DifferentContent | DifferentOnlyInProperties,
        DifferentOrReplaced = DifferentInSomeProperties | Replaced,
        Changed = 0x10000,
        Addition = 0x20000,
        Change = 0x40000,
        NoDiff = 0x80000,
        Location = 0x100000,
        Identical = 0x200000,
        Right = 0x400000,
        UnchangedDependencies = 0x800000,
        Data = 0x1000000,
        OnlyRight = 0x2000000,
        OnlyLeft = 0x4000000
    }
}
