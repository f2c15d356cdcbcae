// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class ExactVersionConstraint
    {
        public ExactVersionConstraint(System.Version version)
        {
        }
        public System.Version Version { get; set; }
    }
}
