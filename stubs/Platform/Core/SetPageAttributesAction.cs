// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SetPageAttributesAction
    {
        public SetPageAttributesAction(object host, object id, System.Drawing.Size newSize, int newRightIndent)
        {
        }
    }
}
