// Stand-in for the platform (declared from what its callers use): the differences of a compared
// object as scripts see them, the names and values of ProjectCompare.DiffState (a script's result
// casts one to the other).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Flags]
    public enum ObjectDifferences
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
        UnchangedDependencies = 0,
        Data = 0x1000000,
        OnlyRight = 0x2000000,
        OnlyLeft = 0x4000000,
        Zero = 0,
        Unchanged = UnchangedDependencies,
        ChangedDependencies = Changed,
        All = 0x7FFFFFFF
    }
}
