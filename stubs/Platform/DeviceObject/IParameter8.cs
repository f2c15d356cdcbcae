// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter8 : PELTELOR.ElreVia.DeviceObject.IParameter7
    {
        string Value { get; }

        bool HasSubElements { get; }

        void SetAccessRight(bool arg0, PELTELOR.ElreVia.DeviceObject.AccessRight right);
    }
}
