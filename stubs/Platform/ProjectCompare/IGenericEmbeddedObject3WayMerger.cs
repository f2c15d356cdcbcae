// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectCompare
{
    public interface IGenericEmbeddedObject3WayMerger
    {
        object Merge(object flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject, PELTELOR.ElreVia.Core.Objects.IObject olderObject);

        object Merge(object flags, PELTELOR.ElreVia.Core.Objects.IObject destinationObject, PELTELOR.ElreVia.Core.Objects.IObject baseObject, PELTELOR.ElreVia.Core.Objects.IObject incomingObject);

        object GetSupportedMergeFlags(System.Type[] embeddedObjectTypes);

        bool AcceptsObjectType(System.Type[] embeddedObjectTypes);
    }
}
