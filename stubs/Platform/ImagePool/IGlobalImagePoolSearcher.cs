// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IGlobalImagePoolSearcher
    {
        IMetaObjectStub SearchForImagePool(string stFileName, out bool bExists, out string stId);

        void Initialize(int iProjectHandle, Guid guidOwningObject, bool arg2);
    }
}
