/*
 * Tree-table model for choosing J1939 parameter groups. The constructor adds four read-only
 * columns, and AddPGNode adds one root node per group. Each group node builds one child per signal
 * when it is created, so signals added to the group later don't appear. The column constants index
 * both the columns and GetValue of both node types, and SortByColumn reorders the root nodes with
 * a comparer that reads the groups behind them. Neither node type takes edits: IsEditable is
 * always false and SetValue does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// The parameter groups of a J1939 database as the add dialog lists them, each with its
    /// signals below it: PGN/SPN, name, length and type.
    /// </summary>
    public class PGSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These numbers must follow the order of the AddColumn calls in the constructor, since the
        /// nodes answer GetValue by them.
        /// </summary>
        public const int COLUMN_ID = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_LENGTH = 2;
        public const int COLUMN_TYPE = 3;

        private readonly TreeTableView _view;
        /// <summary>
        /// -1 names no column, so the first sort of any column is ascending.
        /// </summary>
        private int _nSortColumn = -1;
        private bool _bDescending;

        public PGSelectModel(TreeTableView PGTreeTable)
        {
            _view = PGTreeTable;
            UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.PGTypeColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public TreeTableView View
        {
            get { return _view; }
        }

        public PGNode AddPGNode(ParameterGroup pg)
        {
            var node = new PGNode(pg);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        /// <summary>
        /// Sorts the groups by the column; the same column again reverses the order.
        /// </summary>
        public void SortByColumn(int column)
        {
            // Order trace: column 1 sorts ascending, column 1 again sorts descending, column 2
            // sorts ascending, and then column 1 sorts ascending again because the previous column
            // was 2.
            _bDescending = column == _nSortColumn && !_bDescending;
            _nSortColumn = column;
            Sort(Sentinel, false, new ColumnComparer(column, _bDescending));
        }

        private class ColumnComparer : IComparer
        {
            private readonly int _nColumn;
            private readonly bool _bDescending;

            public ColumnComparer(int nColumn, bool bDescending)
            {
                _nColumn = nColumn;
                _bDescending = bDescending;
            }

            public int Compare(object x, object y)
            {
                // Both items are cast to PGNode, so the comparer takes only group nodes, never
                // signal nodes.
                var pg1 = ((PGNode)x).ItemData;
                var pg2 = ((PGNode)y).ItemData;
                int nResult;
                switch (_nColumn)
                {
                    case COLUMN_ID: nResult = pg1.uiPGN.CompareTo(pg2.uiPGN); break;
                    case COLUMN_LENGTH: nResult = pg1.usLength.CompareTo(pg2.usLength); break;
                    // The type sorts by the enum's declared order, not by the peer-to-peer or
                    // broadcast text the column shows.
                    case COLUMN_TYPE: nResult = pg1.Type.CompareTo(pg2.Type); break;
                    // The name column falls to this default and compares with the current culture,
                    // ignoring case.
                    default: nResult = string.Compare(pg1.sName, pg2.sName, StringComparison.CurrentCultureIgnoreCase); break;
                }
                // Negating the result reverses the order without needing a second comparer.
                return _bDescending ? -nResult : nResult;
            }
        }
    }

    /// <summary>
    /// A parameter group of the database, with its signals as children.
    /// </summary>
    public class PGNode : ITreeTableNode
    {
        private readonly ParameterGroup _pg;
        private readonly List<PGNSubNode> _children = new List<PGNSubNode>();

        public PGNode(ParameterGroup pg)
        {
            _pg = pg;
            // A group without a signal list gets no children, so HasChildren is false.
            if (pg.SignalList != null)
                foreach (Signal signal in pg.SignalList)
                    _children.Add(new PGNSubNode(this, signal));
        }

        public ParameterGroup ItemData
        {
            get { return _pg; }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PGSelectModel.COLUMN_ID: return _pg.uiPGN.ToString();
                case PGSelectModel.COLUMN_NAME: return _pg.sName;
                // A length of 8 shows as "8 Bytes", and any type other than P2P shows as
                // broadcast.
                case PGSelectModel.COLUMN_LENGTH: return _pg.usLength + " Bytes";
                case PGSelectModel.COLUMN_TYPE: return _pg.Type == ParameterGroup.PGType.P2P ? Strings.Peer2Peer : Strings.Broadcast;
                // An unknown column throws here, while a signal node answers the same column with
                // an empty string.
                default: throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public int GetIndex(ITreeTableNode node)
        {
            // A node that isn't a signal node becomes null and gives -1.
            return _children.IndexOf(node as PGNSubNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Both indexes must lie within the child list; the two signals trade places.
            PGNSubNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or beyond the child count gives null rather than an exception.
            return nIndex < _children.Count ? _children[nIndex] : null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            // Group nodes are roots, so they have no parent.
            get { return null; }
        }
    }

    /// <summary>
    /// A signal of a parameter group of the database: SPN, name and bit length.
    /// </summary>
    public class PGNSubNode : ITreeTableNode
    {
        private readonly PGNode _parent;
        private readonly Signal _signal;

        public PGNSubNode(PGNode parent, Signal signal)
        {
            _parent = parent;
            _signal = signal;
        }

        public Signal ItemData
        {
            get { return _signal; }
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case PGSelectModel.COLUMN_ID: return _signal.uiSPN.ToString();
                case PGSelectModel.COLUMN_NAME: return _signal.sName;
                case PGSelectModel.COLUMN_LENGTH: return _signal.usBitSize + " Bits";
                // Signals have no type, so the type column is empty for them.
                default: return string.Empty;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            // Returns the group node passed to the constructor.
            get { return _parent; }
        }
    }
}
