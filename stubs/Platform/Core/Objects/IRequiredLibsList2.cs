// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRequiredLibsList2 : IRequiredLibsList
    {
        void RemoveRequiredLib(object reqlib);

        void AddRequiredLib(object libName, object vendor, object version, object identifier, object placeHolderLib);
    }
}
