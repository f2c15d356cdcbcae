using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Collects one VisualElemMember per node that carries a value or a special attribute. The CRC
    /// id of each node is refreshed before the member is created, so members carry ids matching the
    /// current path.
    /// </summary>
    public class VisualElemMemberListGeneratorVisitor : ITypeNodeVisitor
    {

        #region private fields

        /// <summary>
        /// the VisualElemMemberList store the VisualElemMember, created by visitor.
        /// </summary>
        private VisualElemMemberList _visualElemMemberList = null;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor to Initialize VisualElemMemberListGenerateVisitor.
        /// </summary>
        /// <param name="memberlist">instance of VisualElemMemberList used to store the VisualElemMember created by visitor.</param>
        public VisualElemMemberListGeneratorVisitor(VisualElemMemberList memberlist)
        {
            _visualElemMemberList = memberlist;
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates a new VisualElemMember dependent on the TypeNode.
        /// Therefore it checks special attributes of the TypeNodes..
        /// </summary>
        /// <param name="node"></param>
        public void CreateVisualElemMember(ITypeNode node)
        {
            // At most one member is added per node. The polygon, table and frame branch overwrites
            // an earlier one, so its clone wins over a color, font or basic value.
            VisualElemMember elemMember = null;
            #region Attribute <EditorType>

            //create VisualElemMember for a typenode with EditorType.
            bool adviseExpressionEditor = node.Attributes.HasAttribute("ExpressionAllowed") ? node.Attributes.GetAttributeValue("ExpressionAllowed").Equals("True") : false;
            
            // A color editor is skipped when expressions are allowed for the node. Fonts and other
            // editor types are handled regardless of that flag.
            string editorType = string.Empty;
            if (node.Attributes.HasAttribute("EditorType"))
            {
                editorType = node.Attributes.GetAttributeValue("EditorType");
                if (!adviseExpressionEditor || !(editorType.Equals("Color")))
                {
                    if (editorType.Equals("Color"))
                    {
                        if (node is IBasicTypeNode)
                        {
                            IBasicTypeNode ibTypeNode = node as IBasicTypeNode;
                            // The color is wrapped in an ArrayList so the assign visitor later
                            // reads element 0 as the value. A null color falls back to the
                            // constant 16777215.
                            ArrayList alColorValue = new ArrayList();
                            if (ibTypeNode.Value != null)
                                alColorValue.Add(ibTypeNode.Value); 
                            else
                                alColorValue.Add((UInt32)16777215);

                            elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, alColorValue);
                        }
                    }
                    else if (editorType.Equals("Font"))
                    {
                        if (node is IStructuredTypeNode)
                        {
                            IStructuredTypeNode ibTypeNode = node as IStructuredTypeNode;
                            ArrayList alFontValues = new ArrayList();

                            //if a font with no values, currently all values empty, must not be added.
                            bool bEmptyFont = true;
                            // Only direct children that are BasicTypeNode count. Any null child
                            // value clears bEmptyFont, so a font with a missing entry produces no
                            // member.
                            foreach (ITypeNode tnIterator in node)
                            {
                                if (tnIterator is BasicTypeNode)
                                {
                                    IBasicTypeNode ibTypeNodeIter = tnIterator as IBasicTypeNode;
                                    if (ibTypeNodeIter.Value != null)
                                        alFontValues.Add(ibTypeNodeIter.Value);
                                    else
                                        bEmptyFont = false;
                                }
                            }
                            // A font node with no basic children still yields a member, holding an
                            // empty list.
                            if (bEmptyFont)
                                elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, alFontValues);
                        }
                    }
                }
            }

            #endregion

            //Create normally a VisualElemMember for basic types.
            if (node is BasicTypeNode)
            {
                // A basic node with a null value produces no member here. A member built by the
                // color branch above is kept and not replaced by the raw value.
                IBasicTypeNode ibTypeNodeBasic = node as IBasicTypeNode;

                if (elemMember == null && ibTypeNodeBasic.Value != null)
                    elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, ibTypeNodeBasic.Value);
            }
            
            //Create for polygons and tables elemMembers, because somewhere udpated PolygonPointList and TableColumn and EventHandlerList are cached,
            //so updates vie visual element members needed.
            if (node.Attributes.HasAttribute("PolygonPoints") || node.Attributes.HasAttribute("TableColumns") 
                || node.Attributes.HasAttribute("FrameReferences"))
            {
                // A clone is stored rather than the node itself, so later edits to the live tree
                // do not change the stored member value.
                elemMember = new VisualElemMember(node.CRCIdNumber, node.CompletePath, ((GenericObject)(TypeNode)node).Clone());
            }


            // Nodes matching no rule add nothing, so the list may stay empty.
            if (elemMember != null) _visualElemMemberList.Add(elemMember);

        }

        /// <summary>
        /// Creates a new VisualElemMember dependent on the TypeNode.
        /// Updates the CRC number dependent node's complete path to VisualElemMemberList.
        /// </summary>
        /// <param name="node">the TypeNode, in which the VisualElemMember has to be added.</param>
        public void visit(IBasicTypeNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);

        }
        /// <summary>
        /// Creates a new VisualElemMember dependent on the node.
        /// Updates the CRC number dependent node's complete path to VisualElemMemberList.
        /// </summary>
        /// <param name="node">the TypeNode, in which the VisualElemMember has to be added.</param>
        public void visit(IPointerTypeNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);
            // The parent is handled before its children, so the list is in pre-order of the tree.
            foreach (ITypeNode tn in node)
                tn.Accept((ITypeNodeVisitor)this);
        }
        /// <summary>
        /// Creates a new VisualElemMember dependent on the node.
        /// Updates the CRC number dependent node's complete path to VisualElemMemberList.
        /// </summary>
        /// <param name="node">the TypeNode, in which the VisualElemMember has to be added.</param>
        public void visit(IArrayTypeNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);
            foreach (ITypeNode tn in node)
                tn.Accept((ITypeNodeVisitor)this);
        }
        /// <summary>
        /// Creates a new VisualElemMember dependent on the node.
        /// Updates the CRC number dependent node's complete path to VisualElemMemberList.
        /// </summary>
        /// <param name="node">the TypeNode, in which the VisualElemMember has to be added.</param>
        public void visit(IStructuredTypeNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);
            foreach (ITypeNode tn in node)
                tn.Accept((ITypeNodeVisitor)this);
        }
        /// <summary>
        /// Creates a new VisualElemMember dependent on the node.
        /// Updates the CRC number dependent node's complete path to VisualElemMemberList.
        /// </summary>
        /// <param name="node">the TypeNode, in which the VisualElemMember has to be added.</param>
        public void visit(IDynamicArrayNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);
            foreach (ITypeNode tn in node)
                tn.Accept((ITypeNodeVisitor)this);

        }

        /// <summary>
        /// This follows the same order as the other container visits: refresh the CRC id, create
        /// the member, then recurse into the children.
        /// </summary>
        public void visit(IVisualizationNode node)
        {
            ((TypeNode)node).UpdateCRCIdNumber();
            CreateVisualElemMember(node);
            foreach (ITypeNode tn in node)
                tn.Accept((ITypeNodeVisitor)this);
        }
        #endregion    
    }


}
