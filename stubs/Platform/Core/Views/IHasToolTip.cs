// Stand-in for the platform's frame: an item that shows a tool tip.
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IHasToolTip
    {
        string ToolTipText { get; }
    }
}
