// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IProfileExtensionService2 : PELTELOR.ElreVia.Utilities.IProfileExtensionService
    {
        PELTELOR.ElreVia.Utilities.IMissingTypeInformation GetMissingTypeInformation(System.Collections.Generic.IEnumerable<System.Guid> unserializableTypes);
    }
}
