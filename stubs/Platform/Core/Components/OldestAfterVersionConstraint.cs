// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class OldestAfterVersionConstraint : PELTELOR.ElreVia.Core.Components.VersionConstraint
    {
        public OldestAfterVersionConstraint(System.Version minimumVersion)
        {
        }
    }
}
