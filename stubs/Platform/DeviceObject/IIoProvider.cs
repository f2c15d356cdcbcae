// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoProvider
    {
        PELTELOR.ElreVia.DeviceObject.IIoProvider Parent { get; }

        PELTELOR.ElreVia.DeviceObject.IParameterSet ParameterSet { get; }

        int TypeId { get; }

        PELTELOR.ElreVia.DeviceObject.IIoProvider[] Children { get; }

        bool Disabled { get; }

        bool Excluded { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject GetMetaObject();

        void GetModuleAddress(out uint devAddr, out uint bitNr);
    }
}
