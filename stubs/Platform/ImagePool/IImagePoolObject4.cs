// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject4 : PELTELOR.ElreVia.ImagePool.IImagePoolObject3
    {
        PELTELOR.ElreVia.Core.IImageInfo GetImageInfoFromID(string imageID);
    }
}
