// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ControlsContrib.Menus
{
    public interface IMenuCommands
    {
        int Count { get; }

        void Add(MenuCommand mcOrigin);
    }
}
