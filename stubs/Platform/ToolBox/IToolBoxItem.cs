// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxItem
    {
        IToolBoxCategory Category { get; }

        string Name { get; }

        System.Drawing.Icon SmallIcon { get; }
    }
}
