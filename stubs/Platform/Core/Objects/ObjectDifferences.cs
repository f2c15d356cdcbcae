// Stand-in for the platform (declared from what its callers use): the differences of a compared
// object as scripts see them. A script's compare result casts ProjectCompare.DiffState to it, so
// the differences of an object have DiffState's values; Zero is no difference, Changed any of
// them, All selects every difference.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Flags]
    public enum ObjectDifferences
    {
        Zero = 0,
        Added = 0x40,
        Deleted = 0x80,
        Replaced = 0x100,
        DifferentContent = 0x200,
        DifferentName = 0x400,
        DifferentAccessRights = 0x800,
        DifferentProperties = 0x1000,
        ChangedDependencies = 0x10000,
        UnchangedDependencies = 0x800000,
        Unchanged = UnchangedDependencies,
        Changed = Added | Deleted | Replaced | DifferentContent | DifferentName | DifferentAccessRights | DifferentProperties | ChangedDependencies,
        All = 0x7FFFFFFF
    }
}
