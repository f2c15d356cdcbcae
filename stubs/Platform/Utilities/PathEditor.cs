// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class PathEditor : System.Drawing.Design.UITypeEditor
    {
        public PathEditor(string arg0)
        {
        }
    }
}
