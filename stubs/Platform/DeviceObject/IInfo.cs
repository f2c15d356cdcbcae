// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInfo
    {
        ITypeInfo TypeInfo { get; }

        object[] ItemsElementName { get; }

        object[] Items { get; }
        string IdentificationAdo { get; }

        bool IdentificationReg134 { get; }

        bool IdentificationReg134Specified { get; }

        System.Collections.IEnumerable Port { get; }
    }
}
