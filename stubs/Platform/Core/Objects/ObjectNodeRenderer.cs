// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectNodeRenderer
    {
        public ObjectNodeRenderer(PELTELOR.ElreVia.NavigatorControl.INavigatorControlObjectNodeRenderer iNavigatorControlObjectNodeRenderer, object renderingCallbackData, PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel arg2)
        {
        }
    }
}
