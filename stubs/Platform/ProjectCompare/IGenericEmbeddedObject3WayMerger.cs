// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IGenericEmbeddedObject3WayMerger
    {
        object Merge(object flags, IObject destinationObject, IObject baseObject, IObject incomingObject, IObject olderObject);

        object Merge(object flags, IObject destinationObject, IObject baseObject, IObject incomingObject);

        object GetSupportedMergeFlags(Type[] embeddedObjectTypes);

        bool AcceptsObjectType(Type[] embeddedObjectTypes);
    }
}
