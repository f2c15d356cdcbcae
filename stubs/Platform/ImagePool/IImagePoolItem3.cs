// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolItem3 : PELTELOR.ElreVia.ImagePool.IImagePoolItem2
    {
        PELTELOR.ElreVia.Core.IImageInfo ImageInfo { get; }

        string ID { get; }
    }
}
