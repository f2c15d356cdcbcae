// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ToolBox
{
    public interface IToolBoxView
    {
        PELTELOR.ElreVia.ToolBox.IToolBoxItem SelectedItem { get; set; }

        void InvalidateItems(object arg0);
        event System.EventHandler SelectedItemChanged;
    }
}
