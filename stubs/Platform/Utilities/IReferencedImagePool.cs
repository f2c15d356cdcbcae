// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IReferencedImagePool
    {
        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IImagePoolItemDescription> ImagePoolItems { get; }

        PELTELOR.ElreVia.ImagePool.IImagePoolObject ImagePool { get; }
    }
}
