// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectMerger
    {
        /// <summary>Merges the source object into the object with that guid.</summary>
        void Merge(IObject sourceObject, int nProjectHandle, Guid objectGuid);
    }
}
