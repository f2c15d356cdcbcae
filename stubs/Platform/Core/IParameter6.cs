// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IParameter6 : PELTELOR.ElreVia.DeviceObject.IParameter5
    {
        int IndexInDevDesc { get; }
    }
}
