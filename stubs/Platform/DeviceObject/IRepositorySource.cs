// Stand-in for the platform's device repository source (a named folder of device descriptions,
// given by its location url).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySource
    {
        string RepositoryName { get; set; }

        string LocationUrl { get; set; }

        bool Internal { get; }
    }
}
