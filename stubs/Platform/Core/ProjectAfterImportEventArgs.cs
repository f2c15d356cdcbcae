// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class ProjectAfterImportEventArgs : System.EventArgs
    {
        public ProjectAfterImportEventArgs(PELTELOR.ElreVia.Core.IProjectConverter converter, int nProjectHandle, System.Exception exProblem)
        {
        }
    }
}
