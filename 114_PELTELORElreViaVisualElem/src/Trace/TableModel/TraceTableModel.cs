/*
 * Tree-table model for a trace record and its variables as edited in a trace editor.
 * RecordSetTreeTableModel has one editable "Name" column and a single root RecordNode that wraps
 * an ITraceMgrPacket. Its VariableNode children each wrap one trace variable and show its name and
 * graph color. Renaming goes through RecordNodeTreeTableViewEditor, which turns the text box
 * contents into a TraceTreeData; RecordNode.SetValue checks that text against a name pattern
 * before writing it to the packet. Inserts, removals and changes are reported through the model's
 * Raise methods so views can update, while swapping and clearing children raise nothing.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
	using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using System.ComponentModel;

    using PELTELOR.ElreVia.VisualStyles;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VisualElem.Trace.Common;
    using PELTELOR.ElreVia.VisualElem.Trace.Objects;

    #region TreeTable Editor

    /// <summary>
    /// Text box editor for the record name cell. BeginEdit stores the cell's TraceTreeData and
    /// AcceptEdit depends on it, so the two must be called in that order for the same cell.
    /// </summary>
    internal sealed class RecordNodeTreeTableViewEditor : TextBoxTreeTableViewEditor
    {
        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            Control editControl = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);

            _traceTreeData = node.CellValues[nColumnIndex] as TraceTreeData;

            // A null Text becomes an empty box rather than a null.
            if (editControl is System.Windows.Forms.TextBox && _traceTreeData != null)
            {
                System.Windows.Forms.TextBox editBox = (System.Windows.Forms.TextBox)editControl;
                editBox.Text = _traceTreeData.Text;

                if (_traceTreeData.Text == null)
                {
                    editBox.Text = String.Empty;
                }
            }

            return editControl;
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            String stText = String.Empty;

            if (control is System.Windows.Forms.TextBox)
            {
                System.Windows.Forms.TextBox editBox = (System.Windows.Forms.TextBox)control;

                stText = editBox.Text;
            }

            // If the edited cell did not hold a TraceTreeData, null is returned instead of the
            // typed text. A control that is not a TextBox gives empty text.
            if (_traceTreeData != null)
            {
                return new TraceTreeData(stText);
            }
            else
            {
                return null;
            }
        }

        private TraceTreeData _traceTreeData;
    }

    #endregion

    /// <summary>
    /// Root node of the model: it wraps the packet being edited and owns the list of VariableNode
    /// children. Its Parent is always null.
    /// </summary>
    internal sealed class RecordNode : ITraceNode, ITreeTableNode
    {
        internal RecordNode(RecordSetTreeTableModel model, ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer)
        {
            _model = model;
            _traceMgrPacket = traceMgrPacket;
            _eConsumer = eConsumer;
        }

        internal void SetOwningEditor(IEditor editor)
        {
            _owningEditor = editor;
        }

        /// <summary>
        /// Appends without raising an event and returns the new index; InsertChild is the path that
        /// raises the event.
        /// </summary>
        internal int AddChild(VariableNode nodeVariable)
        {
            nodeVariable.Parent = this;
            _alVariableNodes.Add(nodeVariable);

            return _alVariableNodes.Count - 1;
        }

        /// <summary>
        /// A negative index appends, so -1 with three children gives index 3. Otherwise List.Insert
        /// is used, which throws for an index greater than the child count. The Inserted event
        /// carries the final index.
        /// </summary>
        internal int InsertChild(VariableNode nodeVariable, int iIndex)
        {
            if (iIndex < 0)
            {
                // Default Case: Add to end of collection
                iIndex = this.AddChild(nodeVariable);
            }
            else
            {
                _alVariableNodes.Insert(iIndex, nodeVariable);
            }

            _model.RaiseInserted(new TreeTableModelEventArgs(this, iIndex, nodeVariable));

            return iIndex;
        }

        /// <summary>
        /// Only VariableNode children present in the list are removed; the Removed event reports
        /// the index the node had before removal.
        /// </summary>
        public void RemoveChild(ITraceNode traceNode)    // ITraceNode
        {
            VariableNode nodeVariable = traceNode as VariableNode;

            if (nodeVariable != null)
            {
                int iIndex = _alVariableNodes.IndexOf(nodeVariable);

                if (0 <= iIndex)
                {
                    _alVariableNodes.Remove(nodeVariable);

                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, iIndex, traceNode));
                }
            }
        }

        /// <summary>
        /// Every column shows the packet name.
        /// </summary>
        public object GetValue(int nColumnIndex)    // ITreeTableNode
        {
            return new TraceTreeData(_traceMgrPacket.PacketName);
        }

        /// <summary>
        /// Only column 0 with a TraceTreeData value is accepted; anything else throws
        /// ArgumentOutOfRangeException. The pattern and error text depend on the consumer: TREND_FB
        /// uses the trend ones and all other consumers use the trace ones.
        /// </summary>
        public void SetValue(int nColumnIndex, Object value)    // ITreeTableNode
        {
            // Renames packet
            if (nColumnIndex == COLIDX_NAME && value is TraceTreeData)
            {
                TraceTreeData traceTreeData = (TraceTreeData)value;

                Regex regex = s_PackageNameRegexTrace;
                string errorMessage = Strings.InvalidPacketNameTrace_Error;

                if (ETraceMgrPacketConsumer.TREND_FB == _eConsumer)
                {
                    regex = s_PackageNameRegexTrend;
                    errorMessage = Strings.InvalidPacketNameTrend_Error;
                }

                // Both patterns accept letters, digits, underscore and hyphen, including an empty
                // name. "Pump_1" passes, while "Pump 1" fails on the space and leaves the name
                // unchanged after the error message.
                if (regex.IsMatch(traceTreeData.Text))
                {
                    _traceMgrPacket.PacketName = traceTreeData.Text;

                    _model.RaiseChanged(new TreeTableModelEventArgs(this, 0, this));

                    // After a rename, the owning editor, if one was set via SetOwningEditor, is
                    // asked for its object to modify.
                    if (_owningEditor != null)
                    {
                        _owningEditor.GetObjectToModify();
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(errorMessage, string.Empty);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public ITreeTableNode Parent    // ITreeTableNode
        {
            get { return null; }
        }

        public bool HasChildren
        {
            get { return 0 < _alVariableNodes.Count; }
        }

        public int ChildCount
        {
            get { return _alVariableNodes.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)  // ITreeTableNode
        {
            return _alVariableNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)    // ITreeTableNode
        {
            for (int i = 0; i < _alVariableNodes.Count; i++)
            {
                if (node == _alVariableNodes[i])
                {
                    return i;
                }
            }

            return (-1);
        }

        public bool IsEditable(int nColumnIndex)    // ITreeTableNode
        {
            return true;
        }

        /// <summary>
        /// Swaps in place without raising a model event, and throws for an index outside the list.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)   // ITreeTableNode
        {
            VariableNode variableNode = _alVariableNodes[nIndex1];

            _alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
            _alVariableNodes[nIndex2] = variableNode;
        }

        /// <summary>
        /// Clears the variables
        /// </summary>
        public void Clear()
        {
            // Detaches each child by clearing its Parent before emptying the list; no Removed
            // events are raised.
            foreach (VariableNode variableNode in _alVariableNodes)
            {
                variableNode.Parent = null;
            }

            _alVariableNodes.Clear();
        }

        public bool IsRecord()  // ITraceNode
        {
            return true;
        }

        private RecordSetTreeTableModel _model = null;

        private ITraceMgrPacket _traceMgrPacket;

        private IEditor _owningEditor;

        private ETraceMgrPacketConsumer _eConsumer;

        private List<VariableNode> _alVariableNodes = new List<VariableNode>();

        /// <summary>
        /// The Regex objects are built once and shared by all instances.
        /// </summary>
        private static readonly Regex s_PackageNameRegexTrace = new Regex("^[a-zA-Z0-9_-]*$");
        private static readonly Regex s_PackageNameRegexTrend = new Regex("^[a-zA-Z0-9_-]*$");

        private const int COLIDX_NAME = 0;

        private const string PACKAGE_NAME_PATTERN_TRACE = "^[a-zA-Z0-9_-]*$";
        private const string PACKAGE_NAME_PATTERN_TREND = "^[a-zA-Z0-9_-]*$";
    }

    /// <summary>
    /// Model with one "Name" column whose single root is a RecordNode.
    /// </summary>
    public sealed class RecordSetTreeTableModel : AbstractTreeTableModel
    {
        internal RecordSetTreeTableModel(ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer)
        {
            _eConsumer = eConsumer;

            this.UnderlyingModel.AddColumn("Name",
                HorizontalAlignment.Left,
                TraceTreeTableViewRenderer.Renderer,
                new RecordNodeTreeTableViewEditor(),
                true);

            this.Refill(traceMgrPacket);
        }

        /// <summary>
        /// Returns the first root node if it is a RecordNode, otherwise null.
        /// </summary>
        internal RecordNode RecordNode
        {
            get 
            {
                RecordNode recordNode = null;

                if (0 < this.UnderlyingModel.Sentinel.ChildCount)
                {
                    recordNode = this.UnderlyingModel.Sentinel.GetChild(0) as RecordNode;
                }

                return recordNode;
            }
        }

        /// <summary>
        /// Replaces any existing root with a new RecordNode for the packet; the model passes itself
        /// so the node can raise events on it.
        /// </summary>
        private void Refill(ITraceMgrPacket traceMgrPacket)
        {
            this.Clear();

            RecordNode recordNode = new RecordNode(this, traceMgrPacket, _eConsumer);

            this.UnderlyingModel.AddRootNode(recordNode);
        }

        private void Clear()
        {
            this.UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        ///  Inserts a variable node
        /// </summary>
        internal int AddVariableNode(RecordNode parentNode, VariableNode variableNode, int iIndex)
        {
            iIndex = parentNode.InsertChild(variableNode, iIndex);

            return iIndex;
        }

        /// <summary>
        /// Nodes without a RecordNode parent are ignored.
        /// </summary>
        internal void RemoveNode(ITraceNode traceNode)
        {
            RecordNode recordNode = traceNode.Parent as RecordNode;

            if (recordNode != null)
            {
                recordNode.RemoveChild(traceNode);
            }
        }

        private ETraceMgrPacketConsumer _eConsumer;
    }

    /// <summary>
    /// Leaf node for one trace variable; the wrapped TraceMgrVariable is the member that carries
    /// serialization and duplication attributes. The parameterless constructor leaves model, styles
    /// and parent unset, and they are filled in through the setters.
    /// </summary>
    [TypeGuid("{F2C0AA4A-70F2-41A5-A84C-FA9EFB2DC992}")]
    [StorageVersion("3.5.2.0")]
    public sealed class VariableNode : GenericObject2, IArchivable, ITraceNode, ITreeTableNode
    {
        internal VariableNode(ITraceMgrVariable traceMgrVariable, ITraceNode parentNode, RecordSetTreeTableModel model,
                              ICollection<IVisualizationStyleEntry> styleColors, IVisualizationStyle visualizationStyle)
        {
            // The as-cast leaves the field null for ITraceMgrVariable implementations other than
            // TraceMgrVariable.
            _traceMgrVariable = traceMgrVariable as TraceMgrVariable;

            this.Parent = parentNode;

            _model = model;
            _styleColors = styleColors;
            _visualizationStyle = visualizationStyle;
        }

        internal RecordSetTreeTableModel OwningModel
        {
            set
            {
                _model = value;
            }
        }

        internal ICollection<IVisualizationStyleEntry> StyleColors
        {
            set
            {
                _styleColors = value;
            }
        }

        internal IVisualizationStyle VisualizationStyle
        {
            set
            {
                _visualizationStyle = value;
            }
        }

        internal ITraceMgrVariable Variable
        {
            get { return _traceMgrVariable; }
        }

        /// <summary>
        /// The column index is ignored, and local parameters are shown by their visible name. The
        /// color starts as the ARGB value of GraphColor and is replaced by the style-derived color
        /// when the variable names a GraphStyleColor.
        /// </summary>
        public object GetValue(int nColumnIndex)    // ITreeTableNode
        {
            String stName = _traceMgrVariable.VariableName;

            if (APEnvironment.ParamHelper.IsParamLoc(stName))
            {
                // Display loc params as in text
                stName = APEnvironment.ParamHelper.VisibleName(stName, false);
            }

            Color stylingColor = Color.FromArgb(_traceMgrVariable.GraphColor);

            ITraceMgrVariable2 tmv2 = _traceMgrVariable;

            if (tmv2 != null && tmv2.GraphStyleColor != null)
            {
                stylingColor = Utils.DeriveEffectiveStyleColor(_visualizationStyle, _styleColors, tmv2.GraphStyleColor, tmv2.GraphColor);
            }

            return new TraceTreeData(stylingColor, stName, true);
        }

        public void SetValue(int nColumnIndex, object value)    // ITreeTableNode
        {
            throw new ArgumentOutOfRangeException();
        }

        public bool HasChildren // ITreeTableNode
        {
            get { return false; }
        }

        public int ChildCount   // ITreeTableNode
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)  // ITreeTableNode
        {
            throw new ArgumentOutOfRangeException();
        }

        public ITreeTableNode Parent    // ITreeTableNode
        {
            get { return _nodeParent; }
            set { _nodeParent = value; }
        }

        public int GetIndex(ITreeTableNode node)    // ITreeTableNode
        {
            return (-1);
        }

        public bool IsEditable(int nColumnIndex)    // ITreeTableNode
        {
            return false;
        }

        /// <summary>
        /// Swaps the positions of two variables
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)    // ITreeTableNode
        {
            // No variable children supported
        }

        /// <summary>
        /// Needs Parent and the model to be set; reports a change at this node's index within its
        /// parent.
        /// </summary>
        internal void Invalidate()
        {
            _model.RaiseChanged(new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this));
        }

        public bool IsRecord()  // ITraceNode
        {
            return false;
        }

        /// <summary>
        /// The copy wraps a duplicated variable, has no parent, and shares the model and style
        /// references with this node.
        /// </summary>
        internal ITraceNode Duplicate(bool bUniqueBuffer)
        {
            return new VariableNode((ITraceMgrVariable)_traceMgrVariable.Duplicate(), null, _model, _styleColors, _visualizationStyle);
        }

        private RecordSetTreeTableModel _model = null;

        [DefaultSerialization("Variable")]
        [StorageVersion("3.5.2.0")]
        [DefaultDuplication(DuplicationMethod.Duplicate)]
        private TraceMgrVariable _traceMgrVariable;

        private ITreeTableNode _nodeParent = null;

        private ICollection<IVisualizationStyleEntry> _styleColors = null;

        private IVisualizationStyle _visualizationStyle = null;

        public VariableNode()
        {
        }
    }
}
