// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities3 : PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities2
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IMetaObjectStub> GetAllMetaObjectStubs(object handle, System.Type arg1);

        bool HasParent(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub, PELTELOR.ElreVia.Core.Objects.IMetaObjectStub applicationMetaObjectStub);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub FindOwningObject(int m_nProj, System.Guid m_gdObj, System.Type arg2);

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IObject> GetAllObjects(object projectHandle, System.Type arg1, System.Guid objectGuid);

        int GetChildObjectCount(object arg0, System.Type arg1);

        string GetFullApplicationName(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub appStub);

        bool HaveSameParent(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, object metaObject1, System.Type arg2);

        System.Collections.Generic.List<PELTELOR.ElreVia.Core.Objects.IObject> GetAllObjects(object projectHandle, System.Type arg1);

        PELTELOR.ElreVia.Core.Objects.IMetaObject FindObject(int nProjectHandle, System.Type arg1, string trendRecordingName);
    }
}
