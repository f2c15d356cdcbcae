// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IExternalDependency
    {
        PELTELOR.ElreVia.Utilities.IExternalCode ExternalCode { get; set; }
    }
}
