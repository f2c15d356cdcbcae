// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public class ViewEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.ToolBox.IToolBoxView View { get; set; }
    }
}
