// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PSPasteSkipEventArgs : System.EventArgs
    {
        public object[] ObjectNames { get; set; }
    }
}
