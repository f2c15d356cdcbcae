// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IGenericEmbeddedObject3WayMerger
    {
        MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject);

        MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject);

        MergeFlags GetSupportedMergeFlags(Type[] embeddedObjectTypes);

        bool AcceptsObjectType(Type[] embeddedObjectTypes);
    }
}
