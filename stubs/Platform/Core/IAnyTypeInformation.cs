// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAnyTypeInformation
    {
        PELTELOR.ElreVia.Core.Components.TypeInformation GetTypeInformation(System.Guid typeGuid);
    }
}
