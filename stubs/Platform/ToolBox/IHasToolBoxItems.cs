// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ToolBox
{
    public interface IHasToolBoxItems
    {
        PELTELOR.ElreVia.ToolBox.IToolBoxItem[] ToolBoxItems { get; }
    }
}
