/*
 * Builds the property-grid tree for one visual element and maps between grid nodes, type nodes and
 * stored element members. CreatePropertyTree resets the root node `_sentinel` and two shared
 * lookup tables. It then appends the name, type, id, debug, generic, input and access-rights nodes
 * in that order, and most node builders register their node in `m_htObject2PropertyViewNode` and
 * `m_htPropertyViewItem2TypeNodeId`. GetPropertyViewNode, GetTypeNode and GetVisualElemMember read
 * those tables and fall back to the configured complex inputs, so they only give useful answers
 * after a tree has been built. A rectangle-change handler applies the resulting offset and stretch
 * to the element.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Collections;

using System.Xml;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElem
{
	public partial class GenericVisualElem :
							GenericObject2, 
							IVisualElem20, 
							IVisualElemUndoRedo,
							IVisualElemMemberProvider
	{
		#region PropertyTree
		/// <summary>
		/// This creates the tree that holds all settable properties of the visual element and
		/// allows access to them (i.e. BeginEdit, Validate, EndEdit, Change, ShowTooltip, ReportAction).
		/// </summary>
		private void CreatePropertyTree(bool forDiff)
		{
			// first create dummy-root "sentinel" node holding no object data
			IPropertyViewNodeItemFactory theFactory = APEnvironment.CreatePropertyViewNodeItemFactory();

			// The root gets an empty item of its own and is flagged Invalid when the node supports
			// IPropertyViewNode4, so it carries no element data itself.
			IPropertyViewItem tempPropViewItem = theFactory.CreatePropertyViewItem();
			_sentinel = theFactory.CreatePropertyViewNode(); // Unnamed root node
			if (_sentinel is IPropertyViewNode4)
				((IPropertyViewNode4)_sentinel).AdditionalFlag |= AdditionalFlags.Invalid;

			_sentinel.Item = tempPropViewItem;
			// In diff mode the root item's Tag holds s_DiffPropertyMarker, which marks the whole
			// tree as one built for a diff.
			if (forDiff)
				_sentinel.Item.Tag = s_DiffPropertyMarker;
			// Both tables are cleared before the early return, so a missing description tree
			// leaves an empty root and empty tables; GetVisualElemMember treats an empty object
			// table as "tree not built yet" and rebuilds.
			m_htPropertyViewItem2TypeNodeId.Clear();
			m_htObject2PropertyViewNode.Clear();

			if(OriginalDescriptionTree == null)
				return;

			//Check for target visu light 
			bool bIsTargetVisuLight = false;
			ITargetVisuLight aTVLight = null;
			// Target-visu-light detection needs a primary project and a non-null helper from
			// TryCreateTargetVisuLight; in every other case the flag stays false and the full tree
			// is built.
			if (APEnvironment.Engine.Projects.PrimaryProject!=null)
			{
				int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				// The helper is kept in aTVLight because the filtering branch further down needs
				// the same initialized instance.
				aTVLight = APEnvironment.TryCreateTargetVisuLight();
				if(aTVLight != null)
				{
					aTVLight.Initialize(hProject, _guidOwningObject);
					bIsTargetVisuLight = aTVLight.IsTargetVisuLight();
				}							
			}

			// Append order fixes the initial child order: name (when not target visu light), type,
			// static-optimized info, text and tooltip ids, debug nodes, then the nodes generated
			// from the description tree.
			if(!bIsTargetVisuLight)
				AddNamePropertyViewNode();
			AddTypePropertyViewNodeIfNecessary();

			// read static optimized informations
			AddStaticOptimizedInfoPropertyNode(forDiff);

			AddTextIDTooltipIDPropertyViewNodeIfNecessary(forDiff);

			AddOptionalDebugNodes();
			AddGenericPropertyViewNodes(forDiff);

			// In target-visu-light mode, input configuration, access rights and delegate-supplied
			// nodes are never added; unsupported members are filtered out of what was built
			// instead.
			if(!bIsTargetVisuLight)
			{
				// Input-behaviors is processed, after creation of the common navigation tree
				AddInputPropertyViewNodes(_sentinel, false, forDiff);
				
				AddUserManagementNode();

				// after generic and input properties, ask delegate to add custom properties
				if(_visualElemDelegate != null) 
				{
					// The delegate may hand back a different sub-element table, which replaces
					// `_subElements`; it receives the object-to-node table so its custom nodes can
					// be found by GetPropertyViewNode.
					_subElements = _visualElemDelegate.AfterCreatePropertyTree(_subElements, _guidOwningObject, m_htObject2PropertyViewNode, this as IVisualElem);
				}
			}
			else //Filter not supported elements
			{
				// Filtering only happens when the root supports IPropertyViewNode2; otherwise the
				// tree stays unfiltered.
				if(_sentinel is IPropertyViewNode2)
					RemoveNotSupportedTargetVisuLightMembers(_sentinel as IPropertyViewNode2, aTVLight);						
			}

			// it is necessary to sort the name an type in top of the propertygrid
			int nTempSortDefaultFlag = 0; 
			// The counter starts at zero and is passed by reference so the callee can carry one
			// running value across the whole tree; the explicit SortFlag values set by the
			// builders (10 for name, 20 for type, 21 for static and id nodes, 9000000 for access
			// rights) are what keep those nodes in place.
			ConsiderIndexInDefaultSortFlag(_sentinel as IPropertyViewNode3, ref nTempSortDefaultFlag);
		}
		
		/// <summary>
		/// adds a PropertyViewNode listing the element's type name.
		/// </summary>
		private void AddTypePropertyViewNodeIfNecessary()
		{
			// The node is skipped when the repository has no such type, when it does not implement
			// IVisualElementIdentification6, or when the element is a sub-element member.
			IVisualElementIdentification6 identInformation =
				APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName) as IVisualElementIdentification6;

			// not need for sub-element
			if(identInformation == null || identInformation.SubElementMember  != null)
				return;
			
			IPropertyViewNode aNode = Utilities.CreatePropertyViewNode (
				Strings.ElementType, Strings.ElementType_Desc, string.Empty, 
				PropertyViewAccess.ReadOnly, 
				PropertyViewType.PropertyViewNode_String, 
				identInformation.LocalizedName, "TheElementType");
			// Category uses the same standard category as the name node, so both appear in one
			// group.
			aNode.Item.Category = LocalizedStandardCategory.GetStandardCategory(DescriptionTree);

			// SortFlag 20 puts the type right after the name node (10). Unlike the name node, this
			// node is not entered in either lookup table.
			IPropertyViewNode3 aNode3 = aNode as IPropertyViewNode3;
			if (aNode3 != null)
			{
				aNode3.SetId("TheElementType");
				aNode3.SortFlag = 20;
			}

			_sentinel.AppendChild(aNode);
		}

		private void AddOptionalDebugNodes()
		{
			// Debug nodes exist only in debug mode and are all read-only strings under one "Debug"
			// category node.
			if (OptionHelper.DebugMode)
			{
				IPropertyViewNode rootDebugNode = Utilities.CreatePropertyViewNode
					("Debug", "Information for debugging purposes", "Debug", 
					PropertyViewAccess.ReadOnly, 
					PropertyViewType.PropertyViewNode_Category, null, null);
				
				// Parent links are set explicitly after each AppendChild, as InsertNodeToParent
				// also does.
				_sentinel.AppendChild(rootDebugNode);
				rootDebugNode.ParentNode = _sentinel;
			
				// debug elementGuid
				IPropertyViewNode elementGuidNode = Utilities.CreatePropertyViewNode
					("ElementGuid", null, "Debug", 
					PropertyViewAccess.ReadOnly, 
					PropertyViewType.PropertyViewNode_String, 
					_guidIdentification.ToString(), null);

				rootDebugNode.AppendChild(elementGuidNode);
				elementGuidNode.ParentNode = rootDebugNode;

				// debug owningObjectGuid
				IPropertyViewNode owningGuidNode  = Utilities.CreatePropertyViewNode
					("OwningObjectGuid", null, "Debug", 
					PropertyViewAccess.ReadOnly, 
					PropertyViewType.PropertyViewNode_String, 
					_guidOwningObject.ToString(), null);

				rootDebugNode.AppendChild(owningGuidNode);
				owningGuidNode.ParentNode = rootDebugNode;

				// The text stays "Invalid" when the element is not found in its owner's list, or
				// when any step of the lookup throws (no primary project, unreadable object, owner
				// not an IVisualObject); the empty catch swallows all of these.
				string stInfo = "Invalid";
				try
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(
											APEnvironment.Engine.Projects.PrimaryProject.Handle, _guidOwningObject);

					IVisualObject owningVisualObj = (IVisualObject)metaObject.Object;
					IVisualElemList elems = owningVisualObj.VisualElemList;

					// Linear search by Identification; the index is the element's position when
					// the tree was built, e.g. the third element yields "2".
					for(int i = 0; i < elems.Count; ++i)
					{
						if(elems[i].Identification == Identification)
						{
							stInfo = i.ToString();
							break;
						}
					}
				}
				catch
				{
				}

				IPropertyViewNode elemNumberNode  = Utilities.CreatePropertyViewNode
					("Element Number", 
					"The number of this element in the ElementList of this VisualObject. (May not be up to date if some elements have been deleted!)", 
					"Debug", 
					PropertyViewAccess.ReadOnly, 
					PropertyViewType.PropertyViewNode_String, 
					stInfo, null);

				rootDebugNode.AppendChild(elemNumberNode);
				elemNumberNode.ParentNode = rootDebugNode;
			} // debugging
		}

		/// <summary>
		/// Builds the only editable node added directly here: the element's instance name,
		/// read-write, tagged ElementName.
		/// </summary>
		private void AddNamePropertyViewNode()
		{
			IPropertyViewNodeItemFactory theFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
			
			IPropertyViewItem tempPropViewItem = theFactory.CreatePropertyViewItem();
			System.Diagnostics.Debug.Assert(tempPropViewItem != null);

			IPropertyViewNode aNode = theFactory.CreatePropertyViewNode();
			System.Diagnostics.Debug.Assert(aNode != null);

			// The id is set twice, through IPropertyViewNode3.SetId and through the generic
			// "SetId" call with an XML body of the form Input/Value holding the same name, so both
			// node implementations receive it.
			if((aNode as IPropertyViewNode3) != null)
				((IPropertyViewNode3)aNode).SetId(Strings.PropertyTree_ElementName_Name);

			tempPropViewItem.Name = Strings.PropertyTree_ElementName_Name;
			tempPropViewItem.Description = Strings.PropertyTree_ElementName_Description;
			tempPropViewItem.Access = PropertyViewAccess.ReadWrite;
			tempPropViewItem.Category = LocalizedStandardCategory.GetStandardCategory(DescriptionTree);
			tempPropViewItem.DataObject = InstanceName;
			tempPropViewItem.Tag = PropertyViewItemTag.ElementName;

			aNode.Item = tempPropViewItem;

			if ((aNode as IGenericInterfaceExtensionProvider) != null &&
				((IGenericInterfaceExtensionProvider)aNode).IsFunctionAvailable("SetId"))
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
				xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
				xmlDoc.DocumentElement["Value"].InnerText = tempPropViewItem.Name;

				((IGenericInterfaceExtensionProvider)aNode).CallFunction("SetId", xmlDoc);
			}
				
			if(aNode as IPropertyViewNode3 != null)
				((IPropertyViewNode3)aNode).SortFlag = 10;
			// Like the root, the name node is flagged Invalid when IPropertyViewNode4 is
			// supported.
			if((aNode as IPropertyViewNode4) != null)
				((IPropertyViewNode4)aNode).AdditionalFlag |= AdditionalFlags.Invalid;

			_sentinel.AppendChild(aNode);
			// Keyed by the InstanceName value, so GetPropertyViewNode(InstanceName) finds this
			// node; any later node registered under an equal key replaces this entry.
			m_htObject2PropertyViewNode[InstanceName] = aNode;
			m_htPropertyViewItem2TypeNodeId[aNode.Item] = aNode;
		}

		private void AddStaticOptimizedInfoPropertyNode(bool forDiff)
		{
			// This node exists only in diff trees.
			if (forDiff)
			{
				// The member is found by the CRC32 of the parent path plus
				// "__StaticElementMember"; a missing member or null value yields false, and a
				// present value is expected to be a boxed bool.
				IVisualElemMember staticElemMemb = GetVisualElemMember("__StaticElementMember");

				bool bIsOptimizedAndGenerationSuccessful = false;
				if(staticElemMemb != null && staticElemMemb.Value != null)
					bIsOptimizedAndGenerationSuccessful = (bool)staticElemMemb.Value;

				IPropertyViewNodeItemFactory theFactory = APEnvironment.CreatePropertyViewNodeItemFactory();

				IPropertyViewItem tempPropViewItem = theFactory.CreatePropertyViewItem();
				System.Diagnostics.Debug.Assert(tempPropViewItem != null);

				IPropertyViewNode aNode = theFactory.CreatePropertyViewNode();
				System.Diagnostics.Debug.Assert(aNode != null);

				if((aNode as IPropertyViewNode3) != null)
					((IPropertyViewNode3)aNode).SetId(Strings.PropertyTree_StaticOptimized_Name);

				tempPropViewItem.Name = Strings.PropertyTree_StaticOptimized_Name;
				tempPropViewItem.Description = Strings.PropertyTree_StaticOptimized_Description;
				tempPropViewItem.Access = PropertyViewAccess.ReadOnly;
				tempPropViewItem.Category = "";
				tempPropViewItem.DataObject = bIsOptimizedAndGenerationSuccessful;
				tempPropViewItem.Tag = "StaticOptimizedNode";

				aNode.Item = tempPropViewItem;

				if(aNode as IPropertyViewNode3 != null)
					((IPropertyViewNode3)aNode).SortFlag = 21;

				_sentinel.AppendChild(aNode);
				// The key is the boolean value itself, true or false, so only one such node can be
				// looked up per tree.
				m_htObject2PropertyViewNode[bIsOptimizedAndGenerationSuccessful] = aNode;
				m_htPropertyViewItem2TypeNodeId[aNode.Item] = aNode;
			}
		}


		private void AddTextIDTooltipIDPropertyViewNodeIfNecessary(bool forDiff)
		{
			IPropertyViewNodeItemFactory theFactory = APEnvironment.CreatePropertyViewNodeItemFactory();
			IPropertyViewItem tempPropViewItem = null;

			#region TextId
			// The text-id node appears only when a non-empty id exists, either TextId or, when
			// TextId is empty, the value of the text-id element member.
			string stValue = TextId;

			//Look also for the element member
			IVisualElemMember member = GetVisualElemMember(VisualElemMember.IdIextId);
			if (string.IsNullOrEmpty(stValue) && member != null)
				stValue = member.Value.ToString();
				
			if(!string.IsNullOrEmpty(stValue))
			{
				tempPropViewItem = theFactory.CreatePropertyViewItem();
				System.Diagnostics.Debug.Assert(tempPropViewItem != null);
			
				IPropertyViewNode aNode = theFactory.CreatePropertyViewNode();
				System.Diagnostics.Debug.Assert(aNode != null);

				if((aNode as IPropertyViewNode3) != null)
					((IPropertyViewNode3)aNode).SetId(Strings.PropertyTree_ElementTextID_Name);


				tempPropViewItem.Name = Strings.PropertyTree_ElementTextID_Name;
				tempPropViewItem.Description = Strings.PropertyTree_ElementTextID_Description;
				tempPropViewItem.Access = PropertyViewAccess.ReadOnly;
				tempPropViewItem.Category = "";
				tempPropViewItem.DataObject = stValue;
				tempPropViewItem.Tag = "TextIdNode";

				aNode.Item = tempPropViewItem;

				if ((aNode as IGenericInterfaceExtensionProvider) != null &&
					((IGenericInterfaceExtensionProvider)aNode).IsFunctionAvailable("SetId"))
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
					xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
					xmlDoc.DocumentElement["Value"].InnerText = tempPropViewItem.Name;

					((IGenericInterfaceExtensionProvider)aNode).CallFunction("SetId", xmlDoc);
				}
				
				if(aNode as IPropertyViewNode3 != null)
					((IPropertyViewNode3)aNode).SortFlag = 21;

				_sentinel.AppendChild(aNode);
				// Both id nodes are keyed by their string value, so if the tooltip id equals the
				// text id, the tooltip node replaces the text node in the object table.
				m_htObject2PropertyViewNode[stValue] = aNode;
				m_htPropertyViewItem2TypeNodeId[aNode.Item] = aNode;
			}
			#endregion TextId

			#region TooltipId
			// The tooltip id has no member fallback; an empty TooltipId simply adds no node.
			stValue = TooltipId;
			if(!string.IsNullOrEmpty(stValue))
			{
				tempPropViewItem = theFactory.CreatePropertyViewItem();
				System.Diagnostics.Debug.Assert(tempPropViewItem != null);
			
				IPropertyViewNode aNode = theFactory.CreatePropertyViewNode();
				System.Diagnostics.Debug.Assert(aNode != null);

				if((aNode as IPropertyViewNode3) != null)
					((IPropertyViewNode3)aNode).SetId(Strings.PropertyTree_ElementTooltipID_Name);


				tempPropViewItem.Name = Strings.PropertyTree_ElementTooltipID_Name;
				tempPropViewItem.Description = Strings.PropertyTree_ElementTooltipID_Description;
				tempPropViewItem.Access = PropertyViewAccess.ReadOnly;
				tempPropViewItem.Category = "";
				tempPropViewItem.DataObject = stValue;
				tempPropViewItem.Tag = "TooltipIdNode";

				aNode.Item = tempPropViewItem;

				if ((aNode as IGenericInterfaceExtensionProvider) != null &&
					((IGenericInterfaceExtensionProvider)aNode).IsFunctionAvailable("SetId"))
				{
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
					xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
					xmlDoc.DocumentElement["Value"].InnerText = tempPropViewItem.Name;

					((IGenericInterfaceExtensionProvider)aNode).CallFunction("SetId", xmlDoc);
				}
				
				if(aNode as IPropertyViewNode3 != null)
					((IPropertyViewNode3)aNode).SortFlag = 21;

				_sentinel.AppendChild(aNode);
				m_htObject2PropertyViewNode[stValue] = aNode;
				m_htPropertyViewItem2TypeNodeId[aNode.Item] = aNode;
			}
			#endregion TooltipId
		}

		public void AddInputPropertyViewNodes(IPropertyViewNode theParentNode, 
											  bool bHideSpecialCases,
											  bool forDiff)
		{
			// special case - HideChildByName
			IVisualElementIdentification5 identInformation = 
				APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName) as IVisualElementIdentification5;
			// A HideChildByName attribute whose value contains "m_pInputHandler" as a substring
			// suppresses the whole input section, e.g. a value "x,m_pInputHandler" also matches.
			if (identInformation != null &&
				identInformation.HasAttribute("HideChildByName"))
			{
				string stValue = identInformation.GetAttributeValue("HideChildByName");
				if (!string.IsNullOrEmpty(stValue) && stValue.Contains("m_pInputHandler"))
					return;
			}

			// Runs before the loop below, which iterates `_htConfiguredComplexInputs`.
			CreateComplexInputsIfNeeded();

			// The category node starts detached and is attached to theParentNode only if it ends
			// up with children.
			IPropertyViewNode parentNode =  
				Utilities.CreatePropertyViewNode(Strings.InputsConfiguration, Strings.PropertyNodeInput_Description, "", 
				PropertyViewAccess.ReadOnly, 
				PropertyViewType.PropertyViewNode_Category, 
				null, "InputConfigurationRoot");

			if ((parentNode as IGenericInterfaceExtensionProvider) != null &&
				((IGenericInterfaceExtensionProvider)parentNode).IsFunctionAvailable("SetId"))
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
				xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
				xmlDoc.DocumentElement["Value"].InnerText = parentNode.Item.Name;

				((IGenericInterfaceExtensionProvider)parentNode).CallFunction("SetId", xmlDoc);
			}
			
			// create input/event section
			InputEventHelper inputEventHelper = InputEventHelper.CreateInstance(this);
			// Event nodes go in first, so they precede the complex-input subtrees; the helper
			// registers its nodes in the same two shared tables.
			inputEventHelper.AddPropertyViewNodes(parentNode, inputEventHelper.AvailableEvents,
				m_htObject2PropertyViewNode, m_htPropertyViewItem2TypeNodeId);	

			// create by configuration complex inputs
			ITypeNode[] arrTypeNodes = null;
			// When special cases are hidden, the two capture-related type nodes are made invisible
			// before the input builds its subtree, so the change is already in place when the
			// subtree is built.
			foreach(ComplexInput op in _htConfiguredComplexInputs.Values)
			{
				// Is this a hideable input node?
				if(bHideSpecialCases)
				{
					arrTypeNodes = op.GetTypeNodes();
					if(arrTypeNodes != null && arrTypeNodes.Length > 0)
					{
						for(int i = 0; i < arrTypeNodes.Length; ++i)
						{
							if("bTapOnEnterIfCaptured".Equals(arrTypeNodes[i].Name) ||
								"bToggleOnCapturedUp".Equals(arrTypeNodes[i].Name))
							{
								Utilities.SetNodeVisible(arrTypeNodes[i], false);
							}
						}
					}
				}

				op.CreatePropertyTree(parentNode, _guidOwningObject, this, forDiff);
			}			
		
			//Insert, if anything is beneath
			if(parentNode.ChildCount > 0)
			{
				// The keyboard-usage node is added only to a non-empty section, so it never makes
				// an otherwise empty input section appear.
				AddKeyboardUsageNode(parentNode);
				InsertNodeToParent(theParentNode, parentNode);
			}

			// update category of parentNode to contain all of its childs
			IPropertyViewNode2 parentNode2 = parentNode as IPropertyViewNode2;
			// The category is recomputed from all children even when the section was not attached.
			if(parentNode2 != null)
				parentNode.Item.Category = PropertyTreeUtilities.GetCategoryCombinationOfAllChildren(parentNode2);
		}
		
		public void AddUserManagementNode()
		{
			// Without visualization user management for this type and owner, no access-rights node
			// is added.
			if(!Utilities.VisuUsermanagementExists(_stTypeName, OwningObjectGuid, false))
				return;

			UserManagementTag ctag = new UserManagementTag(_guidOwningObject);

			// The rights list read here is both the node's displayed value and the wrapper's data.
			ArrayList arrAccessRights = UserManagementAccessRights;

			IPropertyViewNode nodeDummy = Utilities.CreatePropertyViewNode(
				Strings.AccessRights, Strings.UserMgmt_Description, Strings.Category_Standard, 
				PropertyViewAccess.ReadWrite, 
				PropertyViewType.PropertyViewNode_CustomBrowsable,
				arrAccessRights, ctag);

			// As with the name node, the id is passed via the generic "SetId" call (the item name)
			// and via IPropertyViewNode3.SetId (Strings.AccessRights).
			if ((nodeDummy as IGenericInterfaceExtensionProvider) != null &&
				((IGenericInterfaceExtensionProvider)nodeDummy).IsFunctionAvailable("SetId"))
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
				xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
				xmlDoc.DocumentElement["Value"].InnerText = nodeDummy.Item.Name;

				((IGenericInterfaceExtensionProvider)nodeDummy).CallFunction("SetId", xmlDoc);
			}
			
			IPropertyViewNode3 pvnode3 = nodeDummy as IPropertyViewNode3;
			if(pvnode3 != null)
			{
				pvnode3.SetId(Strings.AccessRights);
				// SortFlag 9000000 sorts the access-rights node after every node with a smaller
				// flag.
				pvnode3.SortFlag = 9000000;
			}

			nodeDummy.Item.ObjectWrapper = new UserManagementPropertyWrapper(arrAccessRights);

			_sentinel.AppendChild(nodeDummy);
			m_htObject2PropertyViewNode[UserManagementAccessRights] = nodeDummy;
			m_htPropertyViewItem2TypeNodeId[nodeDummy.Item] = nodeDummy;
		}

		private void InsertNodeToParent(IPropertyViewNode nodeParent, IPropertyViewNode node)
		{
			// caller garanties not null;
			Debug.Assert(nodeParent != null);
			Debug.Assert(node != null);

			// The parent link is set before appending; callers must pass non-null nodes.
			node.ParentNode = nodeParent;
			nodeParent.AppendChild(node);
		}

		private void AddKeyboardUsageNode(IPropertyViewNode inputsParentNode)
		{
			Debug.Assert(inputsParentNode != null);
			// No hotkey configuration in the editor context means no keyboard-usage node.
			if (_editorContext.HotkeysConfiguration == null)
				return;

			VisualElementHotkeysHelper hotkeyHelper = new VisualElementHotkeysHelper(this, _editorContext.HotkeysConfiguration);
			hotkeyHelper.BuildPropertyNodes(inputsParentNode);
		}

		private void AddGenericPropertyViewNodes(bool forDiff)
		{
			IVisualElementIdentification identInformation =
				APEnvironment.VisualElementRepository.FindInstalledElement(_stTypeName);
			ITypeNodeTree typeTree = DescriptionTree;

			// The visitor walks the description tree and fills the root and both shared tables; it
			// gets the project handle, owner, target constraints, active style and element name to
			// build type-specific nodes.
			PropertyTreeGeneratorVisitor aGenerator = new PropertyTreeGeneratorVisitor(_sentinel, typeTree,
				m_htPropertyViewItem2TypeNodeId, m_htObject2PropertyViewNode,
				ProjectHandleFromEditorContext, _guidOwningObject,
				_editorContext.TargetConstraints, _editorContext.CurrentlyActiveStyle,
				_stName, identInformation as IVisualElementIdentification5, forDiff);
			aGenerator.SetCaller(this);

			// Nodes are hidden before the visitor runs: for "Table" only when a type tree exists,
			// for "ComboBoxTable" in every case.
			if ((typeTree != null && _stName == "Table") || _stName == "ComboBoxTable")
			{
				Table.TreeBuilder.Instance.HideNodes(typeTree, this);
			}

			typeTree.Accept(aGenerator);
		}
		#endregion

		internal void Remove(IVisualElemMember visualElemMember)
		{
			_memberList.Remove(visualElemMember);
			return;
		}

		/// <summary>
		/// Returns null for a null key, a missing key, or an entry that is not itself a
		/// GenericVisualElem, such as a nested table.
		/// </summary>
		internal GenericVisualElem GetSubelement(object key)
		{
			GenericVisualElem subElement = null;

			if (key != null && _subElements.ContainsKey(key))
			{
				// subelement-content is either a direct element or a 
				// hashtable of subelements
				object walk = _subElements[key];
				if (walk is GenericVisualElem)
				{
					subElement = (GenericVisualElem)walk;
				}
			}
			return subElement;
		}

		/// <summary>
		/// Replaces the member list with a new empty one owned by this element; the old list object
		/// is left as it was.
		/// </summary>
		internal void DeleteVisualElemMembers()
		{
			_memberList = new VisualElemMemberList();
			_memberList.SetOwner(this);
		}

		/// <summary>
		/// Gets the visual elem member in this visual elem because of stPathForCRCCalculation. 
		/// This Method calculates the crc auf Crc32 by following:
		///		crc32 = crc32(_stParentPath + stPathForCRCCalculation)
		/// </summary>
		public IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation)
		{
			return GetVisualElemMember(Utilities.CalculateCrc32(_stParentPath + stPathForCRCCalculation), stPathForCRCCalculation, false/*not create*/, null);     
		}

		
		/// <summary>
		/// Gets the visual elem member in this visual elem because of stPathForCRCCalculation. 
		/// This Method calculates the crc auf Crc32 by following:
		///		crc32 = crc32(_stParentPath + stPathForCRCCalculation)
		/// </summary>
		public IVisualElemMember GetVisualElemMember(string stPathForCRCCalculation, bool bCreate, object initValue)
		{
			return GetVisualElemMember(Utilities.CalculateCrc32(_stParentPath + stPathForCRCCalculation), stPathForCRCCalculation, bCreate, initValue);     
		}

		/// <summary>
		/// Gets the visual elem member in this visual elem because of an id.
		/// If bCreate is set to true and the search for the member return null, we create a new one.
		/// (initvalue will set as value in the new member.)
		/// </summary>
		public IVisualElemMember GetVisualElemMember(long id, string stPathForDebuggingPurposesOnly, bool bCreate, object initValue)
		{
			// A found member is returned unchanged, whatever bCreate and initValue say.
			IVisualElemMember visualElemMember = _memberList.GetVisualElemMemberByTypeNodeId(id);
			if (visualElemMember == null)
			{
				if (bCreate)
				{
					// With no initValue the default comes from the property tree. The tree is
					// built first if the object table is empty, then a node registered under the
					// boxed id is looked up; its DataObject becomes the value, else an empty
					// string.
					if (initValue == null)
					{
						if (m_htObject2PropertyViewNode.Count == 0)
							CreatePropertyTree();

						IPropertyViewNode pvn = GetPropertyViewNode((object)id);
						if (pvn == null)
						{
							visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, string.Empty);
						}
						else
						{
							visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, pvn.Item.DataObject);
						}
					}
					else
						visualElemMember = new VisualElemMember(id, _stParentPath + stPathForDebuggingPurposesOnly, initValue);

					if(visualElemMember != null)
					{
						// The new member is stored so the next lookup with the same id returns it
						// instead of creating another.
						_memberList.Add(visualElemMember);
					}
				}
			}
			return visualElemMember;
		}

		/// <summary>
		/// PropViewNodeOrObj: can also be an ITypeNode
		/// </summary>
		public object GetPropertyNodeAsObject(object obj)
		{
			return GetPropertyViewNode(obj);
		}

		/// <summary>
		/// Null gives null. Otherwise the element's own table is searched first, then each
		/// configured complex input in turn, and the first node found wins.
		/// </summary>
		public IPropertyViewNode GetPropertyViewNode(object obj)
		{
			if(obj == null)
				return null;

			IPropertyViewNode pv = (IPropertyViewNode)m_htObject2PropertyViewNode[obj];
			if(pv != null)
				return pv;

			ComplexInput[] arrComplexInput = ConfiguredComplexInputs;
			foreach(ComplexInput member in arrComplexInput)
			{
				pv = member.GetPropertyViewNode(obj);
				if(pv!=null)
					return pv;
			}

			return null;
		}

		public ITypeNode GetTypeNodeByObject(object propertyNode)
		{
			// The argument must be null or an IPropertyViewNode; any other type makes the cast
			// throw.
			return GetTypeNode((IPropertyViewNode)propertyNode);
		}

		public ITypeNode GetTypeNode(IPropertyViewNode propertyNode)
		{
			if (propertyNode == null)
				return null;

			ITypeNode typeNode;

			// optimization: fast result for property view nodes, which are in the visual element properties tree
			typeNode = m_htPropertyViewItem2TypeNodeId[propertyNode] as ITypeNode;
			if (typeNode != null)
				return typeNode;

			// alternative 1: iterate thru visual elements own properties
			foreach(object key in m_htObject2PropertyViewNode.Keys)
			{
				if (m_htObject2PropertyViewNode[key].Equals(propertyNode) &&
					key is ITypeNode)
				{
					return key as ITypeNode;
				}
			}

			// alternative 2: typeElement is configured as a complex input: retrieve typeElement
			foreach(ComplexInput op in _htConfiguredComplexInputs.Values)
			{
				object o = op.GetTypeNode(propertyNode);
				if(o!=null  &&
					o is ITypeNode)
				{
					return o as ITypeNode;
				}
			}

			// alternative 3: the node and the key may not be identical objects,
			// so compare the ids
			foreach(object key in m_htObject2PropertyViewNode.Keys)
			{
				IPropertyViewNode aNode = m_htObject2PropertyViewNode[key] as IPropertyViewNode;
				if(aNode != null &&
					aNode is IPropertyViewNode3 &&
					propertyNode is IPropertyViewNode3)
				{
					// Ids are compared because a different node object can stand for the same
					// property; an empty id never matches.
					if( ((IPropertyViewNode3)aNode).GetId() == ((IPropertyViewNode3)propertyNode).GetId() &&
						!string.IsNullOrEmpty(((IPropertyViewNode3)aNode).GetId()) &&
						key is ITypeNode)
					{
						return key as ITypeNode;
					}
				}
			}

			return null;
		}

		public IVisualFrameInfo FrameInformation
		{
			get { return _FrameInfo; }
		}

		public bool IsFrame
		{
			// An element is a frame exactly when it has frame information.
			get { return _FrameInfo != null; }
		}

		public object GetAdditionalData(object whichData)
		{
			// Without a delegate there is never additional data, so the result is null.
			object additionalData = null;
			if (_visualElemDelegate != null)
			{
				additionalData = _visualElemDelegate.GetAdditionalData(whichData, this);
			}
			return additionalData;
		}

		public IInputEvent[] InternalInputEvents
		{
			get
			{
				IInputEvent[] arrEvents = null;
				// Without a delegate an empty array is returned rather than null; with one, the
				// delegate's array for the current sub-elements is passed through.
				if (_visualElemDelegate == null)
				{
					arrEvents = new IInputEvent[0];
				}
				else
				{
					arrEvents = _visualElemDelegate.GetInternalInputEvents(_subElements, this as IVisualElem);
				}
				return arrEvents;
			}
		}

        #region Event Handler

        private void OnElementDescriptionChanged(object sender, VisualElementDescriptionChangedEventArgs e)
        {
            // Any description change is treated as a general element change.
            OnElementChanged();
        }

        private void OnRectangleChanged(object sender, VisualElementRectangleChangedEventArgs e)
        {
            int offsetX;
            int offsetY;
            double factorX;
            double factorY;
            bool bStretch_x;
            bool bStretch_y;

            Rectangle newRect = e.NewRectangle;

            // The old rectangle, the new rectangle and the current edit point give the offset, the
            // scale factors and per-axis stretch flags; newRect is passed by reference because it
            // may be adjusted here.
            GetOffsetAndStretch(e.OldRectangle, ref newRect,
                out offsetX, out offsetY, out factorX, out factorY, out bStretch_x, out bStretch_y,
                (GenericVisualElem.VisualElem.RectEditPoint)_veVisualElem.TheModifyPoint);

            // The offset is applied first and only when non-zero; stretching then uses the
            // location of the possibly adjusted new rectangle.
            if (offsetX != 0 || offsetY != 0)
                Offset(offsetX, offsetY);

            Point aPoint = newRect.Location;
            StretchElem(aPoint, factorX, factorY, bStretch_x, bStretch_y);
        }
        #endregion
    }
} // namespace
