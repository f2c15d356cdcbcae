/*
 * Provides the table model and row nodes for a flat list of connections, shown one per row. The
 * constructor decides which columns exist: the RPI and path columns are optional, and the rest
 * always appear. Each EthernetIPConnectionSelectNode maps a view column index back to a fixed
 * logical column to fetch its text. It writes RPI edits, clamped to the allowed range, back into
 * the connection and tells the model, which raises a change event for that row. Nodes have no
 * children or parent, so the table is a single level of root nodes.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.DeviceEditorCIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{    
    /// <summary>
    /// The column order built here must match the COLUMN_ constants in
    /// EthernetIPConnectionSelectNode, because GetValue maps view indexes onto them.
    /// </summary>
    class EthernetIPConnectionSelectModel : AbstractTreeTableModel
    {
        TreeTableView       _view;
        /// <summary>
        /// Off by default; when set, each node prefixes its name with its one-based position.
        /// </summary>
        bool                _bShowConnectionNumber;
        bool                _bShowRPI = true;
        bool                _bShowPath = true;

        public bool ShowConnectionNumber
        {
            get { return _bShowConnectionNumber; }
            set { _bShowConnectionNumber = value; }
        } //ShowConnectionNumber


        public bool ShowRPI
        {
            get { return _bShowRPI; }
        }

        public bool ShowPath
        {
            get { return _bShowPath; }
        }


        /// <summary>
        /// Columns are added in this order: name, RPI (optional), output size, input size, config 1
        /// size, config 2 size, path (optional). The two flags are stored so that nodes can
        /// translate view column indexes.
        /// </summary>
        public EthernetIPConnectionSelectModel(TreeTableView view, bool bShowRPI, bool bShowPath)
        {
            _bShowRPI = bShowRPI;
            _bShowPath = bShowPath;

            // Set view
            _view = view;
            //Tree table model setting
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnConnectionName,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            if (bShowRPI)
            {
                this.UnderlyingModel.AddColumn(Strings.TreetableColumnRPI,
                    HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    true);
            }
            // Output size comes before input size, matching COLUMN_OUTPUTSIZE = 2 and
            // COLUMN_INPUTSIZE = 3.
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnOutputSize,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnInputSize,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnConfig1Size,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            this.UnderlyingModel.AddColumn(Strings.TreetableColumnConfig2Size,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            if (bShowPath)
            {
                this.UnderlyingModel.AddColumn(Strings.TreetableColumnPath,
                    HorizontalAlignment.Left,
                    LabelTreeTableViewRenderer.NormalString,
                    TextBoxTreeTableViewEditor.TextBox,
                    false);
            }
        } //EthernetIPConnectionSelectModel
        /// <summary>
        /// Each connection becomes a new root node added at the end. The node is returned so the
        /// caller can refer to its row.
        /// </summary>
        public EthernetIPConnectionSelectNode AddConnection(EthernetIPConnection item)
        {
            EthernetIPConnectionSelectNode newRoot = null;

            try
            {
                _view.BeginUpdate();

                newRoot = new EthernetIPConnectionSelectNode(item, this);
                this.UnderlyingModel.AddRootNode(newRoot);
            }
            finally
            {
                // EndUpdate is in finally so the view is released even if creating or adding the
                // node throws.
                _view.EndUpdate();
            }

            return newRoot;
        } //AddConnection

        /// <summary>
        /// Finds the node's index among the root nodes and raises a change event for that index
        /// with no parent node.
        /// </summary>
        public void RaiseChanged(ITreeTableNode changedConnection)
        {
            int nChangedIndex = UnderlyingModel.Sentinel.GetIndex(changedConnection);
            this.RaiseChanged( new TreeTableModelEventArgs( null, nChangedIndex, changedConnection));
        } //RaiseChanged
        public TreeTableView View
        {
            get
            {
                return _view;
            }
        } //View
    } //EthernetIPConnectionSelectModel
	
    /// <summary>
    /// A leaf row that wraps one EthernetIPConnection; the connection is read for display and
    /// changed in place by RPI edits.
    /// </summary>
    class EthernetIPConnectionSelectNode : ITreeTableNode
    {
        EthernetIPConnectionSelectModel                 _model;
        EthernetIPConnection                            _node;
        /// <summary>
        /// Always points to the node itself.
        /// </summary>
        EthernetIPConnectionSelectNode                  _root;

        // Column indexes                                       
        const int COLUMN_CONNECTIONNAME = 0;
        /// <summary>
        /// The logical indexes assume the RPI column is present; GetValue shifts view indexes when
        /// it is not.
        /// </summary>
        const int COLUMN_RPI = 1;
        const int COLUMN_INPUTSIZE = 3;
        const int COLUMN_OUTPUTSIZE = 2;
        const int COLUMN_CONFIGSIZE1 = 4;
        const int COLUMN_CONFIGSIZE2 = 5;
        const int COLUMN_CONPATH = 6;

        public EthernetIPConnection ItemData
        {
            get
            {
                return _node;

            }
            set
            {
                _node = value;
            }
        } //ItemData

        public EthernetIPConnectionSelectNode(EthernetIPConnection item, EthernetIPConnectionSelectModel model)
        {
            _root = this;
            _node = item;
            _model = model;
        } //EtherNetConnectionSelectNode

        /// <summary>
        /// With the RPI column hidden, any view index from 1 upward is shifted by one. For example,
        /// view column 1 becomes logical column 2 (output size), and view column 5 becomes 6
        /// (path). Indexes that match no case throw ArgumentOutOfRangeException.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            int n = 0;

            if ( (!_model.ShowRPI) && (nColumnIndex >= COLUMN_RPI))
            {
                n = nColumnIndex + 1;
            }
            else
            {
                n = nColumnIndex;
            }

            switch (n)
            {
                case COLUMN_CONNECTIONNAME:
                    if (_model.ShowConnectionNumber)
                    {
                        // The number is the node's zero-based root index plus one, so the node at
                        // index 2 shows "3. " followed by its name.
                        return (_model.Sentinel.GetIndex(this) + 1).ToString() + ". " + _node.stConnectionName;
                    }
                    else
                    {
                        return _node.stConnectionName;
                    }
                case COLUMN_RPI:
                    return _node.uiRPI.ToString();
                case COLUMN_INPUTSIZE:
                    // Sizes are shown only when flagged valid, and blank otherwise, so a valid
                    // size of 0 still shows as "0".
                    if (_node.bTOSizeValid)
                    {
                        return _node.uiTOSize.ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                case COLUMN_OUTPUTSIZE:
                    if (_node.bOTSizeValid)
                    {
                        return _node.uiOTSize.ToString();
                    }
                    else
                    {
                        return String.Empty;
                    }
                case COLUMN_CONFIGSIZE1:
                    // Config sizes have no validity flag, so a size of 0 shows as a blank cell.
                    if (_node.uiConfigSize1 > 0)
                    {
                        return _node.uiConfigSize1.ToString();
                    }
                    else
                    {
                        return String.Empty;
                    }
                case COLUMN_CONFIGSIZE2:
                    if (_node.uiConfigSize2 > 0)
                    {
                        return _node.uiConfigSize2.ToString();
                    }
                    else
                    {
                        return String.Empty;
                    }
                // The path is the last logical column and is only asked for when the path column
                // was added.
                case COLUMN_CONPATH:
                    if (_node.ConnectionPath != null)
                    {
                        return _node.ConnectionPath.ToString();
                    }
                    else
                    {
                        return String.Empty;
                    }
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            } //switch nColumnIndex
        } //GetValue

        // Has node child nodes.
        public bool HasChildren
        {
            get
            {
                return false;
            }
        } //HasChildren

        #region IReadOnlyTreeTableModel Members

        public int ChildCount
        {
            get
            {
                return 0;
            }
        } //ChildCount
        #endregion

        #region ITreeTableEditModel Members
        /// <summary>
        /// Only the RPI column, and only when it is shown, accepts edits; any other column is
        /// ignored. The value is parsed, clamped to the allowed range, stored, and a change is
        /// raised so the row redraws.
        /// </summary>
        public void SetValue(int nColumnIndex, Object value)
        {
            if( (_model.ShowRPI) && (nColumnIndex == COLUMN_RPI))
            {
                uint uiMinRPI = 1;
                uint uiMaxRPI = EthernetIPConnection.MAXRPI;
                uint uiRPI;

                // Change-of-state triggering allows a minimum of 0. A valid O->T or T->O range
                // found below replaces both bounds, including this 0.
                if (this._node.ProductionTriggerType == TransmissionTriggerType.CHANGEOFSTATE)
                {
                    uiMinRPI = 0;
                }
                // The O->T limits take precedence; the T->O limits are used only when the O->T
                // ones are not valid.
                if (_node.bOTRPIValid)
                {
                    uiMinRPI = _node.uiMinOTRPI;
                    uiMaxRPI = _node.uiMaxOTRPI;
                }
                else if (_node.bTORPIValid)
                {
                    uiMinRPI = _node.uiMinTORPI;
                    uiMaxRPI = _node.uiMaxTORPI;
                }
                // A failed parse leaves uiRPI at 0, which the clamping then raises to the minimum.
                // For example, "abc" with the default bounds becomes 1.
                UInt32.TryParse(value.ToString(), out uiRPI);
                // Clamping runs upper bound first, then lower. For example, with bounds 10 to 100,
                // an input of 500 becomes 100 and an input of 3 becomes 10.
                if (uiRPI > uiMaxRPI)
                {
                    uiRPI = uiMaxRPI;
                }
                if (uiRPI < uiMinRPI)
                {
                    uiRPI = uiMinRPI;
                }
                _node.uiRPI = uiRPI;

                _model.RaiseChanged(this);
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            // this is a node without children!
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // this is a node without children!
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // this is a node without children!
            return null;
        }

        /// <summary>
        /// Editing is allowed only on column index 1, and only while the current RPI is above 0, so
        /// a connection whose RPI is 0 cannot be edited here.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_RPI && _node.uiRPI > 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region ITreeTableModel Members

        /// <summary>
        /// Rows sit directly under the model's root, so there is no parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get 
            {
                return null;
            }
        }
        #endregion
    } //EthernetIPConnectionSelectNode
} //namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
