// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ToolBox
{
    public interface IHasToolBoxItems
    {
        IToolBoxItem[] ToolBoxItems { get; }
    }
}
