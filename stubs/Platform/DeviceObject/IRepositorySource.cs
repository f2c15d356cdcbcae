// Stand-in for the platform's device repository: a folder the device descriptions are kept in.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IRepositorySource
    {
        string RepositoryName { get; set; }

        string LocationUrl { get; set; }

        bool Internal { get; }
    }
}
