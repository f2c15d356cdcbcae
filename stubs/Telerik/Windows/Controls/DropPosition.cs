// Stand-in for Telerik.Windows.Controls.DropPosition (Telerik's tree view): where a dragged item goes.
namespace Telerik.Windows.Controls
{
    public enum DropPosition
    {
        Before,
        Inside,
        After
    }
}
