/*
 * Builds the diff tree for one visual element and provides helpers for the diff trees of visual
 * objects. The VisualElemDiffNode constructor adds a list node for nested elements, built
 * recursively through CreateNodeForElem. It then sorts the element's property nodes by SortFlag,
 * lines them up against the other side's properties with AddConditionalNodes, and turns each into
 * a PropertyDiffNode. The exception is the "Trace" property of trend or runtime trace elements,
 * which is handed to packet and variable snippet providers created by GUID. With bInit set, each
 * side's property list is stored in the content provider under the element key plus the side flag;
 * without it, the opposite side's stored list is read, so both init passes have to run first.
 * AssignModifications walks a finished tree and writes its values back to a visual object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PropertyNode = PELTELOR.ElreVia.PropertyView.IPropertyViewNode3;

namespace PELTELOR.ElreVia.VisualEditor
{
    #region internal class VisualElemDiffNode
    internal sealed class VisualElemDiffNode: IconStringDiffNode, IDiffGenericListMemberNode, IDiffVisualElemSnippetProvider, ITraceMgrPacketDiffGenericContentProvider
    {
        /// <summary>
        /// Set in the constructor only when the element is an IVisualElem6; Id, GetString and
        /// VisualElem read it.
        /// </summary>
        IVisualElem6 _visualElem;
        /// <summary>
        /// Becomes true once any property node reports a critical-node attribute; the constructor
        /// then replaces all children with a single CriticalPropertiesDiffNode.
        /// </summary>
        bool _bHasCriticalNodeAttribute = false;
        /// <summary>
        /// Position within the list that holds this node; it stays -1 until a caller sets it.
        /// </summary>
        int _virtualIndex = -1;

        /// <summary>
        /// Created only for trace or trend elements outside the init pass; while both providers are
        /// null, IsDirty returns false, Finish does nothing and GetPacket returns null.
        /// </summary>
        IDiffGenericSnippetProvider _packetSnippetProvider;
        IDiffGenericSnippetProvider _variableSnippetProvider;
        
        internal VisualElemDiffNode(IDiffGenericContentProviderBase provider,
                                    IDiffGenericModificationsTable modificationsTable,
                                    IVisualObject visualObject,
                                    IVisualElem visualElem, 
                                    Hashtable htImages, bool bInit, bool bLeft)
            : base(provider, "", (Icon)htImages[Utilities.FindTranslatedElementType(visualElem)])
        {
            string stType = Utilities.FindTranslatedElementType(visualElem);
            this.Name = stType;
            IVisualElem6 elem = visualElem as IVisualElem6;
            Debug.Assert(elem!=null, "elem6 != null");
            // Key that identifies the element on both sides: the translated type name followed by
            // the Id, for example "Rectangle" and 7 give "Rectangle7".
            string stElementKey = stType + elem.Id;
            
            if (elem != null)
            {
                _visualElem = elem;
                // Nested elements go under one list node, and CreateNodeForElem builds each child,
                // so element types that are not installed get a placeholder node.
                if ((elem.NestedElements != null) && (elem.NestedElements.Length > 0))
                {
                    VisualElemListDiffNode visualElemListDiffNode = new VisualElemListDiffNode(
                        provider,
                        elem,
                        Strings.Diff_VisualElementList,
                        SystemInstances.Engine.ResourceManager.GetIcon(typeof(Icons), "PELTELOR.ElreVia.VisualEditor.Resources.ShowVisualElemListSmall.ico"));
                    
                    foreach (IVisualElem nestedElem in elem.NestedElements)
                    {
                        visualElemListDiffNode.AddChild(VisualDiffUtilities.CreateNodeForElem(provider, 
                                                                                              modificationsTable, 
                                                                                              visualObject, 
                                                                                              nestedElem, 
                                                                                              htImages, 
                                                                                              bInit, bLeft));
                    }
                    AddChild(visualElemListDiffNode);
                }
            }
            
            visualElem.Repaint = true;

	        int i; 
            
            { 
				// Uses the diff-specific property root when the element provides one.
				PropertyNode propRootNode = GetPropertiesNode(visualElem);
				{ 
					List<PropertyNode> sortedNodes = new List<PropertyNode>(); 
					{ 
						for(i = 0; i < propRootNode.ChildCount; i++) 
						{ 
							sortedNodes.Add(propRootNode.GetChild(i) as PropertyNode);
						} 
						// Sorting by SortFlag puts both sides in the same property order, which
						// lets AddConditionalNodes compare them position by position.
						sortedNodes.Sort(new PropertyNodeComparer()); 
						{ 
							VisualDiffContentProvider visualDiffContentProvider = Provider as VisualDiffContentProvider; 
							{ 
								Hashtable htAdditionalNodes = new Hashtable();
								// After this call, sortedNodes may also contain properties of the
								// other side inserted at matching positions; these are the keys of
								// htAdditionalNodes and are passed to their PropertyDiffNode as
								// additional.
								VisualDiffUtilities.AddConditionalNodes(visualDiffContentProvider,htAdditionalNodes,sortedNodes,stElementKey,bInit,bLeft);
								{ 
	                                // Index path of the current property through nested levels:
	                                // position 0 holds the index of the top-level property, and -1
	                                // marks levels that are not in use. PropertyDiffNode receives
	                                // it by reference.
	                                int[] nodeIndexInParent = { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1};
									{
	                                    int nodeCount = 0;
	                                    foreach (PropertyNode node in sortedNodes)
	                                    {
	                                        // Sets level 0 to the number of default-handled
	                                        // properties seen so far and clears the deeper levels
	                                        // left over from the previous property.
	                                        VisualDiffUtilities.SetIndexInParent(ref nodeIndexInParent, 0, nodeCount);
											
	                                        ITraceMgrPacketContainer packetContainer = null;
	                                        // Only a property whose path is exactly "Trace", on a
	                                        // runtime trace or trend element, yields a packet
	                                        // container; every other property takes the default
	                                        // handling.
	                                        if ((node.Item.Tag != null) && node.Item.Tag is IBasicTypeNode)
	                                        {
	                                            IBasicTypeNode bpNode = node.Item.Tag as IBasicTypeNode;
	                                            if (elem.TypeName == "VisuFbElemRuntimeTrace" && ((ITypeNode)bpNode).CompletePath == "Trace") 
	                                            {
	                                                packetContainer = bpNode.Value as ITraceMgrPacketContainer;
	                                            }
	                                            else if (elem.TypeName == "VisuFbElemTrend" && ((ITypeNode)bpNode).CompletePath == "Trace") 
	                                            {
	                                                packetContainer = bpNode.Value as ITraceMgrPacketContainer;
	                                            }
	                                        }
											
	                                        if (packetContainer != null)
	                                        {
	                                            // In the init pass, a trace property produces no
	                                            // child and does not advance nodeCount.
	                                            if (!bInit)
	                                            {
	                                                ITraceMgrPacketDiffGenericSnippetContext ctx = (ITraceMgrPacketDiffGenericSnippetContext)ComponentManager.Singleton.CreateInstance(VisualDiffContentProvider.GUID_PACKET_SNIPPET_PROVIDER_CONTEXT);
	                                                // For trend elements, the packet snippet hides the
	                                                // runtime buffer, packet, trigger and autostart
	                                                // settings and shows the fixed x-axis distance and
	                                                // the appearance settings.
	                                                if (elem.TypeName == "VisuFbElemTrend")
	                                                {
	                                                    ctx.ShowAdditionalRuntimeBuffer = false;
	                                                    ctx.ShowPacket = false;
	                                                    ctx.ShowTrigger = false;
	                                                    ctx.ShowAutostart = false;
	                                                    ctx.ShowXAxisFixedDistance = true;
	                                                    ctx.ShowAppearanceSettings = true;
	                                                }
	                                                ctx.Packet = packetContainer.Packet;

	                                                _packetSnippetProvider = (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(VisualDiffContentProvider.GUID_PACKET_SNIPPET_PROVIDER);
	                                                _packetSnippetProvider.Parent = visualDiffContentProvider;
	                                                AddChild(_packetSnippetProvider.GetTree(visualObject,ctx));

	                                                // Only runtime trace elements get a variables
	                                                // snippet, built from the packet's variables; trend
	                                                // elements get only the packet snippet.
	                                                if (elem.TypeName == "VisuFbElemRuntimeTrace") 
	                                                {
	                                                    ITraceMgrVariableDiffGenericSnippetContext varCtx = (ITraceMgrVariableDiffGenericSnippetContext)ComponentManager.Singleton.CreateInstance(VisualDiffContentProvider.GUID_VARIABLES_SNIPPET_PROVIDER_CONTEXT);
	                                                    _variableSnippetProvider = (IDiffGenericSnippetProvider)ComponentManager.Singleton.CreateInstance(VisualDiffContentProvider.GUID_VARIABLES_SNIPPET_PROVIDER);
	                                                    varCtx.SetVariables(packetContainer.Packet.Variables);
	                                                    _variableSnippetProvider.Parent = visualDiffContentProvider;
	                                                    AddChild(_variableSnippetProvider.GetTree(visualObject, varCtx));
	                                                }

	                                                // Registers this node with the content provider as
	                                                // an additional snippet provider, which covers
	                                                // IsDirty, Finish and GetPacket.
	                                                visualDiffContentProvider.AddAdditionalSnippetProvider(this);
	                                            }
	                                        }
	                                        else
	                                        {
	                                            // default handling
	                                            PropertyDiffNode propertyNode = new PropertyDiffNode(provider, modificationsTable, node, visualObject, visualElem,
	                                                                  stType, elem.Id, bInit, bLeft,
	                                                                                                 htAdditionalNodes.ContainsKey(node), ref nodeIndexInParent);
	                                            // The critical flag accumulates over all properties
	                                            // and never resets to false.
	                                            _bHasCriticalNodeAttribute = _bHasCriticalNodeAttribute || propertyNode.HasCriticalNodeAttribute;
	                                            // Only property nodes that contain a value node are
	                                            // added. In the init pass their key (type, Id and
	                                            // property name) is also registered with the
	                                            // provider. When a dynamic array node exists, it
	                                            // replaces the property node as the child.
	                                            if(propertyNode.ContainsPropertyValueNode(propertyNode))
	                                            {
	                                                if(bInit && visualDiffContentProvider != null)
	                                                {
	                                                    visualDiffContentProvider.AddElementProperty(stType + elem.Id + node.Item.Name, null);
	                                                }
	                                                if(propertyNode.DynamicArrayNode != null)
	                                                {
	                                                    AddChild(propertyNode.DynamicArrayNode);
	                                                }
	                                                else
	                                                {
	                                                    AddChild(propertyNode);
	                                                }
	                                            }
	                                            // Counts every default-handled property, including
	                                            // those not added as children.
	                                            nodeCount++;
	                                        }
	                                    }
										{
	                                        // The critical case discards every child built so far,
	                                        // including the nested list and snippet trees, and
	                                        // adds one CriticalPropertiesDiffNode that receives
	                                        // this node.
	                                        if(_bHasCriticalNodeAttribute)
	                                        {
	                                            CriticalPropertiesDiffNode criticalPropertiesNode = new
	                                                CriticalPropertiesDiffNode(provider, modificationsTable, this, "Properties");
	                                            _children.Clear();
	                                            AddChild(criticalPropertiesNode);
	                                        }
	                                    }
									}
								}
							}
						}
					}
				}
			}
        }

        internal bool HasCriticalNodeAttribute => _bHasCriticalNodeAttribute;

        /// <summary>
        /// Two element nodes are equal when their display strings match, that is, the base text
        /// plus the Id.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other_)
        {
            VisualElemDiffNode other = other_ as VisualElemDiffNode;
            if (other == null)
            {
                return false;
            }
            return GetString() == other.GetString();
        }

        public override string GetString()
        {
            // The base text is followed by " Id: " and the element's Id, for example " Id: 7".
            return base._string + String.Format(" Id: {0}", _visualElem.Id);
        }

        public int VirtualIndex
        {
            get
            {
                return _virtualIndex;
            }
            set
            {
                _virtualIndex = value;
            }
        }

        internal int Id
        {
            get
            {
                return _visualElem.Id;
            }
        }

        internal IVisualElem6 VisualElem => _visualElem;

        #region IDiffVisualElemSnippetProvider Members

        /// <summary>
        /// Dirty when either snippet provider reports changes; false when neither was created.
        /// </summary>
        public bool IsDirty()
        {
            bool bDirty = false;
            if (_packetSnippetProvider != null)
            {
                bDirty = bDirty || _packetSnippetProvider.IsDirty();
            }
            if(_variableSnippetProvider != null)
            {
                bDirty = bDirty || _variableSnippetProvider.IsDirty();
            }
            return bDirty;
        }

        /// <summary>
        /// Forwards the commit or rollback decision to each snippet provider that exists.
        /// </summary>
        public void Finish(IObject modifiableObject, bool commit)
        {
            if (_packetSnippetProvider != null)
            {
                _packetSnippetProvider.Finish(modifiableObject, commit);
            }
            if (_variableSnippetProvider != null)
            {
                _variableSnippetProvider.Finish(modifiableObject, commit);
            }
        }

        /// <summary>
        /// Finds the element with this node's Id in the given visual object, rather than the
        /// element the node was built from, and returns the packet of its first trace property on a
        /// runtime trace or trend element. Returns null when no packet snippet provider exists or
        /// when no such property is found.
        /// </summary>
        public ITraceMgrPacket GetPacket(IObject modifiableObject)
        {
            if (_packetSnippetProvider != null)
            {
                IVisualObject vo = modifiableObject as IVisualObject;
                Debug.Assert(vo != null, "vo != null");
                IVisualElem visualElem = Utilities.FindElementById(this.Id, vo.VisualElemList);
                PropertyNode propRootNode = GetPropertiesNode(visualElem);
                for (int i = 0; i < propRootNode.ChildCount; i++)
                {
                    IPropertyViewNode node = propRootNode.GetChild(i);
                    ITraceMgrPacketContainer packetContainer = null;
                    if ((node.Item.Tag != null) && node.Item.Tag is IBasicTypeNode)
                    {
                        IBasicTypeNode bpNode = node.Item.Tag as IBasicTypeNode;
                        if (visualElem.TypeName == "VisuFbElemRuntimeTrace" && ((ITypeNode)bpNode).CompletePath == "Trace")
                        {
                            packetContainer = bpNode.Value as ITraceMgrPacketContainer;
                        }
                        else if (visualElem.TypeName == "VisuFbElemTrend" && ((ITypeNode)bpNode).CompletePath == "Trace")
                        {
                            packetContainer = bpNode.Value as ITraceMgrPacketContainer;
                        }
                    }

                    if (packetContainer != null)
                    {
                        return packetContainer.Packet;   
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// IVisualElem18 elements supply a diff-specific property root; other elements fall back to
        /// the general root.
        /// </summary>
        private PropertyView.IPropertyViewNode3 GetPropertiesNode(IVisualElem elem)
        {
            #region Preconditions
            Debug.Assert(elem != null, "elem != null");
            #endregion
            IVisualElem18 vis18Elem = elem as IVisualElem18;
            if (vis18Elem != null)
            {
                return (PropertyView.IPropertyViewNode3)vis18Elem.GetPropertyRootNodeForDiff();
            }

            return (PropertyView.IPropertyViewNode3)elem.GetPropertyRootNode();
        }

        #endregion

        #region IDiffGenericNode Members
        /// <summary>
        /// An element node cannot be accepted on its own, so both accept methods return false.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }

        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            return false;
        }
        #endregion
    }
    #endregion

    /// <summary>
    /// Orders property nodes by ascending SortFlag, and equal flags compare as 0. Example: flags 3
    /// and 1 give 1, so the node with flag 1 sorts first.
    /// </summary>
    public class PropertyNodeComparer : System.Collections.Generic.IComparer<PropertyNode>
    {
        public int Compare(PropertyNode node0, PropertyNode node1)
        {
            #region Preconditions
            System.Diagnostics.Debug.Assert(node0 != null);
            System.Diagnostics.Debug.Assert(node1 != null);
            #endregion

            int comparison = 0;

            int sortFlag0 = node0.SortFlag;
            int sortFlag1 = node1.SortFlag;

            if(sortFlag0 > sortFlag1)
            {
                comparison =1;
            }
            else if(sortFlag0 == sortFlag1)
            {
                comparison = 0;
            }
            else
            {
                comparison = -1;
            }
            return comparison;
        }
    }

    #region static class VisualDiffUtilities
    internal static class VisualDiffUtilities
    {
        /// <summary>
        /// Recursive write-back. A ValueDiffNode assigns its stored value, and an
        /// IDiffVisualNodeWithSimpleValue assigns its value with bUseGivenValue; a node of both
        /// kinds runs both assignments. The children of a PropertyValueNode are not visited, every
        /// other node recurses into its children, and a null node does nothing.
        /// </summary>
        internal static void AssignModifications(IDiffGenericNode node, IVisualObject visualObject, bool bUseGivenValue)
        {
            if (node != null)
            {
                if (node is ValueDiffNode)
                {
                    ValueDiffNode valueDiffNode = node as ValueDiffNode;
                    valueDiffNode.AssignValue(visualObject, valueDiffNode.Value);
                }
                if (node is IDiffVisualNodeWithSimpleValue)
                {
                    IDiffVisualNodeWithSimpleValue visualValue = node as IDiffVisualNodeWithSimpleValue;
                    visualValue.AssignValue(visualObject,visualValue.Value, bUseGivenValue);
                }
                if (!(node is PropertyValueNode))
                {
                    foreach (IDiffGenericNode childNode in node.ChildNodes)
                    {
                        AssignModifications(childNode, visualObject, bUseGivenValue);
                    }
                }
            }
        }

        /// <summary>
        /// Writes iIndex at iPos and resets the following levels to -1 up to the first level that
        /// is already -1, so the path ends at iPos. Example: {2,5,1,-1} with iPos 1 and iIndex 4
        /// becomes {2,4,-1,-1}.
        /// </summary>
        internal static void SetIndexInParent(ref int[] iIndexInParent, int iPos, int iIndex)
        {
            Debug.Assert(iPos < iIndexInParent.Length, "iPos < iIndexInParent.Length");
            iIndexInParent[iPos] = iIndex;
            iPos++;
            while(iPos < iIndexInParent.Length && iIndexInParent[iPos] != -1)
            {
                iIndexInParent[iPos++] = -1;
            }
        }

        /// <summary>
        /// Joins level 0 and the following levels up to the first -1 with underscores, for example
        /// {2,4,-1} gives "2_4".
        /// </summary>
        internal static String GetIndexInParentString(ref int[] iIndexInParent)
        {
            String sResult = "" + iIndexInParent[0];
            int i = 1;
            while(i < iIndexInParent.Length && iIndexInParent[i] != -1)
            {
                sResult = sResult + "_" + iIndexInParent[i++];
            }
            return sResult;
        }

        /// <summary>
        /// In the init pass, stores this side's list under the key with the side flag appended as
        /// text. Otherwise it reads the list stored for the other side and returns if there is
        /// none. Where the other side's property at the same index has a different name and does
        /// not appear later in this list, that property is inserted here and recorded in
        /// htAdditionalNodes. Example: this side [A, C] and the other side [A, B, C] give [A, B,
        /// C], with B marked as additional.
        /// </summary>
        internal static void AddConditionalNodes(VisualDiffContentProvider prov, 
                                                 Hashtable htAdditionalNodes, 
                                                 List<PropertyNode> sortedNodes, 
                                                 string stElementKey, 
                                                 bool bInit, bool bLeft)
        {
            if (bInit)
            {
                prov.AddElementProperty(stElementKey + bLeft, sortedNodes);
            }
            else
            {
                List<PropertyNode> oldProps = prov.GetElementProperty(stElementKey + !bLeft) as List<PropertyNode>;
                if (oldProps == null)
                {
                    return;
                }
                for (int i = 0; i < sortedNodes.Count; ++i)
                {
                    PropertyNode curNewProp = sortedNodes[i];
                    PropertyNode inOldPropertyList = null;
                    if (oldProps.Count > i)
                    {
                        inOldPropertyList = oldProps[i];
                    }

                    bool bAddOldNode = true;
                    // Names that match at the same index need no insertion; because inserting
                    // grows the list, the loop also visits the positions after an insert.
                    if (inOldPropertyList != null && curNewProp.Item.Name != inOldPropertyList.Item.Name)
                    {
                        // dont't consider conditional-visible properties, which do exists in the old and and in the new project
                        // => they already match
                        for (int j = i + 1; j < sortedNodes.Count; ++j)
                        {
                            PropertyNode laterNewProp = sortedNodes[j];
                            if (laterNewProp.Item.Name == inOldPropertyList.Item.Name)
                            {
                                bAddOldNode = false;
                                break;
                            }
                        }
                        if (bAddOldNode)
                        {
                            sortedNodes.Insert(i, inOldPropertyList);
                            htAdditionalNodes.Add(inOldPropertyList, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Installed element types get a full element node with properties; any other type gets a
        /// VisualElemNotAvailableDiffNode built from the element alone.
        /// </summary>
        internal static IDiffGenericNode CreateNodeForElem(IDiffGenericContentProviderBase provider,
                                                           IDiffGenericModificationsTable modificationsTable,
                                                           IVisualObject visualObject,
                                                           IVisualElem visualElem, Hashtable htImages,
                                                           bool bInit, bool bLeft)
        {
            if (Common.VisualElementRepository.FindInstalledElement(visualElem.TypeName) != null)
            {
                return new VisualElemDiffNode(provider, modificationsTable, visualObject, visualElem, htImages, bInit, bLeft);
            }
            else
            {
                return new VisualElemNotAvailableDiffNode(provider, visualElem);
            }
        }
    }
    #endregion
}
