/*
 * Builds the compare tree for a trace manager's variables and records which differences are
 * accepted. GetTree gives each variable titled container nodes holding editable value nodes for
 * color, line type, style, width, point type, min/max warnings and, where available, the
 * visibility variable. Accepted changes collect in the modifications table: plain values directly,
 * whole variables as list insertions or deletions, and a variable's two graph-type nodes only
 * together through AcceptBlock. The _parent link supplies the viewer for parent and child lookups,
 * and Finish applies the table to the object only when committing with pending changes.
 */
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.AssignmentDescription;
using PELTELOR.ElreVia.VisualElem.Trace.Compare.Nodes;
using PELTELOR.ElreVia.VisualElem.Trace.Common;


namespace PELTELOR.ElreVia.VisualElem.Trace.Compare.ContentProvider
{
    /// <summary>
    /// Content provider displaying the trace variable of a trace manager object.
    /// </summary>
    [TypeGuidAttribute( "{6460ACC1-7A18-43FB-A5EC-F6444B61C664}" )]
    internal sealed class TraceMgrVariableDiffContentProvider : IDiffGenericSnippetProvider, IDiffGenericContentProviderBlockAccept
    {
        #region members

        /// <summary>
        /// Set by the enclosing content provider through Parent; the accept operations that need
        /// the viewer record nothing unless it also implements IDiffGenericContentProvider.
        /// </summary>
        private IDiffGenericContentProviderBase _parent;
        /// <summary>
        /// Collects every accepted insertion, deletion and value change until Finish assigns them
        /// to the object; IsDirty reports whether it holds any.
        /// </summary>
        private readonly IDiffGenericModificationsTable _modifications;

        #endregion

        #region Constructor

        public TraceMgrVariableDiffContentProvider()
        {
            _modifications = APEnvironment.CreateDiffModificationsTable();
        }

        #endregion

        #region IDiffGenericSnippetProvider implementation

        /// <summary>
        /// Reference to content provider of the Trace folder
        /// </summary>
        public IDiffGenericContentProviderBase Parent { get { return _parent; } set { _parent = value; } }

        /// <summary>
        /// Build the compare node tree for a trace object.
        /// </summary>
        public IDiffGenericNode GetTree( IObject obj, IDiffGenericSnippetContext ctx )
        {
            // The cast throws InvalidCastException when the context is not a trace-variable
            // context.
            ITraceMgrVariableDiffGenericSnippetContext traceMgrVariablesSnippetContext = (ITraceMgrVariableDiffGenericSnippetContext)ctx;
            ITraceMgrVariable[] traceMgrVariables = traceMgrVariablesSnippetContext.GetVariables();
            // Root of this snippet; it is returned even when the variable array is null or empty,
            // then without children.
            TitledDiffNode traceMgrVariablesNode = new TraceMgrVariablesDiffNode( this );

            // add trace variables to snippet tree
            if( traceMgrVariables != null && traceMgrVariables.Length > 0 )
            {
                for( int i = 0; i < traceMgrVariables.Length; i++ )
                {
                    ITraceMgrVariable2 traceMgrVariable2 = traceMgrVariables[i] as ITraceMgrVariable2;
                    ITraceMgrVariable3 traceMgrVariable3 = traceMgrVariables[i] as ITraceMgrVariable3;
                    ITraceMgrVariable5 traceMgrVariable5 = traceMgrVariables[i] as ITraceMgrVariable5;

                    // One assignment description is created from index i and shared by every value
                    // node below that variable.
                    ITraceMgrVariableAssignmentDescription assignmentDesciption = AssignmentDescriptionFactory.Instance.CreateTraceMgrVariableAssignmentDescription( i );

                    TraceMgrVariableDiffNode traceMgrVariableNode = new TraceMgrVariableDiffNode( this, traceMgrVariables[i], assignmentDesciption, i );
                    // Variable nodes are added in array order, so the child position matches index
                    // i.
                    traceMgrVariablesNode.AddChild( traceMgrVariableNode );

                    TitledDiffNode colorContainerNode = new TitledDiffNode( this, Strings.CompareColor_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    // The stored color is read as a 32-bit ARGB value with alpha in the top byte,
                    // so 0xFF0000FF gives opaque blue; the named style color comes only from
                    // ITraceMgrVariable2 and stays null otherwise.
                    Color color = Color.FromArgb( (int)traceMgrVariables[i].GraphColor );
                    INamedStyleColor styleColor = null;
                    if (traceMgrVariable2 != null)
                        styleColor = traceMgrVariable2.GraphStyleColor;
                    colorContainerNode.AddChild(new ColorEditableDiffNode(this, color, ConfigurationEntry.GraphColor, styleColor, ConfigurationEntry.GraphStyleColor, assignmentDesciption ));

                    //
                    // Style
                    // 
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceLineType_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );

                    // Line type and point type are both built from GraphType and tagged
                    // ATTRIBUTE_GRAPH_TYPE, so CanAcceptSingle refuses them alone and AcceptBlock
                    // accepts them together.
                    LineTypeEditableDiffNode lineTypeNode = new LineTypeEditableDiffNode(
                        this,
                        traceMgrVariables[i].GraphType,
                        assignmentDesciption );
                    lineTypeNode.AddAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE );
                    colorContainerNode.AddChild( lineTypeNode );


                    // LineStyle
                    if( traceMgrVariable5 != null )
                    {
                        // Line style and width come from ITraceMgrVariable5; variables without
                        // that interface get no rows for them.
                        colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceLineStyle_Text, null );
                        traceMgrVariableNode.AddChild( colorContainerNode );
                        colorContainerNode.AddChild( new EditableDiffNode( this, traceMgrVariable5.LineStyle,
                            ConfigurationEntry.LineStyle, assignmentDesciption, Common.Utils.GetIcon(traceMgrVariable5.LineStyle ) ) );
                    }

                    // LineWidth
                    if( traceMgrVariable5 != null )
                    {
                        colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceLineWidth_Text, null );
                        traceMgrVariableNode.AddChild( colorContainerNode );
                        colorContainerNode.AddChild( new EditableDiffNode( this, traceMgrVariable5.LineWidth,
                            ConfigurationEntry.LineWidth, assignmentDesciption, Common.Utils.GetIcon( traceMgrVariable5.LineWidth ) ) );
                    }

