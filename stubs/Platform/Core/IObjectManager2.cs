// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IObjectManager2 : IObjectManager
    {

        void SetObject(IMetaObject gvlObjectM, bool commit, IEditor editor);

        void RemoveObjectWithoutParentCheck(int nProj, Guid gDevice);
    }
}
