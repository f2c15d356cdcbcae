// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension
    {
        NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);

        NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
    }
}
