// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IDataElement6 : PELTELOR.ElreVia.DeviceObject.IDataElement5
    {
        string Value { get; }

        PELTELOR.ElreVia.DeviceObject.AccessRight GetAccessRight(bool arg0);
    }
}
