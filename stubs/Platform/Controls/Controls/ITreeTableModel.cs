// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The model a TreeTableView shows: an invisible sentinel whose children are the root nodes,
    /// the columns, and the events that tell the view what changed.
    /// </summary>
    public interface ITreeTableModel
    {
        ITreeTableNode Sentinel { get; }

        int ColumnCount { get; }

        string GetColumnName(int nColumnIndex);

        HorizontalAlignment GetColumnAlignment(int nColumnIndex);

        ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex);

        ITreeTableViewEditor GetColumnEditor(int nColumnIndex);

        bool IsColumnEditable(int nColumnIndex);

        void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer);

        event TreeTableModelEventHandler Changed;

        event TreeTableModelEventHandler Inserted;

        event TreeTableModelEventHandler Removed;

        event TreeTableModelEventHandler StructureChanged;

        event EventHandler ColumnsChanged;

        void RaiseChanged(TreeTableModelEventArgs e);

        void RaiseInserted(TreeTableModelEventArgs e);

        void RaiseRemoved(TreeTableModelEventArgs e);

        void RaiseStructureChanged(TreeTableModelEventArgs e);

        void RaiseColumnsChanged();
    }
}
