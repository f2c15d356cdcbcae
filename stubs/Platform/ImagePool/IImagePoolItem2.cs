// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolItem2 : IImagePoolItem
    {
        int ItemId { get; }
    }
}
