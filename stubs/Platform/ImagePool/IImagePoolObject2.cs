// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject2 : IImagePoolObject
    {
        void Add(IImagePoolItem ipi);

        IImagePoolItem CreateItem();
    }
}
