/*
 * Ties a project node and project handle to an ISvnObjectId and display text; IsForSameLocation
 * compares against either another info or a bare object id.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [ReleasedInterface]
    public interface ISvnObjectInfo
    {
        IPSNode Node { get; }
        int ProjectHandle { get; }
        ISvnObjectId ObjectId { get; }
        string DisplayString { get; }

        bool IsForSameLocation( ISvnObjectInfo other );
        bool IsForSameLocation( ISvnObjectId other );
    }
}
