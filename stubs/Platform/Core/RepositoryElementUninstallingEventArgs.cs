// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class RepositoryElementUninstallingEventArgs : System.EventArgs
    {
        public RepositoryElementUninstallingEventArgs(PELTELOR.ElreVia.Core.Objects.GenericObject2 src, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification identification)
        {
        }
        public System.Exception CancelException { get; set; }
    }
}
