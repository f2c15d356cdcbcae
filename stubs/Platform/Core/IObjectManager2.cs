// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager2 : PELTELOR.ElreVia.Core.Objects.IObjectManager
    {
        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int nHandle, System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int nHandle, System.Guid parentObjectGuid);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject gvlObjectM, bool commit, PELTELOR.ElreVia.Core.Objects.IEditor editor);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify(int projectHandle, System.Guid objectGuid);

        bool IsObjectToModify(PELTELOR.ElreVia.Core.Objects.IMetaObject mo);

        void RemoveObjectWithoutParentCheck(int nProj, System.Guid gDevice);
    }
}
