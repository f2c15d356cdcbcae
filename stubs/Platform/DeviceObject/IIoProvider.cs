// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IIoProvider
    {
        IIoProvider Parent { get; }

        IParameterSet ParameterSet { get; }

        int TypeId { get; }

        IIoProvider[] Children { get; }

        bool Disabled { get; }

        bool Excluded { get; }

        IMetaObject GetMetaObject();

        void GetModuleAddress(out uint devAddr, out uint bitNr);
    }
}
