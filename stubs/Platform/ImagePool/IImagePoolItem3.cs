// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolItem3 : IImagePoolItem2
    {
        IImageInfo ImageInfo { get; }
    }
}
