// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    public interface IImagePoolObject3 : IImagePoolObject2, IObject
    {
        void AddNewItem(object first, string stFile, bool arg2, bool arg3, object autoUpdateMode);
    }
}
