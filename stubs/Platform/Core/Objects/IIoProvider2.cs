// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IIoProvider2 : PELTELOR.ElreVia.DeviceObject.IIoProvider
    {
        PELTELOR.ElreVia.DeviceObject.IDriverInfo DriverInfo { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IIoProvider2> Children { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetMetaObject();
    }
}
