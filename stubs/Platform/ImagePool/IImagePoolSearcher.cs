// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolSearcher
    {
        IImagePoolObject SearchForImagePool(string fullPath);

        void Initialize(int projectHandle, Guid guidOwningObject, bool arg2);
    }
}
