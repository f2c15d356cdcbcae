// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IRequiredLibsList2 : PELTELOR.ElreVia.DeviceObject.IRequiredLibsList
    {
        void RemoveRequiredLib(object reqlib);

        void AddRequiredLib(object libName, object vendor, object version, object identifier, object placeHolderLib);
    }
}
