// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject2 : PELTELOR.ElreVia.ImagePool.IImagePoolObject
    {
        void Add(PELTELOR.ElreVia.ImagePool.IImagePoolItem ipi);

        PELTELOR.ElreVia.ImagePool.IImagePoolItem CreateItem();
    }
}
