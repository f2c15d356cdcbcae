// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView3 : IToolBoxView2
    {
        void CollapseCategory(IToolBoxCategory category);

        void ExpandCategory(IToolBoxCategory category);
    }
}
