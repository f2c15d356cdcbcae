// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IInfo
    {
        PELTELOR.ElreVia.Core.ITypeInfo TypeInfo { get; }

        object[] ItemsElementName { get; }

        object[] Items { get; }
    }
}
