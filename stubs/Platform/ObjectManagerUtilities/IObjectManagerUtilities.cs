// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    public interface IObjectManagerUtilities
    {
        IMetaObjectStub FindOwningObject(int nProjectHandle, Guid gdObjectAppChild, Type arg2);

        object GetAllObjects(int iProjectHandle, Type arg1, Guid gdApplication);
    }
}
