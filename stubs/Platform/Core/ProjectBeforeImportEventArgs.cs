// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectBeforeImportEventArgs : System.EventArgs
    {
        public ProjectBeforeImportEventArgs(PELTELOR.ElreVia.Core.IProjectConverter converter, int nProjectHandle)
        {
        }
    }
}
