// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxItem
    {
        PELTELOR.ElreVia.ToolBox.IToolBoxCategory Category { get; }

        string Name { get; }

        object SmallIcon { get; }
    }
}
