// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IObjectMgr
    {
        IUndoManager GetUndoManager(int m_nProj);
        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub GetMetaObjectStub(int projHandle, System.Guid parentObjectGuid);

        void SetObject(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject, bool bCommit, object editor);

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead(int handle, System.Guid gdOwningObject);

        bool ExistsObject(int nProjectHandle, System.Guid gdApp);
    }
}
