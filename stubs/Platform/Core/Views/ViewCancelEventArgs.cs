// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewCancelEventArgs : System.EventArgs
    {
        public ViewCancelEventArgs(object editorView)
        {
        }
        public bool Cancel { get; set; }

        public PELTELOR.ElreVia.Core.Views.IDiffView3 View { get; set; }
    }
}
