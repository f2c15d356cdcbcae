// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension2 : INavigatorControlExtension
    {
        NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control);
    }
}
