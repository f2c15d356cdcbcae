// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectTakeOverRequiredEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.IProjectSourceNode Node { get; set; }
    }
}