                    // PointType
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTracePointType_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );

                    PointTypeEditableDiffNode pointTypeNode = new PointTypeEditableDiffNode(
                        this,
                        traceMgrVariables[i].GraphType,
                        assignmentDesciption );
                    pointTypeNode.AddAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE );
                    colorContainerNode.AddChild( pointTypeNode );


                    //
                    // Supervision
                    //
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceActivateMinimumWarning_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    colorContainerNode.AddChild( new BoolEditableDiffNode( this, traceMgrVariables[i].ActivateMinWarning, ConfigurationEntry.ActivateMinWarning,
                        assignmentDesciption ) );

                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceMinimumWarningThreshold_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    colorContainerNode.AddChild( new EditableDiffNode( this, traceMgrVariables[i].MinWarningArea, ConfigurationEntry.MinWarningArea,
                        assignmentDesciption ) );

                    // ---
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceMinColor_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    color = Color.FromArgb( (int)traceMgrVariables[i].MinColor );
                    // styleColor is overwritten for each of the three colors only when
                    // ITraceMgrVariable2 is present; without it, it stays null for all of them.
                    if (traceMgrVariable2 != null)
                        styleColor = traceMgrVariable2.MinStyleColor;
                    colorContainerNode.AddChild(new ColorEditableDiffNode(this, color, ConfigurationEntry.MinColor, styleColor, ConfigurationEntry.MinStyleColor, assignmentDesciption));

                    // ---
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceActivateMaximumWarning_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    colorContainerNode.AddChild( new BoolEditableDiffNode( this, traceMgrVariables[i].ActivateMaxWarning, ConfigurationEntry.ActivateMaxWarning,
                        assignmentDesciption ) );

                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceMaximumWarningThreshold_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    colorContainerNode.AddChild( new EditableDiffNode( this, traceMgrVariables[i].MaxWarningArea, ConfigurationEntry.MaxWarningArea,
                        assignmentDesciption ) );

                    // ---
                    colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceMaxColor_Text, null );
                    traceMgrVariableNode.AddChild( colorContainerNode );
                    color = Color.FromArgb( (int)traceMgrVariables[i].MaxColor );
                    if (traceMgrVariable2 != null)
                        styleColor = traceMgrVariable2.MaxStyleColor;
                    colorContainerNode.AddChild(new ColorEditableDiffNode(this, color, ConfigurationEntry.MaxColor, styleColor, ConfigurationEntry.MaxStyleColor, assignmentDesciption));

                    //
                    // Visibility
                    //
                    if( traceMgrVariable3 != null )
                    {
                        // The visibility variable row appears only for variables implementing
                        // ITraceMgrVariable3.
                        colorContainerNode = new TitledDiffNode( this, Strings.CompareTraceVisibilityVariable_Text, null );
                        traceMgrVariableNode.AddChild( colorContainerNode );
                        colorContainerNode.AddChild( new EditableDiffNode( this, traceMgrVariable3.VisibilityVariableName,
                            ConfigurationEntry.VisibilityVariableName, assignmentDesciption ) );
                    }
                }
            }

            return traceMgrVariablesNode;
        }

        /// <summary>
        /// Perform changes accepted before.
        /// </summary>
        public void Finish( IObject obj, bool commit )
        {
            // Nothing is written when commit is false or no change was accepted; otherwise the
            // collected modifications are assigned to obj in one call.
            if( !commit || !IsDirty() )
            {
                return;
            }

            _modifications.AssignModifications( obj );
        }

        #endregion

        #region IDiffGenericContentProviderBlockAccept implementation

        /// <summary>
        /// Return if the selection can be accepted on its own.
        /// Variables without value will result in a creation or deletion in or from the variable list respectively only when accepted together with its parent.
        /// Graph type nodes cannot be accepted on their own.
        /// </summary>
        /// <param name="selection">The current selection.</param>
        /// <returns>True if the selection can be accepted on its own or false if it should be accepted in a block.</returns>
        public bool CanAcceptSingle( IDiffGenericNodePair selection )
        {
            // With neither side present, nothing can be accepted.
            if( selection.Left == null && selection.Right == null )
            {
                return false;
            }

            // With one side missing, only a node carrying ATTRIBUTE_VARIABLE_ROOT_NODE qualifies,
            // since accepting it inserts or deletes a whole variable; its child nodes do not.
            if( selection.Left == null && selection.Right != null )
            {
                IDiffGenericNodeWithAttribute rightNode = selection.Right as IDiffGenericNodeWithAttribute;
                if( rightNode != null && rightNode.HasAttribute( EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE ) )
                {
                    return true;
                }

                return false;
            }

            if( selection.Left != null && selection.Right == null )
            {
                IDiffGenericNodeWithAttribute leftNode = selection.Left as IDiffGenericNodeWithAttribute;
                if( leftNode != null && leftNode.HasAttribute( EditableDiffNode.ATTRIBUTE_VARIABLE_ROOT_NODE ) )
                {
                    return true;
                }

                return false;
            }

            // With both sides present, only the left node's attributes are checked; graph-type
            // nodes are left to CanAcceptBlock, which returns true for them.
            IDiffGenericNodeWithAttribute node = selection.Left as IDiffGenericNodeWithAttribute;
            if( node != null && node.HasAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Perform modifications for accepted values.
        /// </summary>
        /// <param name="selection">The selection to be accepted.</param>
        /// <returns>True if the viewer should refresh its views.</returns>
        public bool AcceptSingle( IDiffGenericNodePair selection )
        {
            if( selection.Left == null && selection.Right == null )
            {
                return false;
            }

            // Right side only: the viewer supplies the parent pair, and when its right node is a
            // list and the selection a list member, the member is recorded as an insertion and
            // true asks the viewer to refresh.
            if( selection.Left == null && selection.Right != null )
            {
                IDiffGenericContentProvider traceComareContentProvider = _parent as IDiffGenericContentProvider;

                if( traceComareContentProvider != null )
                {
                    IDiffGenericNodePair parentNodePair = traceComareContentProvider.ParentViewer.GetParentNode( selection.Right );
                    IDiffGenericListNode parentListNode = parentNodePair.Right as IDiffGenericListNode;
                    IDiffGenericListMemberNode listMemberNode = selection.Right as IDiffGenericListMemberNode;

                    if( parentListNode != null && listMemberNode != null )
                    {
                        _modifications.AcceptInsertionToList( parentListNode, listMemberNode );

                        return true;
                    }
                }
            }
            else if( selection.Left != null && selection.Right == null )
            {
                // Left side only: mirror of the insertion case, recording the left member as a
                // deletion from the left list.
                IDiffGenericContentProvider traceComareContentProvider = _parent as IDiffGenericContentProvider;

                if( traceComareContentProvider != null )
                {
                    IDiffGenericNodePair parentNodePair = traceComareContentProvider.ParentViewer.GetParentNode( selection.Left );
                    IDiffGenericListNode parentListNode = parentNodePair.Left as IDiffGenericListNode;
                    IDiffGenericListMemberNode listMemberNode = selection.Left as IDiffGenericListMemberNode;

                    if( parentListNode != null && listMemberNode != null )
                    {
                        _modifications.AcceptDeletionFromList( parentListNode, listMemberNode );

                        return true;
                    }
                }
            }
            else
            {
                // Both sides present: a plain value change, recorded without asking for a refresh,
                // since the method then returns false.
                _modifications.AcceptValueModification( selection );
            }

            // Also reached when _parent is not an IDiffGenericContentProvider or the parent and
            // member node types do not match; nothing is recorded then.
            return false;
        }

        /// <summary>
        /// If modifications are pending.
        /// </summary>
        /// <returns>True if the modification table contains at least one modified value.</returns>
        public bool IsDirty()
        {
            // Finish uses this to skip assigning when nothing was accepted.
            return _modifications.IsDirty();
        }

        /// <summary>
        /// Returns if the selection can be accepted in a block.
        /// Graph type nodes should only be accepted in a block.        
        /// </summary>
        /// <param name="selection">The selection to be accepted.</param>
        /// <returns>True if accept in a block is available.</returns>
        public bool CanAcceptBlock( IDiffGenericNodePair selection )
        {
            // Block accept needs both sides and is offered only when the left node carries
            // ATTRIBUTE_GRAPH_TYPE, the counterpart of CanAcceptSingle refusing such nodes.
            if( selection.Left == null || selection.Right == null )
            {
                return false;
            }

            IDiffGenericNodeWithAttribute node = selection.Left as IDiffGenericNodeWithAttribute;
            if( node != null && node.HasAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get a list of all selections which should be accepted, starting at the root node.
        /// </summary>
        /// <param name="selection">The selection to be accepted.</param>
        /// <returns>Enumeration for selections which should be accepted, in top-down order.</returns>
        public IEnumerable<KeyValuePair<IDiffGenericNodePair, bool>> AcceptBlock( IDiffGenericNodePair selection )
        {
            // The result maps each accepted pair to false; it stays empty when the parent provider
            // or the left node is missing, or the node lacks the graph-type attribute.
            Dictionary<IDiffGenericNodePair, bool> result = new Dictionary<IDiffGenericNodePair, bool>();
            IDiffGenericContentProvider traceComareContentProvider = _parent as IDiffGenericContentProvider;
            IDiffGenericNodeWithAttribute node = selection.Left as IDiffGenericNodeWithAttribute;

            if( traceComareContentProvider != null && node != null && node.HasAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE ) )
            {
                // graph type node is located below a titled node of the variable node - get the variable node!
                IDiffGenericNodePair parentNodePair = traceComareContentProvider.ParentViewer.GetParentNode( selection.Left );
                // Two steps up: the first GetParentNode reaches the titled container and the
                // second the variable node, so the walk below covers both the line-type and the
                // point-type node of that variable.
                parentNodePair = traceComareContentProvider.ParentViewer.GetParentNode( parentNodePair.Left );
                AddNodes( result, parentNodePair, EditableDiffNode.ATTRIBUTE_GRAPH_TYPE, traceComareContentProvider.ParentViewer );
            }

            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Add all child nodes having the specified attribute to the given dictionary and accept them.
        /// </summary>
        /// <param name="htResultNodes">Dictionary to store the children.</param>
        /// <param name="nodePair">The node pair to be processed.</param>
        /// <param name="stAttribute">Attribute to be searched for.</param>
        /// <param name="genericDiffViewer">Viewer to get children from.</param>
        private void AddNodes( Dictionary<IDiffGenericNodePair, bool> htResultNodes, IDiffGenericNodePair nodePair, string stAttribute, IDiffGenericViewer genericDiffViewer )
        {
            // Pre-order walk: a matching pair is added before its children are visited, which
            // gives the top-down order, and it is recorded in the modifications table right away.
            IDiffGenericNodeWithAttribute node = nodePair.Left as IDiffGenericNodeWithAttribute;
            if( node != null && node.HasAttribute( EditableDiffNode.ATTRIBUTE_GRAPH_TYPE ) )
            {
                // Dictionary.Add throws ArgumentException if the same pair is reached twice in one
                // walk.
                htResultNodes.Add( nodePair, false );
                _modifications.AcceptValueModification( nodePair );
            }

            // Recursion covers the whole subtree below the variable node, so its depth follows the
            // depth of that subtree.
            IEnumerable<IDiffGenericNodePair> children = genericDiffViewer.GetChildren( nodePair );
            foreach( IDiffGenericNodePair childsNodePair in children )
            {
                AddNodes( htResultNodes, childsNodePair, stAttribute, genericDiffViewer );
            }
        }

        #endregion
    }
}
