// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView3 : PELTELOR.ElreVia.ToolBox.IToolBoxView2
    {
        void CollapseCategory(PELTELOR.ElreVia.ToolBox.IToolBoxCategory category);

        void ExpandCategory(PELTELOR.ElreVia.ToolBox.IToolBoxCategory category);
    }
}
