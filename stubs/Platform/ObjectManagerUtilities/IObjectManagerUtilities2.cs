// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities2 : PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub FindOwningObject(object projectHandle, object objectGuid, System.Type arg2);

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> FindOwningObjects(int iHProject, object objectGuid, System.Type arg2);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> GetAllMetaObjectStubs(int iHProject, System.Type typeToDisplay);
    }
}
