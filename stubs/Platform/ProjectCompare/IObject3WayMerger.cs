// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IObject3WayMerger
    {
        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);

        MergeFlags GetSupportedMergeFlags(Type objectType, Type[] embeddedObjectTypes);

        MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject);

        MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject);
    }
}
