// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject4 : IImagePoolObject3
    {
        IImageInfo GetImageInfoFromID(string imageID);
    }
}
