/*
 * Bundles a start revision and an end revision into one range value.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnRevisionRange
    {
        ISvnRevision StartRevision { get; }
        ISvnRevision EndRevision { get; }
    }
}
