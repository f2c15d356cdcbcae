// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class NewestVersionConstraint
    {
        public NewestVersionConstraint()
        {
        }
        public System.Version FindVersionFast(System.Collections.Generic.IEnumerable<System.Version> versions)
        {
            throw new System.NotImplementedException();
        }
    }
}
