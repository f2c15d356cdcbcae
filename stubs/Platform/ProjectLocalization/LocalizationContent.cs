// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    [Flags]
    public enum LocalizationContent
    {
        Comments = 1,
        AllComments = 2,
        StringLiterals = 4,
        StringConstants = 8,
        AllIdentifiers = 16,
        UI = 32
    }
}
