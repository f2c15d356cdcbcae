// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface IObjectMgrUtilities
    {
        List<IMetaObjectStub> GetAllMetaObjectStubs(int handle, Type objectType, Guid oid);
    }
}
