// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core
{
    public class SetPageAttributesAction
    {
        public SetPageAttributesAction(object host, object id, Size newSize, int newRightIndent)
        {
        }
    }
}
