// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public delegate bool NavigatorControlAddObjectFilterCallback(INavigatorControl control, IObjectFactory objectFactory, object data);
}
