// Stand-in for Telerik's RadTreeView, RadTreeViewItem, RadListBox and RadPanelBar (Telerik's
// controls): WPF's own tree view and list box under Telerik's names; the panel bar is a tree view,
// as Telerik's is.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadTreeView : System.Windows.Controls.TreeView
    {
    }

    public class RadTreeViewItem : System.Windows.Controls.TreeViewItem
    {
        /// <summary>The data item this tree view item shows.</summary>
        public object Item
        {
            get { return DataContext; }
        }
    }

    public class RadListBox : ListBox
    {
    }

    public class RadPanelBar : RadTreeView
    {
    }
}
