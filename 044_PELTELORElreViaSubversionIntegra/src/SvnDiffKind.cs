/*
 * Diff result kinds fixed to explicit values 0 through 3, with Normal as the zero default.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    public enum SvnDiffKind
    {
        [ReleasedEnumMember]
        Normal = 0,
        [ReleasedEnumMember]
        Added = 1,
        [ReleasedEnumMember]
        Modified = 2,
        [ReleasedEnumMember]
        Deleted = 3
    }
}
