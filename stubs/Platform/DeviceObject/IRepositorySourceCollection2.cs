// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySourceCollection2 : PELTELOR.ElreVia.Core.IRepositorySourceCollection
    {
        void SaveOptions();
    }
}
