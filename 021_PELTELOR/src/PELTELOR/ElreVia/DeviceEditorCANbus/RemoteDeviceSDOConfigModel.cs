/*
 * Defines the column set of the SDO configuration table and keeps its rows as a flat list of
 * SDONode roots, one per ODObject. The constructor records each column's index in the public
 * COLUMN_ fields, which SDONode and MyLabelTreeTableViewRenderer read to decide what a cell shows,
 * whether it can be edited and how it is colored. Rows enter through AddSDONode or InsertSDONode.
 * RaiseChanged, RemoveNode and Invalidate turn node edits into model events so the view can
 * refresh.
 */
using System;
using System.Windows.Forms;


using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal class RemoteDeviceSDOConfigModel : AbstractTreeTableModel
	{
        public bool SimpleView
        {
            get
            {
                return _bSimpleView;
            }
        }

        /// <summary>
        /// Each column index stays -1 when its column is not added, so comparisons against a real
        /// column index never match it.
        /// </summary>
        public int COLUMN_LINE = -1;
        public int COLUMN_INDEX = -1;
        public int COLUMN_NAME = -1;
        public int COLUMN_VALUE = -1;
        public int COLUMN_LENGTH = -1;
        public int COLUMN_CHECKABORT = -1;
        public int COLUMN_CHECKJUMP = -1;
        public int COLUMN_JUMPLINE = -1;
        public int COLUMN_COMMENT = -1;

        public RemoteDeviceSDOConfigModel(TreeTableView view, bool bSimpleView, bool bShowJumpToLine,bool bShowAbortIfError)
        {
            _bSimpleView = bSimpleView;
            _view = view;
			
            // Only the value, abort, jump, next-line and comment columns are created with the last
            // argument true; SDONode.IsEditable still decides per row whether a cell may change.
            COLUMN_LINE = UnderlyingModel.AddColumn(Strings.TreetableColumnLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			COLUMN_INDEX = UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			COLUMN_NAME = UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			COLUMN_VALUE = UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			COLUMN_LENGTH = UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			
			// A simple view omits the abort and jump columns entirely; otherwise each appears only
			// when its flag is set, and the jump checkbox always comes together with its next-line
			// column.
			if (!bSimpleView)
			{
                if (bShowAbortIfError)
                {
                    COLUMN_CHECKABORT = UnderlyingModel.AddColumn(Strings.TreetableColumnAbort, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                }
                if (bShowJumpToLine)
                {
                    COLUMN_CHECKJUMP = UnderlyingModel.AddColumn(Strings.TreetableColumnJump, HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                    COLUMN_JUMPLINE = UnderlyingModel.AddColumn(Strings.TreetableColumnNextLine, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                }
			}
			// The comment column is added last, after any optional columns.
			COLUMN_COMMENT = UnderlyingModel.AddColumn(Strings.TreetableColumnComment, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			
		}

		public void RaiseChanged(SDONode node)
		{
			if (null == node)
			{
				throw new ArgumentNullException("node");
			}

			// A node's position comes from its parent, or from the sentinel that holds the root
			// rows when it has no parent.
			int iIndex = null != node.Parent ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node, iIndex, node));
		}

		public void RemoveNode(SDONode node)
		{
			if (null == node)
			{
				throw new ArgumentNullException("node");
			}

			// The index is taken before removal so the event can report where the node was.
			int iIndex = null != node.Parent ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			if (null != node.Parent)
			{
				SDONode parentNode = (SDONode)node.Parent;
				parentNode.RemoveChild(node);

				RaiseRemoved(new TreeTableModelEventArgs(parentNode, iIndex, node));
			}
			else
			{
				// Root rows are removed by position through the underlying model.
				UnderlyingModel.RemoveRootNode(iIndex);
			}

		}

		public void Invalidate()
		{
			// With no rows there is nothing to refresh, and GetChild(0) is never called.
			if (UnderlyingModel.Sentinel.ChildCount > 0)
			{
				ITreeTableNode rootChild = UnderlyingModel.Sentinel.GetChild(0);
				int iIndex = null != rootChild.Parent ? rootChild.Parent.GetIndex(rootChild) : UnderlyingModel.Sentinel.GetIndex(rootChild);
				// A structure change with a null parent, reported against the first row, signals a
				// change to the whole table rather than to one row.
				RaiseStructureChanged(new TreeTableModelEventArgs(null, iIndex, rootChild));
			}
		}

        public SDONode AddSDONode(ODObject item)
        {
            SDONode newNode = null;
            newNode = new SDONode(item, this);
            // Appends to the end without wrapping the change in BeginUpdate, unlike InsertSDONode.
            UnderlyingModel.AddRootNode(newNode);
			
            return newNode;
        }

        public void InsertSDONode(int iIndex, ODObject item)
        {
            try
            {
                // The finally block ends the update even when insertion throws, so the view is not
                // left suspended.
                _view.BeginUpdate();
				
                SDONode newNode = new SDONode(item, this);
                // An index at or past the row count appends; e.g. with 4 rows, index 4 or 9 both
                // add a fifth row at the end.
                if (iIndex >= UnderlyingModel.Sentinel.ChildCount)
                {
                    UnderlyingModel.AddRootNode(newNode);
                }
                else
                {
                    UnderlyingModel.InsertRootNode(iIndex, newNode);
                }
            }
            finally
            {
                _view.EndUpdate();
            }
        }

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// Held for InsertSDONode's update batching and exposed through View.
        /// </summary>
        private TreeTableView _view;
        private bool _bSimpleView = false;
    }
}
