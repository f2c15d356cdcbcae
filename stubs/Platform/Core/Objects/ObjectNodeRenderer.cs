// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNodeRenderer
    {
        public ObjectNodeRenderer(INavigatorControlObjectNodeRenderer iNavigatorControlObjectNodeRenderer, object renderingCallbackData, AbstractTreeTableModel arg2)
        {
        }
    }
}
