using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElem.AlarmTable
{
    /// <summary>
    /// Abstract delegate class to be used as a base for visualization element delegates which
    /// are tabular in some fashion.
    /// </summary>
    abstract class AlarmTablularElemDelegate : IVisualElemDelegate2
    {
        /// <summary>
        /// Default column idenfiers
        /// </summary>
        private static readonly string[] DEFAULT_COLUMN_TYPES 
            = new string[] { "TIMESTAMP_LAST", "MESSAGE" };
        /// <summary>
        /// Default column widths
        /// </summary>
        private static readonly short[] DEFAULT_COLUMN_WIDTHS
            = new short[] { 120, 270 };


        public AlarmTablularElemDelegate()
        {
            // Parameterless constructor * Do not remove! *
        }

        /// <summary>
        /// Returns the default height for the element.
        /// </summary>
        internal abstract int DefaultElementHeight { get; }


        #region IVisualElemDelegate2 Members

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public void AfterCreate(IVisualElemMemberProvider visualElemMemberProvider)
        {
            // NOTE: Initialize ComplexElementCall, otherwise, it would not be generated to the VisuGenerated code!!
            visualElemMemberProvider.GetVisualElemMember("ComplexElementCall", true, " ");

            // Initialize element dimension
            SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iHeight", this.DefaultElementHeight);
            // Every new element starts 450 wide; only the height differs per subclass, 130 for the
            // table and 25 for the banner.
            SetDefaultValue(visualElemMemberProvider, "m_StaticPosition.iWidth", 450);

            // Columns
            ITypeNode columnRootNode = FindColumnRootNode(visualElemMemberProvider);
            // Both lookups may yield null: no node carries the TableColumns attribute, the
            // provider is not a GenericVisualElem, or the root holds no dynamic array. The columns
            // are then left unset.
            IDynamicArrayNode dynamicArrayNode = FindDynamicArrayNode(columnRootNode);
            if (dynamicArrayNode != null)
            {
                // The parent of the column array is registered as a member before any children are
                // added to it.
                SetDefaultValue(visualElemMemberProvider, dynamicArrayNode.Parent.CompletePath, dynamicArrayNode.Parent);

                // Reserve default columns to avoid the 'after insert' notification for each of them.
                dynamicArrayNode.AddChildren(DEFAULT_COLUMN_TYPES.Length);

                // Colmuns default values
                for (int i = 0; i < DEFAULT_COLUMN_TYPES.Length; i++)
                {   
                    // Select in editor
                    string stPath = string.Format("Columns.Column.[{0}].Selected", i);
                    // Only the indices of the default columns are selected, so with two default
                    // types the paths are [0] and [1].
                    SetDefaultValue(visualElemMemberProvider, stPath, true);
                }

                ITypeNode[] nodes;

                // The column setup runs only after AddChildren, because the path-suffix search can
                // only find nodes that already exist. Values are paired with the nodes by
                // position.
                nodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].DataType");
                SetValues(nodes, DEFAULT_COLUMN_TYPES, visualElemMemberProvider);

                // The widths pair by index with the types, so TIMESTAMP_LAST gets 120 and MESSAGE
                // gets 270. The two default arrays must stay the same length.
                nodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].Width");
                SetValues(nodes, DEFAULT_COLUMN_WIDTHS, visualElemMemberProvider);

                nodes = Utilities.FindTypeNodesByPathSuffix(dynamicArrayNode, "].TextAlignment");
                // The value array has a single entry, and SetValues stops at the shorter array.
                // Only the first matching TextAlignment node is set.
                SetValues(nodes, new string[] { "HCENTER" }, visualElemMemberProvider);
            }
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public void AfterDeserialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public Hashtable AfterCreatePropertyTree(
            Hashtable subelements,
            Guid guidOwningObject,
            Hashtable htObject2PropertyViewNode,
            IVisualElem caller)
        {
            return subelements;
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public void BeforeGetSubElements(Hashtable subelements, IVisualElem callingElem)
        {
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate"/>
        /// </summary>
        public bool NeedsAfterSerialize()
        {
            return false; // Not process any type node's value.
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate"/>
        /// </summary>
        public void AfterSerialize(ITypeNodeTree typeNodeTree, IVisualElemMemberProvider visualElemMemberProvider)
        {
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public object GetAdditionalData(
            object whichData,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            return null;
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public IInputEvent[] GetInternalInputEvents(Hashtable subelements, IVisualElem callingElem)
        {
            return null;
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public bool IsSubelementActive(IVisualElem element, IVisualElem subElement)
        {
            return false;
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public void DynamicArrayChildInserted(
            IVisualElemMemberProvider visualElemMemberProvider,
            IDynamicArrayNode dynamicArrayNode,
            ITypeNode child)
        {
            // Set minimum default properties
            ITypeNode[] nodes;

            // This is the fallback for a column added by hand: width 60, an empty title and
            // centred text. Each of these single-value arrays reaches only the first matching
            // node.
            nodes = Utilities.FindTypeNodesByPathSuffix(child, "].Width");
            SetValues(nodes, new short[] { 60 }, visualElemMemberProvider);

            nodes = Utilities.FindTypeNodesByPathSuffix(child, "].Title.pstColumnTitle");
            SetValues(nodes, new string[] { string.Empty }, visualElemMemberProvider);

            nodes = Utilities.FindTypeNodesByPathSuffix(child, "].TextAlignment");
            SetValues(nodes, new string[] { "HCENTER" }, visualElemMemberProvider);
            
            // While an init function will always be executed and the delegate methods of the element
            // will not be executed during initialization, the "PLC Check" would run without any warnings:
            // The element makes itself active in the ReadInputData_, not in the init function..
            // => Here are explictly the "Selected" fields to true
            IVisualElemMember selectedMember = null;
            // Unlike the other settings above, every Selected node found under the child is set to
            // true, not only the first one.
            nodes = Utilities.FindTypeNodesByPathSuffix(child, "].Selected");
            if (nodes != null)
            {	
                for (int i = 0; i < nodes.Length; i++)
                {	
                    if (nodes[i] is IBasicTypeNode)
                    {	
                        IBasicTypeNode basicTypeNode = (IBasicTypeNode) nodes[i];
                        selectedMember = visualElemMemberProvider.GetVisualElemMember(
                            basicTypeNode.CompletePath, true, true);
                        if(selectedMember != null)
                        {
                            selectedMember.Value = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Interface <see cref="IVisualElemDelegate2"/>
        /// </summary>
        public void DynamicArrayChildDeleted(
            IVisualElemMemberProvider visualElemMemberProvider,
            IDynamicArrayNode dynamicArrayNode,
            int iDeleteIndex)
        {
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Sets a default value for a member, creating the member.
        /// </summary>
        /// <param name="visualElemMemberProvider">element that provides the member</param>
        /// <param name="stPath">path of the member to set the value for</param>
        /// <param name="initValue">a value to set</param>
        private void SetDefaultValue(IVisualElemMemberProvider visualElemMemberProvider, string stPath, object initValue)
        {
            // The member is created with initValue as its start value, and Value is then set again
            // so that a member that already existed is overwritten too.
            IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(stPath, true, initValue);
            if (member != null)
            {
                member.Value = initValue;
            }
        }

        /// <summary>
        /// Finds the type node for the columns in the visualization element.
        /// </summary>
        /// <param name="visualElemMemberProvider">element providing members</param>
        /// <returns>null if no match could be found, the type node otherwise</returns>
        private ITypeNode FindColumnRootNode(
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            ITypeNode columnRootNode = null;

            if (visualElemMemberProvider is GenericVisualElem)
            {
                GenericVisualElem genericVisualElem = (GenericVisualElem)visualElemMemberProvider;
                ITypeNodeTree tree = genericVisualElem.DescriptionTree;
                ITypeNode[] nodes = tree.TypeNodes;

                // Find the definition with the appropriate qualifier				  
                bool bFound = false;
                // This is a linear search that stops at the first top-level node with the
                // TableColumns attribute. Any later matching nodes are ignored.
                int j = 0;
                if (nodes != null && nodes.Length != 0)
                {
                    while (!bFound && j < nodes.Length)
                    {
                        if (nodes[j].Attributes.HasAttribute("TableColumns"))
                        {
                            columnRootNode = nodes[j];
                            bFound = true;
                        }
                        else
                        {
                            j++;
                        }
                    }
                }
            }
            return columnRootNode;
        }

        /// <summary>
        /// Finds the dynamic array node.
        /// </summary>
        /// <param name="columnRootNode">root node for searching</param>
        /// <returns>null if no node could be found, the dynamic array node otherwise</returns>
        private IDynamicArrayNode FindDynamicArrayNode(ITypeNode columnRootNode)
        {
            IDynamicArrayNode dynamicArrayNode = null;

            if (columnRootNode != null)
            {
                // Only the direct children of the root are searched, and the first dynamic array
                // found wins.
                foreach (ITypeNode typeNode in columnRootNode)
                {
                    if (typeNode is IDynamicArrayNode)
                    {
                        dynamicArrayNode = (IDynamicArrayNode)typeNode;
                        break;
                    }
                }
            }
            return dynamicArrayNode;
        }

        /// <summary>
        /// Sets a value for multiple nodes
        /// </summary>
        /// <param name="nodes">nodes to set value for</param>
        /// <param name="values">array of values to set, until the node array or the value is exhausted (depending which one contains less)</param>
        /// <param name="visualElemMemberProvider">provides members</param>
        private void SetValues(
            ITypeNode[] nodes,
            object[] values,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (nodes != null)
            {
                // Extra nodes or extra values are ignored. Nodes that are not IBasicTypeNode are
                // skipped, but they still use up their index in the values array.
                int iMinLength = Math.Min(nodes.Length, values.Length);
                for (int i = 0; i < iMinLength; i++)
                {
                    if (nodes[i] is IBasicTypeNode)
                    {
                        IBasicTypeNode node = (IBasicTypeNode)nodes[i];
                        // The value is written both to the type node and to the matching element
                        // member, so the two stay consistent.
                        node.Value = values[i];

                        IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(
                            node.CompletePath, true, values[i]);
                        if (member != null)
                        {
                            member.Value = values[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a value for multiple nodes
        /// </summary>
        /// <param name="nodes">nodes to set value for</param>
        /// <param name="values">array of values to set, until the node array or the value is exhausted (depending which one contains less)</param>
        /// <param name="visualElemMemberProvider">provides members</param>
        private void SetValues(
            ITypeNode[] nodes,
            short[] values,
            IVisualElemMemberProvider visualElemMemberProvider)
        {
            if (nodes != null)
            {
                int iMinLength = Math.Min(nodes.Length, values.Length);
                for (int i = 0; i < iMinLength; i++)
                {
                    if (nodes[i] is IBasicTypeNode)
                    {
                        IBasicTypeNode node = (IBasicTypeNode)nodes[i];

                        IVisualElemMember member = visualElemMemberProvider.GetVisualElemMember(
                            node.CompletePath, true, values[i]);
                        // This overload reads the member before writing the node, the reverse of
                        // the object[] overload. It is the one used for the short width arrays.
                        node.Value = values[i];
                        if (member != null)
                        {
                            member.Value = values[i];
                        }
                    }
                }
            }
        }

        #endregion
    }
}
