// Stand-in for the platform's device repository source (a place device descriptions come from).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySource
    {
    }
}
