// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject3 : PELTELOR.ElreVia.ImagePool.IImagePoolObject2, PELTELOR.ElreVia.Core.Objects.IObject
    {
        void AddNewItem(object first, string stFile, bool arg2, bool arg3, object aUTO_UPDATE_MODE_SOURCE);
    }
}
