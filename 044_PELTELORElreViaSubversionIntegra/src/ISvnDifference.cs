/*
 * One entry of the list that GetDiffSummary returns: the object, its kind of change, and whether
 * its properties changed.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnDifference
    {
        ISvnObjectInfo ObjectInfo { get; }
        SvnDiffKind DiffKind { get; }
        bool PropertiesChanged { get; }
    }
}
