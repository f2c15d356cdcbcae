// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject6 : PELTELOR.ElreVia.LibManObject.ILibManObject5
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.ILibManNode> GetLibraryHierarchy();

        PELTELOR.ElreVia.LibManObject.ILibManItem Find(long lSafetyNodeID);
    }
}
