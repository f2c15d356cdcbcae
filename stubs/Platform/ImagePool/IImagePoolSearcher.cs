// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolSearcher
    {
        PELTELOR.ElreVia.ImagePool.IImagePoolObject SearchForImagePool(string fullPath);

        void Initialize(int projectHandle, System.Guid guidOwningObject, bool arg2);
    }
}
