// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectMerger
    {
        void Merge(object arg0, int nProjectHandle, Guid objectGuid);
    }
}
