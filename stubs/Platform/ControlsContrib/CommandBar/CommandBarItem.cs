// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ControlsContrib.CommandBar
{
    public class CommandBarItem
    {
    }
}
