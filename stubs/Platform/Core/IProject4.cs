// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProject4 : PELTELOR.ElreVia.Core.Objects.IProject3
    {
        bool Save(PELTELOR.ElreVia.Core.Components.Profile profile, string stProfileName);
    }
}
