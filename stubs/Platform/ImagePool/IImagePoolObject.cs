// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject
    {
        int Count { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        PELTELOR.ElreVia.ImagePool.IImagePoolItem this[int i] { get; }

        System.Drawing.Image GetImageFromID(string stId);

        PELTELOR.ElreVia.ImagePool.IImagePoolItem GetImagePoolItem(int i);

        bool ContainsID(string stId, out int i);
    }
}
