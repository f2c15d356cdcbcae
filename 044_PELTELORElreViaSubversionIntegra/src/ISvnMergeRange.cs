/*
 * A start and end revision pair plus an inheritable flag, as reported through
 * ISvnNotify.MergeRange.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnMergeRange
    {
        long Start { get; }
        long End { get; }
        bool Inheritable { get; }
    }
}
