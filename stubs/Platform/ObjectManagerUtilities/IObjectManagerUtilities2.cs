// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities2 : IObjectManagerUtilities
    {
        IMetaObjectStub FindOwningObject(object projectHandle, object objectGuid, Type arg2);

        List<IMetaObjectStub> FindOwningObjects(int iHProject, object objectGuid, Type arg2);

        IEnumerable<IMetaObjectStub> GetAllMetaObjectStubs(int iHProject, Type typeToDisplay);
    }
}
