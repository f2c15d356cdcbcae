/*
 * Tree-table data behind the trace wizard dialog. Each TraceWizardTreeTableNode holds one row: a
 * selection flag, an action label, a variable name and a visual element choice, exposed through
 * four fixed column indices. TraceWizardTreeTableModel defines the matching four columns with
 * their renderers and editors, stores top-level rows, flattens them one level deep into
 * EditableNodes, and relays every cell change both as a table redraw event and as
 * TraceWizardChanged for the controller. The element combo box asks the model for its choices,
 * which depend on whether the row needs a BOOL variable. The nested renderers draw group rows in
 * light gray without a checkbox and grey out the text of unchecked leaf rows.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{   
    //---------------------------------------------------------------------

    ///<summary>
    /// The node type for this implementation of AbstractTreeTableModel.
    ///</summary>
    internal sealed class TraceWizardTreeTableNode : ITreeTableNode
    {
        // The owning model
        private TraceWizardTreeTableModel _owningModel;

        /// <summary>
        /// The child list is created on the first AddChild, so a leaf row keeps it null.
        /// </summary>
        private List<TraceWizardTreeTableNode> _childs;
        private TraceWizardTreeTableNode _parent;
        /// <summary>
        /// This flag gates editing of the variable and element cells and decides whether the row is
        /// emitted as generation info.
        /// </summary>
        private bool _bSelected;
        private TraceControlVariable _traceControlVariable;
        private string _stAction;
        private string _stVariable;
        private VisualElementDescription _visuElement;    // May be null
        /// <summary>
        /// This chooses which element list the combo box offers for this row; see
        /// GetPossibleVisualElements.
        /// </summary>
        private bool _bRequiresBoolVariable;        

        // The column indices.
        internal const int COLIDX_SELECTED = 0;
        /// <summary>
        /// The indices match the order in which the model's constructor adds columns: checkbox,
        /// action label, variable, element type. COLIDX_SELECTED is internal because the renderer
        /// reads the checkbox value from CellValues with it.
        /// </summary>
        private const int COLIDX_ACTION = 1;
        private const int COLIDX_VARIABLE = 2;
        private const int COLIDX_VISU_ELEMENT = 3;

        //---------------------------------------------------------------------

        internal TraceWizardTreeTableNode(TraceWizardTreeTableModel owningModel, bool bSelected, TraceControlVariable traceAction, string stAction, string stVariable, VisualElementDescription visuElement, bool bRequiresBoolVariable)
        {
            _owningModel = owningModel;
            _bSelected = bSelected;
            _traceControlVariable = traceAction;
            _stAction = stAction;
            _stVariable = stVariable;
            _visuElement = visuElement;
            _bRequiresBoolVariable = bRequiresBoolVariable;
        }

        //---------------------------------------------------------------------

        internal void AddChild(TraceWizardTreeTableNode child)
        {
            // The list is created here on the first child, which is why ChildCount and GetChild
            // treat null as having no children.
            if(_childs == null)
            {
                _childs = new List<TraceWizardTreeTableNode>();
            }

            _childs.Add(child);            
            // The parent link is set only here, and Parent has no setter.
            child._parent = this;
        }      

        //---------------------------------------------------------------------

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public int GetIndex(ITreeTableNode node)
        {
            // The node is looked up among the model's root-level children through the sentinel,
            // not among this node's own children.
            return _owningModel.Sentinel.GetIndex(node);
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public object GetValue(int nColumnIndex)
        {
            // Unknown column indices yield an empty string instead of null.
            object createValue = string.Empty;

            switch(nColumnIndex)
            {
                case COLIDX_SELECTED:
                {
                    createValue = _bSelected;
                    break;
                }

                case COLIDX_ACTION:
                {
                    createValue = _stAction;
                    break;
                }

                case COLIDX_VARIABLE:
                {
                    createValue = _stVariable;
                    break;
                }

                case COLIDX_VISU_ELEMENT:
                {
                    createValue = _visuElement;                    

                    // A row with no element, such as a group row, shows an empty string in this
                    // column.
                    if (null == createValue)
                    {
                        createValue = string.Empty;
                    }

                    break;
                }
            }

            return createValue;
        }          

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public bool IsEditable( int nColumnIndex )
        {
            bool bCreateIsEditable = false;            
            
            switch(nColumnIndex)
            {
                case COLIDX_SELECTED:
                {
                    // The checkbox column reports editable for every row, group rows included.
                    bCreateIsEditable = true;    // For special treatment in CheckBoxTreeTableViewRenderer!
                    break;
                }

                case COLIDX_ACTION:
                {
                    // Not editable.
                    bCreateIsEditable = false;
                    break;
                }

                case COLIDX_VARIABLE:
                {
                    // The variable is editable only on a selected leaf. Unchecking a row locks its
                    // variable and element cells, and group rows are never editable.
                    bCreateIsEditable = (_bSelected && (!HasChildren));
                    break;
                }

                case COLIDX_VISU_ELEMENT:
                {
                    bCreateIsEditable = (_bSelected && (!HasChildren));
                    break;
                }

                default:
                {
                    break;
                }
            }

            return bCreateIsEditable;
        }
     
        //---------------------------------------------------------------------

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public void SetValue(int nColumnIndex, object value)
        {
            // The value is cast directly to the column's type. For example, passing a string to
            // column 0 throws InvalidCastException before any event is raised.
            switch(nColumnIndex)
            {
                case COLIDX_SELECTED:
                {
                    _bSelected = (bool)value;
                    break;
                }

                case COLIDX_ACTION:
                {
                    _stAction = (string)value;
                    break;
                }

                case COLIDX_VARIABLE:
                {
                    _stVariable = (string)value;
                    break;
                }

                case COLIDX_VISU_ELEMENT:
                {
                    _visuElement = (VisualElementDescription)value;
                    break;
                }
            }
            // Two notifications follow each edit: a row-change event for the view, then
            // TraceWizardChanged, which makes the controller recompute whether OK is enabled.
            _owningModel.RaiseChanged(this);
            
            _owningModel.RaiseTraceWizardChanged();                        
        }

        //---------------------------------------------------------------------

        ///<summary>
        /// See interface documentation.
        ///</summary>    
        public int ChildCount
        {
            get
            {
                if(_childs == null)
                {
                    return 0;
                }

                return _childs.Count;
            }
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if(_childs == null)
            {
                return null;
            }

            // An index outside the child list throws ArgumentOutOfRangeException from the list.
            return _childs[nIndex];
        }        

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public bool HasChildren
        {
            get
            {
                return (0 != ChildCount);
            }
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }

            // Setting it not allowed.
        }

        ///<summary>
        /// See interface documentation.
        ///</summary>
        public void SwapChildren( int nIndex1, int nIndex2 )
        {
            // Swapping childs is not used.
        }

        //---------------------------------------------------------------------

        internal bool Selected
        {
            get
            {
                return _bSelected;
            }
        }

        internal TraceControlVariable ControlVariable
        {
            get
            {
                return _traceControlVariable;
            }
        }

        internal string Variable
        {
            get
            {
                return _stVariable;
            }
        }

        internal VisualElementDescription VisuElement
        {
            get
            {
                return _visuElement;
            }
        }

        internal bool RequiresBoolVariable
        {
            get
            {
                return _bRequiresBoolVariable;
            }
        }
    }

    /// <summary>
    /// The model owns the column definitions, the root rows and the two combo-box item lists. It is
    /// also the provider the element column's editor asks for choices.
    /// </summary>
    public sealed class TraceWizardTreeTableModel : AbstractTreeTableModel, IVisualElementDescriptionProvider
    {
        // Internal use.      
        private List<IconComboBoxItem> _lstBool;
        // Internal use.      
        private List<IconComboBoxItem> _lstFilename;

        /// Event handles when table has changed.
        internal delegate void TraceWizardEventHandler();

        //---------------------------------------------------------------------

        private static List<IconComboBoxItem> CreateIconComboBoxItemList(VisualElementDescription[] possibleElements)
        {
            // Each description becomes one combo item with its display name and icon, and the
            // description itself is the item's value.
            List<IconComboBoxItem> lstVisualElementDescription = new List<IconComboBoxItem>();
            
            for (int i = 0; i < possibleElements.Length; i++)
            {
                lstVisualElementDescription.Add(new IconComboBoxItem(possibleElements[i].DisplayName, possibleElements[i].Icon, possibleElements[i]));
            }

            return lstVisualElementDescription;
        }

        internal TraceWizardTreeTableModel(VisualElementDescription[] possibleElementsBool, VisualElementDescription[] possibleElementsForFilename)
        {
            // Both lists are built once here, and GetPossibleVisualElements returns the same
            // instances on every call.
            _lstBool = CreateIconComboBoxItemList(possibleElementsBool);
            _lstFilename = CreateIconComboBoxItemList(possibleElementsForFilename);
         
            // Column 0 is the checkbox column. Its renderer draws group rows as gray cells.
            UnderlyingModel.AddColumn
            (
                " ",
                HorizontalAlignment.Center,
                new LeafNodeCheckBoxTreeTableViewRenderer(),
                CheckBoxTreeTableViewEditor.CheckBox,
                true
            );

            // The action label column uses a text renderer with a minimum width of 110.
            UnderlyingModel.AddColumn
            (
                Strings.TraceWizardControlVariableColumn_Title,
                HorizontalAlignment.Left,
                new MinimumWidthLabelTreeTableViewRenderer(110),
                TextBoxTreeTableViewEditor.TextBox,
                false
            );
            
            UnderlyingModel.AddColumn
            (
                Strings.TraceWizardVariableColumn_Title,
                HorizontalAlignment.Left,
                new MinimumWidthLabelTreeTableViewRenderer(170),
                TextBoxTreeTableViewEditor.TextBox,
                true
            );            
            
            // The element editor receives this model so it can ask GetPossibleVisualElements for
            // each row's list.
            UnderlyingModel.AddColumn
            (
                Strings.TraceWizardTypeOfElementToInsertColumn_Title,
                HorizontalAlignment.Left,
                new IconSupportingDescriptionTreeTableViewRenderer(170, 0),
                new VisualElementDescriptionComboBoxTreeTableViewEditor( this ),
                true
            );
        }        

        //---------------------------------------------------------------------

        internal void AddNode(TraceWizardTreeTableNode node)
        {
            // Nodes are added at top level under the sentinel. Children are attached with AddChild
            // before the parent is added here.
            UnderlyingModel.AddRootNode(node);
        }

        //---------------------------------------------------------------------

        /// Returns leaf nodes only.
        internal TraceWizardTreeTableNode[] EditableNodes
        {
            get
            {
                // Exactly two levels are visited: a top-level row without children is taken as is,
                // otherwise its direct children are taken and the row itself is not. With the
                // controller's tree this yields seven rows: ResetTrigger, Start, Stop, Store,
                // StoreFilename, Restore, RestoreFilename.
                List<TraceWizardTreeTableNode> editableNodes = new List<TraceWizardTreeTableNode>();

                int cCount1 = UnderlyingModel.Sentinel.ChildCount;

                for(int i = 0; i < cCount1; i++)
                {
                    TraceWizardTreeTableNode node1 = (TraceWizardTreeTableNode)UnderlyingModel.Sentinel.GetChild(i);

                    if(node1.HasChildren)
                    {
                        int cCount2 = node1.ChildCount;

                        for(int j = 0; j < cCount2; j++)
                        {
                            TraceWizardTreeTableNode node2 = (TraceWizardTreeTableNode)node1.GetChild(j);
                            
                            editableNodes.Add(node2);
                        }
                    }
                    else
                    {
                        editableNodes.Add(node1);
                    }

                }

                return editableNodes.ToArray();
            }
        }

        //---------------------------------------------------------------------

        /// For internal use.
        internal void RaiseChanged(TraceWizardTreeTableNode node)
        {
            // The event names the sentinel as parent and uses the index Sentinel.GetIndex returns
            // for the node.
            RaiseChanged( new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node) );
        }              

        /// For internal use.
        internal event TraceWizardTreeTableModel.TraceWizardEventHandler TraceWizardChanged;

        // For internal use.
        internal void RaiseTraceWizardChanged()
        {
            // With no subscriber the event is null, so it is raised only when someone listens.
            if (TraceWizardChanged != null)
            {
                TraceWizardChanged();
            }
        }

        //---------------------------------------------------------------------

        /// Returns the list of VisualElements, to be shown in IconComboBoxes for the specified node.
        public List<IconComboBoxItem> GetPossibleVisualElements(TreeTableViewNode node)
        {
            TreeTableView view = node.View;
            // The view node is mapped back to the model row. Rows that require BOOL get the
            // button/rectangle list, and all others get the filename list.
            TraceWizardTreeTableNode traceWizardNode = view.GetModelNode(node) as TraceWizardTreeTableNode;

            if (traceWizardNode.RequiresBoolVariable)
            {
                return _lstBool;
            }
            else
            {
                return _lstFilename;
            }            
        }                

        #region Renderer and Editor implementation placed into inner class

        /// <summary>
        /// Minimum Width implementation of LabelTreeTableViewRenderer.
        /// </summary>
        private sealed class MinimumWidthLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
        {
            int _iMinWidth;            

            internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth)
                : base(false)
            {
                _iMinWidth = iMinWidth;
            }

            //---------------------------------------------------------------------

            public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
            {
                // Returns the larger of the text's own width and the minimum. For example, base 80
                // with minimum 110 gives 110, and base 140 gives 140.
                int iReturn = base.GetPreferredWidth(node, nColumnIndex, g);

                if (_iMinWidth < iReturn)
                {
                    return iReturn;
                }
                else
                {
                    return _iMinWidth;
                }
            }

            protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
            {
                // Rows with child nodes (group rows) keep the default text color. On leaf rows the
                // checkbox value decides the color.
                if (0 < node.GetNodeCount(true))
                {                    
                    return base.GetForeColorBrush(node, nColumnIndex);
                }
                else
                {
                    // If the checkbox is not selected the element itself can not be edited.
                    if (!(bool)node.CellValues[TraceWizardTreeTableNode.COLIDX_SELECTED])
                    {
                        return new SolidBrush(Color.DarkGray);
                    }
                    else
                    {
                        return base.GetForeColorBrush(node, nColumnIndex);
                    }
                }
            }

            protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
            {
                if (0 < node.GetNodeCount(true))
                {
                    // Group rows get a light gray background, which matches the gray cell drawn in
                    // place of their checkbox.
                    return new SolidBrush(Color.LightGray);
                }
                else
                {
                    return base.GetBackColorBrush(node, nColumnIndex);
                }
            }
        }        

        //---------------------------------------------------------------------

        /// <summary>
        /// Special implementation of CheckBoxTreeTableViewRenderer to show "group nodes" unchecked.
        /// </summary>
        internal sealed class LeafNodeCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
        {
            public override void DrawCell( TreeTableViewNode node, int nColumnIndex, Graphics g )
            {
                // On rows with child nodes the checkbox cell is filled light gray and no checkbox
                // is drawn. Leaf rows are drawn by the base checkbox renderer.
                if (0 < node.GetNodeCount(true))
                {
                    Rectangle rcBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueOnly);

                    using (Brush brush = new SolidBrush(Color.LightGray))
                    {
                        g.FillRectangle(brush, rcBounds);
                    }
                }
                else
                {
                    base.DrawCell(node, nColumnIndex, g);
                }
            }
        } 

        #endregion
    }
}
