// Stand-in for the platform: the tree-table control family (written from what its callers use).
using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>
    /// The base of most tree-table models: a subclass fills the columns and root nodes of its
    /// UnderlyingModel; the events of that model are raised again as this model's events.
    /// </summary>
    public abstract class AbstractTreeTableModel : ITreeTableModel
    {
        private readonly DefaultTreeTableModel _underlyingModel = new DefaultTreeTableModel();

        protected AbstractTreeTableModel()
        {
            _underlyingModel.Changed += (sender, e) => RaiseChanged(e);
            _underlyingModel.Inserted += (sender, e) => RaiseInserted(e);
            _underlyingModel.Removed += (sender, e) => RaiseRemoved(e);
            _underlyingModel.StructureChanged += (sender, e) => RaiseStructureChanged(e);
            _underlyingModel.ColumnsChanged += (sender, e) => RaiseColumnsChanged();
        }

        protected DefaultTreeTableModel UnderlyingModel
        {
            get { return _underlyingModel; }
        }

        public ITreeTableNode Sentinel
        {
            get { return _underlyingModel.Sentinel; }
        }

        public int ColumnCount
        {
            get { return _underlyingModel.ColumnCount; }
        }

        public TreeTableViewColumn GetColumn(int nColumnIndex)
        {
            return _underlyingModel.GetColumn(nColumnIndex);
        }

        public virtual string GetColumnName(int nColumnIndex)
        {
            return _underlyingModel.GetColumnName(nColumnIndex);
        }

        public virtual HorizontalAlignment GetColumnAlignment(int nColumnIndex)
        {
            return _underlyingModel.GetColumnAlignment(nColumnIndex);
        }

        public virtual ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
        {
            return _underlyingModel.GetColumnRenderer(nColumnIndex);
        }

        public virtual ITreeTableViewEditor GetColumnEditor(int nColumnIndex)
        {
            return _underlyingModel.GetColumnEditor(nColumnIndex);
        }

        public virtual bool IsColumnEditable(int nColumnIndex)
        {
            return _underlyingModel.IsColumnEditable(nColumnIndex);
        }

        public virtual void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer)
        {
            _underlyingModel.Sort(rootNode, bRecursive, comparer);
        }

        public event TreeTableModelEventHandler Changed;

        public event TreeTableModelEventHandler Inserted;

        public event TreeTableModelEventHandler Removed;

        public event TreeTableModelEventHandler StructureChanged;

        public event EventHandler ColumnsChanged;

        public virtual void RaiseChanged(TreeTableModelEventArgs e)
        {
            if (Changed != null)
                Changed(this, e);
        }

        public virtual void RaiseInserted(TreeTableModelEventArgs e)
        {
            if (Inserted != null)
                Inserted(this, e);
        }

        public virtual void RaiseRemoved(TreeTableModelEventArgs e)
        {
            if (Removed != null)
                Removed(this, e);
        }

        public virtual void RaiseStructureChanged(TreeTableModelEventArgs e)
        {
            if (StructureChanged != null)
                StructureChanged(this, e);
        }

        public virtual void RaiseColumnsChanged()
        {
            if (ColumnsChanged != null)
                ColumnsChanged(this, EventArgs.Empty);
        }
    }
}
