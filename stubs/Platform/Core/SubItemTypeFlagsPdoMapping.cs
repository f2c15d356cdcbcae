// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SubItemTypeFlagsPdoMapping : PELTELOR.ElreVia.Core.Objects.ObjectTypeFlagsPdoMapping
    {
    }
}
