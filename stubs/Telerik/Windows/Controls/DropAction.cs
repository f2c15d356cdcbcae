// Stand-in for Telerik.Windows.Controls.DropAction (Telerik's tree view): what a drop does.
namespace Telerik.Windows.Controls
{
    public enum DropAction
    {
        None,
        Move,
        Copy
    }
}
