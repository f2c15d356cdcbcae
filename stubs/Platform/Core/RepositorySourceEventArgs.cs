// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositorySourceEventArgs : System.EventArgs
    {
        public RepositorySourceEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 arg0)
        {
        }
        public object RepositorySource { get; set; }
    }
}
