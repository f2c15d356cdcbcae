// Stand-in for Telerik's RadTreeView, RadTreeViewItem, RadListBox and RadPanelBar (Telerik's
// controls): WPF's own tree view, list box and items control under Telerik's names.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : System.Windows.Controls.TreeView
    {
    }

    public class RadTreeViewItem : System.Windows.Controls.TreeViewItem
    {
    }

    public class RadListBox : ListBox
    {
    }

    public class RadPanelBar : ItemsControl
    {
    }
}
