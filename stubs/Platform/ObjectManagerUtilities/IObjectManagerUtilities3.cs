// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities3 : IObjectManagerUtilities2
    {
        List<IMetaObjectStub> GetAllMetaObjectStubs(object handle, Type arg1);

        bool HasParent(IMetaObjectStub metaObjectStub, IMetaObjectStub applicationMetaObjectStub);

        List<IObject> GetAllObjects(object projectHandle, Type arg1, Guid objectGuid);

        int GetChildObjectCount(object arg0, Type arg1);

        string GetFullApplicationName(IMetaObjectStub appStub);

        bool HaveSameParent(IMetaObject metaObject, object metaObject1, Type arg2);

        List<IObject> GetAllObjects(object projectHandle, Type arg1);

        IMetaObject FindObject(int nProjectHandle, Type arg1, string trendRecordingName);
    }
}
