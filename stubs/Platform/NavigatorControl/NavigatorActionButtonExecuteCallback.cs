// Stand-in for the platform (declared from what its callers use).
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public delegate void NavigatorActionButtonExecuteCallback(INavigatorControl control, IMetaObjectStub mos);
}
