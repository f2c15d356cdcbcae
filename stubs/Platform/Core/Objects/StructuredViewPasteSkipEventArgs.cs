// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class StructuredViewPasteSkipEventArgs : System.EventArgs
    {
        public string[] ObjectNames { get; set; }

        public StructuredViewPasteSkipEventArgs(object objectNames)
        {
        }
    }
}
