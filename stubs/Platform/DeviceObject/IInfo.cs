// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInfo
    {
        ITypeInfo TypeInfo { get; }

        object[] ItemsElementName { get; }

        object[] Items { get; }
    }
}
