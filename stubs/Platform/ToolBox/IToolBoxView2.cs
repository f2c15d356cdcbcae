// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView2 : PELTELOR.ElreVia.ToolBox.IToolBoxView
    {
        event System.EventHandler SelectedTabChanged;
    }
}
