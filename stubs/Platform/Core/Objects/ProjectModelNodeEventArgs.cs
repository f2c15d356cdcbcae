// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ProjectModelNodeEventArgs : System.EventArgs
    {
        public ProjectModelNodeEventArgs(PELTELOR.ElreVia.Core.Objects.IProjectModelNode arg0)
        {
        }
        public PELTELOR.ElreVia.Core.Objects.IProjectModelNode Node { get; set; }
    }
}
