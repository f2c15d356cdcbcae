// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public class AfterEditCancelEventArgs : System.EventArgs
    {
        public bool Cancel { get; set; }
    }
}
