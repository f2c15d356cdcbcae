using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Forms
{
    public partial class AddSRDOForm : Form
    {
        #region Members

        /// <summary>
        /// Created by SetFormData. NumberOfItems dereferences it, so reading NumberOfItems before
        /// SetFormData throws NullReferenceException.
        /// </summary>
        SRDONodeModel _model;
        /// <summary>
        /// The currently selected SRDO. It is null when no row, several rows or a mapping row is
        /// selected.
        /// </summary>
        SRDO _srdo;

        #endregion

        #region constructor

        public AddSRDOForm()
        {
            InitializeComponent();
        }

        #endregion

        #region public methodes

        /// <summary>
        /// Returns the SRDO that was selected when the dialog closed, or null. This can be the
        /// configured instance from lConfigSRDOs rather than the EDS one.
        /// </summary>
        public SRDO GetFormData()
        {
            return _srdo;
        }

        /// <summary>
        /// Generates a Treetable with SRDO-objects from EDS
        /// </summary>
        public void SetFormData(SRDOType eType, SortedList<uint, SRDO> lEDSSRDOs, SortedList<uint, SRDO> lConfigSRDOs )
        {
            // Each call builds a fresh model, so rows from an earlier call are replaced, not
            // merged.
            _model = new SRDONodeModel(_SRDOView);

            // SortedList values come in ascending key order, so rows appear in the key order of
            // lEDSSRDOs.
            for (int i = 0; i < lEDSSRDOs.Values.Count; i++)
            {
                SRDO srdoEDS = lEDSSRDOs.Values[i];

                // A read-only-direction SRDO is offered only under the matching eType. A
                // configurable SRDO is offered whatever eType is.
                if ( (srdoEDS.IsDirectionReadonly && srdoEDS.Type == eType) ||     // Case1: List contains a incoming  SRDO under an RX-category (=> OUT SRDO of device in EDS)
                     (!srdoEDS.IsDirectionReadonly) )                             // Case2: List contains a configurable outgoing SRDO (=> Bidirectional/outgoing SRDO of device in EDS)
                {
                    // Is objectindex in list of configured SRDOs?
                    SRDO srdoConfig = null;
                    // The configured list is keyed by CommObjectIndex. If the object is already
                    // configured, that configured instance is shown instead of the EDS one, and
                    // only while its Type is NO_TYPE. Configured SRDOs already typed RX or TX are
                    // left out completely.
                    if (lConfigSRDOs.TryGetValue(srdoEDS.CommObjectIndex, out srdoConfig))
                    {
                        // Add only a unused SRDO in list
                        if (srdoConfig.Type == SRDOType.NO_TYPE)
                        {
                            _model.AddSRDONode(srdoConfig);
                        }
                    }
                    else
                    {
                        _model.AddSRDONode(srdoEDS);
                    }
                }
            }

            // The model is attached only after all nodes are added, so the view picks up the
            // complete set of rows.
            _SRDOView.Model = _model;
            _SRDOView.Refresh();
        }

        /// <summary>
        /// Number of available objects in the available list of SRDOs
        /// </summary>
        public uint NumberOfItems
        {
            // Counts only the SRDO root rows, not their mapping children. Zero means there is
            // nothing to choose.
            get
            {
                return _model.NumberOfItems;
            }
        }

        #endregion
        #region eventhandlers

        /// <summary>
        /// OK is enabled only for exactly one selected SRDO row. Selecting a mapping row or several
        /// rows disables OK and clears _srdo, so GetFormData returns null.
        /// </summary>
        private void _SRDOView_SelectionChanged(object sender, EventArgs e)
        {
            bool bEnable = false;

            if( _SRDOView.SelectedNodes.Count == 1 )
            {
                SRDONode node = _SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) as SRDONode;
                if( node != null )
                {
                    _srdo = node.ItemData;
                    bEnable = true;
                }
            }

            if (bEnable)
            {
                _btOK.Enabled = true;
            }
            else
            {
                _btOK.Enabled = false;
                _srdo = null;
            }
        }

        /// <summary>
        /// Closes with OK only when a single SRDO row is selected. A double-click on a mapping row
        /// does nothing. This handler does not set _srdo; GetFormData returns whatever the
        /// selection handler stored.
        /// </summary>
        private void _SRDOView_DoubleClick(object sender, EventArgs e)
        {
            if (_SRDOView.SelectedNodes.Count == 1)
            {
                if (_SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) is SRDONode)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        #endregion
    }

    #region custom label tree view renderer

    /// <summary>
    /// Just a derivation of the PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer
    /// class so we have more freedom in choosing the node/rendering behavior.
    /// </summary>
    internal class MySRDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bPathEllipses">True if ellipses should be used when displaying paths, false otherwise.</param>
        public MySRDOLabelTreeTableViewRenderer( bool bPathEllipses ) : base( bPathEllipses )
        {
        }

        /// <summary>
        /// The default label tree table view renderer for this class.  If we
        /// didn't have this, it would create it each time we needed it, which
        /// wouldn't be a big deal, but would be a little slower and use a little
        /// more memory.
        /// </summary>
        static public ITreeTableViewRenderer NormalString
        {
            get
            {
                return s_normalString;
            }
        }

        /// <summary>
        /// Gets the font style for the label tree table view renderer.
        /// </summary>
        /// <param name="node">Node to get the font style for.</param>
        /// <param name="nColumnIndex">Column indext.</param>
        /// <returns>FontStyle to use.</returns>
        protected override System.Drawing.FontStyle GetFontStyle( TreeTableViewNode node, int nColumnIndex )
        {
            // SRDO rows are bold. Mapping rows use the base style.
            if( node.View.GetModelNode( node ) is SRDONode )
            {
                return FontStyle.Bold;
            }
            return base.GetFontStyle( node, nColumnIndex );
        }

        /// <summary>
        /// Returns the Brush that should be used to draw the foreground color for this node.
        /// </summary>
        /// <param name="node">TreeTableViewNode that we are getting the forground color for.</param>
        /// <param name="nColumnIndex">The index of the column of the node we are getting the forground color for.</param>
        /// <returns>The Brush that should be used to draw the foreground color for this node.</returns>
        /// <remarks>The caller is responsible for Disposing of the Brush this returns.</remarks>
        protected override System.Drawing.Brush GetForeColorBrush( TreeTableViewNode node, int nColumnIndex )
        {
            // Mappings of a read-only mapping set are greyed, as they are in SRDOMappingViewItem.
            SRDOMappingNode mapNode = node.View.GetModelNode(node) as SRDOMappingNode;
            if (mapNode != null && mapNode.MappingItem.Parent.IsMappingReadOnly)
            {
                return new System.Drawing.SolidBrush(System.Drawing.SystemColors.GrayText);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }

        /// <summary>
        /// The default label tree table view renderer for this class.  If we
        /// didn't have this, it would create it each time we needed it, which
        /// wouldn't be a big deal, but would be a little slower and use a little
        /// more memory.
        /// </summary>
        static private ITreeTableViewRenderer s_normalString = new MySRDOLabelTreeTableViewRenderer( false );
    }
    #endregion

    #region mapping node

    /// <summary>
    /// Leaf row for one mapping. It never has children and its cells cannot be edited.
    /// </summary>
    internal class SRDOMappingNode : ITreeTableNode
    {
        private SRDOMapping _mappingItem;
        private SRDONode _parent;

        public SRDOMappingNode(SRDONode parent, SRDOMapping mapping)
        {
            _parent = parent;
            _mappingItem = mapping;
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public SRDOMapping MappingItem
        {
            get
            {
                return _mappingItem;
            }
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // Temporary view items are built on every call so the cell text matches the list
            // view's formatting. The SRDOViewItem also creates items for all of its mappings each
            // time.
            SRDOMappingViewItem viewItem = new SRDOMappingViewItem(new SRDOViewItem(_parent.ItemData), _mappingItem); 
            // In WinForms SubItems[0] is the item's Text. Columns 0 to 3 are therefore name, plain
            // object, inverse object and length, matching the COLUMN_* constants.
            switch (nColumnIndex)
            {
                case SRDONodeModel.COLUMN_NAME:
                    return viewItem.SubItems[0].Text;
                case SRDONodeModel.COLUMN_OBJECT:
                    return viewItem.SubItems[1].Text;
                case SRDONodeModel.COLUMN_INVERSEOBJECT:
                    return viewItem.SubItems[2].Text;
                case SRDONodeModel.COLUMN_BITLENGTH:
                    return viewItem.SubItems[3].Text;
                default:
                    return string.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    #region SRDOnode

    /// <summary>
    /// Root row for one SRDO. Its children are created once from MappingList when the node is
    /// constructed.
    /// </summary>
    internal class SRDONode : ITreeTableNode
    {
        SRDONodeModel _model;
        SRDO _SRDOitem;
        List<SRDOMappingNode> _children = new List<SRDOMappingNode>();

        public SRDONode(SRDO item, SRDONodeModel model)
        {
            _SRDOitem = item;
            _model = model;
            foreach (SRDOMapping itemMap in item.MappingList)
            {
                _children.Add(new SRDOMappingNode(this, itemMap));
            }
        }

        public int ChildCount
        {
            get
            {
                return this._children.Count;
            }
        }

        public bool HasChildren
        {
            get
            {
                return this.ChildCount > 0;
            }
        }

        public SRDO ItemData
        {
            get
            {
                return this._SRDOitem;
            }
        }

        /// <summary>
        /// SRDO nodes are always roots, so they have no parent.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index outside 0 to ChildCount-1 throws ArgumentOutOfRangeException from the list
            // indexer.
            return this._children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // A node that is not one of this node's mapping children gives -1.
            return this._children.IndexOf(node as SRDOMappingNode);
        }

        public object GetValue(int nColumnIndex)
        {
            // Only the name column has text on SRDO rows. Object and length values are shown on
            // the mapping rows.
            SRDOViewItem SRDOviewItem = new SRDOViewItem(this._SRDOitem); 					
            switch (nColumnIndex)
            {
                case SRDONodeModel.COLUMN_NAME:
                    return SRDOviewItem.Text;
                case SRDONodeModel.COLUMN_OBJECT:
                    return string.Empty;
                case SRDONodeModel.COLUMN_INVERSEOBJECT:
                    return string.Empty;
                case SRDONodeModel.COLUMN_BITLENGTH:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// Does nothing, so child order stays as in MappingList.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }

    #endregion

    #region SRDOModel

    /// <summary>
    /// Model with four read-only columns. The order of the AddColumn calls must match the COLUMN_*
    /// constants.
    /// </summary>
    internal class SRDONodeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// These positions also match the SubItems order that SRDOMappingNode.GetValue reads.
        /// </summary>
        public const int COLUMN_BITLENGTH = 3;
        public const int COLUMN_INVERSEOBJECT = 2;
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;

        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _view;
        private uint _uiNumberOfItems;

        public SRDONodeModel(PELTELOR.ElreVia.Controls.Controls.TreeTableView view)
        {
            this._view = view;
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnInverseObject, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, HorizontalAlignment.Left, MySRDOLabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
        }

        public PELTELOR.ElreVia.Controls.Controls.TreeTableView View
        {
            get
            {
                return this._view;
            }
        }

        public SRDONode AddSRDONode(SRDO item)
        {
            SRDONode node = new SRDONode(item, this);
           base.UnderlyingModel.AddRootNode((ITreeTableNode) node);
            // Counts root rows only.
            this._uiNumberOfItems++;
            return node;
        }


        public uint NumberOfItems
        {
            get
            {
                return this._uiNumberOfItems;
            }
        }

    }

    #endregion
}
