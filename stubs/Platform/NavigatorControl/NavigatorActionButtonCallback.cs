// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public delegate void NavigatorActionButtonCallback(INavigatorControl control, IMetaObjectStub mos, object data, ref Icon[] actionButtonIcons, ref NavigatorActionButtonExecuteCallback[] actionButtonExecuteCallbacks);
}
