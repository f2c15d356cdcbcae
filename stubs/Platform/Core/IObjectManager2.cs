// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager2 : IObjectManager
    {
        IMetaObject GetObjectToRead(int nHandle, Guid parentObjectGuid);

        IMetaObjectStub GetMetaObjectStub(int nHandle, Guid parentObjectGuid);

        void SetObject(IMetaObject gvlObjectM, bool commit, IEditor editor);

        IMetaObject GetObjectToModify(int projectHandle, Guid objectGuid);

        bool IsObjectToModify(IMetaObject mo);

        void RemoveObjectWithoutParentCheck(int nProj, Guid gDevice);
    }
}
