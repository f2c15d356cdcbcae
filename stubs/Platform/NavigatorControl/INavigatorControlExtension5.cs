// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension5 : INavigatorControlExtension4
    {
        INavigatorControlObjectNodeRenderer GetObjectNodeRenderer(INavigatorControl control);
    }
}
