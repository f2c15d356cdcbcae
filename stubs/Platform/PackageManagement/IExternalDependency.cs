// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PackageManagement
{
    public interface IExternalDependency : IDependency
    {
        IExternalCode ExternalCode { get; set; }
    }
}
