// Stand-in for the platform (declared from what its callers use): what a script's project compare
// leaves out or takes in.
using System;

namespace PELTELOR.ElreVia.Core
{
    [Flags]
    public enum ComparisonFlags
    {
        None = 0,
        IgnoreWhitespace = 0x1,
        IgnoreComments = 0x2,
        IgnoreProperties = 0x4,
        DoNotIgnoreRenames = 0x8,
        ObjectTypesHiddenInStandardMode = 0x10,
        ObjectTypesFromNonPersistentLibraries = 0x20
    }
}
