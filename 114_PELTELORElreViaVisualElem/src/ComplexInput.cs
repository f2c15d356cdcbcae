using System;
using System.Diagnostics;			// Debug
using System.Xml;					// XmlDocument
using System.Collections;			// ArrayList
using System.Collections.Generic;	// Dictionary
using System.Text;					// StringBuilder

using PELTELOR.ElreVia;					// CompilerVersionMgr
using PELTELOR.ElreVia.Core;				// IGenericInterfaceExtensionProvider
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;		// IPropertyViewNode
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Vestigiality i.e. storage version 3.3.0 compatible
	/// </summary>
	internal static class CompilerVersions
	{
		public static bool GE_3_3_1_0 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0);
			}
		}
		
		public static bool GE_3_3_2_0 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0);
			}
		}

		public static bool GE_34 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
			}
		}

		public static bool GE_34_1 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0);
			}
		}
		
		public static bool GE_34_3 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0);
			}
		}

		/// <summary>
		/// This value is available since 3.4.3.16
		/// </summary>
		/// <remarks>Contains also typo "_V"</remarks>
		internal static bool GE_V34_4 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0);
			}
		}

		internal static bool GE_V35_1 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			}
		}
		
		internal static bool GE_V35_2 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
			}
		}

		internal static bool GE_V35_4 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
			}
		}
		
		internal static bool GE_V35_5 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
			}
		}

		internal static bool GE_V35_6 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
			}
		}

		internal static bool GE_V35_6_20 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20);
			}
		}
		
		internal static bool GE_V35_6_60 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60);
			}
		}
		
		internal static bool GE_V35_7 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
			}
		}

		internal static bool GE_V35_8 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}

		internal static bool GE_V35_9 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0);
			}
		}

		internal static bool GE_V35_11 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
			}
		}
		
		internal static bool GE_V35_11_30 {
			get {
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 30);
			}
		}
	}

	/// <summary>
	/// Provides methods for working with Visual Elements-ComplexInputs.
	/// </summary>
	[TypeGuid("{1DE566F6-72A7-494C-9353-9A418172C96E}")]
	[StorageVersion("3.3.0.0")]
	public class ComplexInput : GenericObject2, IComplexInput4, IComplexInput3, IComplexInput2, IComplexInput
	{
		#region Serializable Attributes
		[DefaultSerialization("DescriptionTree")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private ITypeNodeTree _DescriptionTree;
		private OptimizedTypeNodeTree _optimizedDescriptionTree;
				
		[DefaultSerialization("VisualElemMemberList")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private VisualElemMemberList _memberList;
		
		[DefaultSerialization("SignatureName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stSignName = null;

		[DefaultSerialization("Name")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stName = null;
		
		private string _stNameLocalized = null;

		[DefaultSerialization("Description")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Copy)]
		private string _stDescription = String.Empty;

		private Hashtable _htPropertyItem2TypeNodeId = new Hashtable();
		private Hashtable _htObject2PropertyNode = new Hashtable();

		private string _stDescriptionLocalized = null;

		#endregion

		/// <summary>
		/// Used for deserialization purposes only!
		/// </summary>
		public ComplexInput()
		{
		}

		/// <summary>
		/// Creates a ComplexInput Object without Connection to the PropertyView. This can be used for
		/// accessing the PropertyView at a later point in time.
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public static ComplexInput CreateComplexInput(IVisualElementInputInformation info)
		{
			if(info == null)
				throw new ArgumentNullException("info");
			
			ComplexInput input = new ComplexInput();
			input.Init(info);
			
			// Localized texts are available only through the version 5 information interface;
			// otherwise Name and Description fall back to the stored values.
			IVisualElementInputInformation5 info5 = info as IVisualElementInputInformation5;
			if( info5 != null ) {
				input.UpdateLocalization(info5);
			}
			return input;
		}
		
		internal void UpdateLocalization(IVisualElementInputInformation5 info)
		{
			if(info == null)
				throw new ArgumentNullException("info");

			_stNameLocalized = info.LocalizedName;
			_stDescriptionLocalized = info.Description;
		}

		/// <summary>
		/// Determines whether the ComplexInput has been configured at all
		/// i.e. at least one "Config Element" has any configured property value
		/// </summary>
		/// <remarks>
		/// As a solution for issue 8161 "Image list generation does not
		/// account for configured ComplexInputs" this functionality has
		/// been implemented in the interface method 
		/// </remarks>
		public bool IsConfigured
		{
			get
			{
				if (CompilerVersions.GE_3_3_2_0) {
					IsConfiguredTypeNodeTreeVisitor tnv = new IsConfiguredTypeNodeTreeVisitor();
					// This reloads the optimized tree on every call, replacing any cached
					// instance.
					_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
					if (_optimizedDescriptionTree != null)
						return tnv.IsConfigured(this.DescriptionTree);
				}
				
				for(int i = 0; i < _memberList.Count; i++) {
					IVisualElemMember member = _memberList[i];
					if( member.Value != null && member.Value.ToString().Length > 0 )
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns the PropertyViewNode an object is connected to.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public IPropertyViewNode GetPropertyViewNode(object obj)
		{
			if(obj == null)
				return null;
			
			return (IPropertyViewNode) _htObject2PropertyNode[obj];
		}

		/// <summary>
		/// Returns the TypeNode which is connected to a PropertyViewNode.
		/// </summary>
		/// <param name="propertyNode"></param>
		/// <returns></returns>
		public ITypeNode GetTypeNode(IPropertyViewNode propertyNode)
		{
			if(propertyNode == null)
				return null;

			foreach(object key in _htObject2PropertyNode.Keys)
			{
				if(_htObject2PropertyNode[key].Equals(propertyNode))
				{
					if(key is ITypeNode)
						return key as ITypeNode;
				}
			}
			return null;
		}
		
		internal void InvalidatePropertyView()
		{
			_htObject2PropertyNode.Clear();
			_htPropertyItem2TypeNodeId.Clear();
		}


		public string Name
		{
			get { return _stName; }
		}

		public string Description
		{
			get
			{
				// The localized text is preferred whenever it was set, even if it is empty.
				if(_stDescriptionLocalized != null)
					return _stDescriptionLocalized;
				else
					return _stDescription;
			}
		}

		public string ImplementationName
		{
			get { return _stSignName; }
		}
		
		internal string ImplementationNameInternal
		{
			set
			{
				if( value == null )
					throw new ArgumentNullException("ImplementationNameInternal");
				_stSignName = value;
			}
		}

		public ITypeNodeTree DescriptionTree
		{
			get
			{
				if( _optimizedDescriptionTree == null )
					_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
				
				if( _optimizedDescriptionTree == null ) 
					return null;				
				
				// A new tree is built from the member list on each access, so values read through
				// it reflect _memberList at that moment.
				return _optimizedDescriptionTree.GetTypeNodeTreeByInstance(_memberList, null,
				                                                           VisualTargetType.Unknown, null);				
			}
		}
		
		
		/// <summary>
		/// The TypeNodes that comprise this ComplexInput
		/// </summary>
		/// <remarks>The elements of the returned array are in the order of the static description within the CIs intf xml.<para />
		/// Each element represents one 'Config Item' that exactly correlates with one Element in the CIs memberlist (GetVisualElemMember(i))<para />
		/// Ensure to only read from the returned array i.e. do not modify values in array</remarks>
		internal ITypeNode[] GetTypeNodes()
		{
			if( _optimizedDescriptionTree == null )
				_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(_stSignName);
			
			// This throws if no tree exists for _stSignName, because the null result is not
			// checked here.
			return _optimizedDescriptionTree.TypeNodes;
		}
		
		
		/// <summary>
		/// Creates and appends a member when none exists yet for the id, so this call changes
		/// _memberList. The id is boxed before the property node lookup, so it matches only keys
		/// that are boxed longs.
		/// </summary>
		public IVisualElemMember GetVisualElemMember(long id)
		{
			IVisualElemMember member = _memberList.GetVisualElemMemberByTypeNodeId(id);
			if(member == null)
			{
				IPropertyViewNode propNode = GetPropertyViewNode(id);
				if(propNode != null)
					member = new VisualElemMember(id, propNode.Item.Name, propNode.Item.DataObject);
				else
					member = new VisualElemMember(id, string.Empty, null);
				_memberList.Add(member);
			}
			return member;
		}

		public void CreatePropertyTree(IPropertyViewNode pnRoot, Guid owningObjectGuid, GenericVisualElem caller, bool forDiff)
		{
			// Both maps are cleared first, so entries from a previous tree never map to stale
			// property nodes.
			InvalidatePropertyView();

			// create a node
			IPropertyViewNode pn = Utilities.CreatePropertyViewNode( LocalizedName, Description, "",
			                                                        PropertyViewAccess.ReadOnly, PropertyViewType.NAryStruct, null, null);
			
			// generic setting for development system
			if (pn is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)pn).IsFunctionAvailable("SetId")) {
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.AppendChild(xmlDoc.CreateElement("Input"));
				xmlDoc.DocumentElement.AppendChild(xmlDoc.CreateElement("Value"));
				// Uses the item name of the node just created as its id.
				xmlDoc.DocumentElement["Value"].InnerText = pn.Item.Name;
				((IGenericInterfaceExtensionProvider)pn).CallFunction("SetId", xmlDoc);
			}

			// append node
			pnRoot.AppendChild(pn);
			// The parent is set explicitly in addition to AppendChild.
			pn.ParentNode = pnRoot;

			// generate the tree
			PropertyTreeGeneratorVisitor ptgv = new PropertyTreeGeneratorVisitor(pn, null,
				                                                                 _htPropertyItem2TypeNodeId, _htObject2PropertyNode, caller.ProjectHandleFromEditorContext,
				                                                                 owningObjectGuid, null, null, string.Empty, null, forDiff);
			
			// Every node created for this input is tagged with the element and input name so it
			// can be traced back to them.
			ptgv.TagToSetInAllCreatedNodes = new ComplexInputTag(caller.Identification, _stName);
			ptgv.SetCaller(caller);
			DescriptionTree.Accept(ptgv);
			
			IPropertyViewNode2 pnRoot2 = pn as IPropertyViewNode2;
			if (pnRoot2 != null) {
				// The root takes the combined category of its children. If none is set,
				// "Input|Standard" is assigned to the whole subtree.
				pn.Item.Category = PropertyTreeUtilities.GetCategoryCombinationOfAllChildren(pnRoot2);
				if (String.IsNullOrEmpty(pn.Item.Category))
					PropertyTreeUtilities.AssignCategoryRecursively(pnRoot2, "Input|Standard");
			}
		}


		private object GetTypeNodeId(IPropertyViewNode pn)
		{
			foreach (object obj in _htObject2PropertyNode.Keys)
			{
				IPropertyViewNode node = _htObject2PropertyNode[obj] as IPropertyViewNode;
				if (node != null && node is IPropertyViewNode3 && pn is IPropertyViewNode3) {
					// Matches on the property view node id rather than object identity; an empty
					// id is excluded so that unidentified nodes never match each other.
					if (((IPropertyViewNode3)node).GetId() == ((IPropertyViewNode3)pn).GetId() && !string.IsNullOrEmpty(((IPropertyViewNode3)node).GetId())) {
						return _htPropertyItem2TypeNodeId[node.Item];
					}
				}
			}
			return null;
		}

		public ArrayList PropertiesChanged(object[] changedNodes, ArrayList values)
		{
			int i = 0;
			// One entry is added per changed node, in the same order, so the caller can restore
			// the values on undo.
			ArrayList oldValues = new ArrayList(); // CRN 5638: store old values to return them for possible undo operation

			// CRN 4686: following code performs the handling of changed PV nodes - it accesses _htPropertyItem2TypeNodeId for
			// determination of TypeNodeId from related property item PV node
			// problem: associated PV nodes of a complex input contain a method for CreateChildren which is lazily
			// called by PV upon access to its children; at the second instantiation of the same CIntf this causes duplication of PV
			// nodes and items so within this method several PV nodes point to the same PV item (with same name):
			// due to this GetVisualElemMember(id) delivers the first PV item and we have an incorrect assignment to the VisualElemMember
			// so the first attempt to access the PV nodes of VisualElemMembers instance will re-create the PV node children and perform the mapping
			// correctly (after this the re-build of PV nodes)
			// a better solution would be to avoid recreation of PV node children

			foreach(IPropertyViewNode node in changedNodes)
			{
				object data = values[i];
				// Null when the map has no entry for this item, for example when lazily re-created
				// property nodes carry a different item than the one that was mapped.
				object id = _htPropertyItem2TypeNodeId[node.Item];

				// perform node lookup when we have changed mapping (otherwise normal switch/case)
				if( id == null )
					id = GetTypeNodeId( node );

				if( id != null )
				{
					// The map stores boxed long ids, so this unbox assumes every value put into
					// _htPropertyItem2TypeNodeId is a long.
					long typeNodeId = (long) id;
					IVisualElemMember member = GetVisualElemMember(typeNodeId);
					Debug.Assert(member != null);
					// A null new value is neither applied nor recorded, so oldValues can end up
					// shorter than changedNodes in that case.
					if(member != null && data != null)
					{
						// The previous value is captured before overwriting, so oldValues stays
						// index-aligned with changedNodes for undo.
						oldValues.Add(member.Value); // CRN 5638
						node.Item.DataObject = data;
						member.Value = data;
					}
				}
				else								// CRN 5638: store old value
					oldValues.Add(node.Item.DataObject);

				i++;
			}
			return oldValues;
		}
		
		public string LocalizedName
		{
			get
			{
				if(_stNameLocalized != null)
					return _stNameLocalized;
				else
					return _stName;
			}
		}

		public void CreateMemberListFromDescriptionTree()
		{
			_memberList = new VisualElemMemberList();
			VisualElemMemberListGeneratorVisitor vemlgv = new VisualElemMemberListGeneratorVisitor(_memberList);
			
			// The serialized description tree is converted into the member list and then dropped;
			// from then on the member list holds the values.
			_DescriptionTree.Accept(vemlgv);
			_DescriptionTree = null;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize ();
			
			// Only objects stored with a description tree need conversion; newer ones already
			// carry the member list.
			if (_DescriptionTree != null)
				CreateMemberListFromDescriptionTree();
		}


		internal Hashtable PropertyItem2TypeNodeIdTable
		{
			get
			{
				return _htPropertyItem2TypeNodeId;
			}
			set
			{
				_htPropertyItem2TypeNodeId = value;
			}
		}

		internal Hashtable Object2PropertyNodeTable
		{
			get
			{
				return _htObject2PropertyNode;
			}
			set
			{
				_htObject2PropertyNode = value;
			}
		}

		private void Init(IVisualElementInputInformation info)
		{
			_stSignName = info.TypeName;
			_stName = info.Name;
			_stDescription = info.Description;

			_memberList = new VisualElemMemberList();
			
			// The tree is looked up by type name; it may be null if no tree exists for that type.
			_optimizedDescriptionTree = OptimizedTypeNodeTree.TreeForInput(info.TypeName);
		}
	}

	/// <summary>
	/// Return true when any configuration element has a value or false when none has
	/// </summary>
	/// <remarks>
	/// Since 3.3.2.0
	/// BUT does not consider required configuration before 3.4!!
	/// i.e. ComplexInputs (that have any element set) are considered to be configured already before 3.4
	/// even if their required configuration hasn't been done yet because this is from ElreVia 3.3 where
	/// such required configuration did not exist and thus ComplexInputs with any element set are validated
	/// correctly
	/// </remarks>
	internal class IsConfiguredTypeNodeTreeVisitor : ITypeNodeVisitor
	{
		private bool _isConfigured = false;
		private bool _bAllRequiredConfigured = true;
		
		/// <remarks>When after run of this method <see cref="IsConfigured"/> has value<para />
		/// remains true, then tnt is completely configured i.e. ALL configurable elements<para />
		/// have values assigned</remarks>
		public bool IsConfigured(ITypeNodeTree tnt)
		{
			// The flags are reset so the same visitor can be reused across trees.
			_isConfigured = false;
			_bAllRequiredConfigured = true;
			
			tnt.Accept(this);
			
			// True only if at least one value is set and no required element is missing.
			return _isConfigured && _bAllRequiredConfigured;
		}


		#region ITypeNodeVisitor Members

		public void visit(IVisualizationNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IDynamicArrayNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IBasicTypeNode node)
		{
			bool bHasValue = node.Value != null && node.Value.ToString().Length > 0;
			
			// A missing required value fails the whole check. A required element that has a value
			// also counts as configured.
			if ( node.Attributes.HasAttribute( "RequiredConfiguration" ) && !bHasValue )
				_bAllRequiredConfigured = false;
			else
				_isConfigured |= bHasValue;
		}

		public void visit(IPointerTypeNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IArrayTypeNode node)
		{
			VisitAllChildren(node);
		}

		public void visit(IStructuredTypeNode node)
		{
			VisitAllChildren(node);
		}

		#endregion
		
		private void VisitAllChildren(ITypeNode tn)
		{
			foreach (ITypeNode child in tn)
				child.Accept(this);
		}
	}
	
	/// <summary>
	/// this class identifies a typenode in a VisualElement
	/// </summary>
	internal class ComplexInputTag
	{
		private Guid _gdElem;
		private string _stName;

		public ComplexInputTag(Guid gdVisualElemId, string stComplexInputName)
		{
			_gdElem = gdVisualElemId;
			_stName = stComplexInputName;
		}

		public Guid ElementIdentification
		{
			get { return _gdElem; }
		}

		public string ComplexInputName
		{
			get { return _stName; }
		}
	}
	
	/// <summary>
	/// Provides complex input variable searching functionality
	/// </summary>
	[TypeGuid("{62DF9C81-797C-415E-8A21-3E5BDF5D8BBB}")]
	public sealed class ComplexInputsVariableSearcher : IComplexInputsVariableSearcher
	{
		#region IComplexInputsVariableSearcher Members
		
		public string DetermineReferencedVariable (IBasicTypeNode node,
		                                           IComplexInputsProvider complexInputsProvider,
		                                           uint uiCurrentLanguagemodelVersion)
		{
			string st = null;
			
			if ( NodeHasAttribute(node, CommonAttributes.UseDefaultToggleTapVariable,
			                      uiCurrentLanguagemodelVersion, "UseDefaultToggleTapVariable") ) {
				string stValue = node.Value as string;
				if ( !String.IsNullOrEmpty(stValue) &&
				     (stValue.Equals("<toggle/tap variable>") || stValue.Equals("<NOT toggle/tap variable>") ) ) {
					Dictionary<string, string> complexInputNameToRefVariableName = new Dictionary<string, string>();
					IComplexInput[] cis = complexInputsProvider.DetermineComplexInputs(node);
					if ( cis != null ) {
						for (int j = 0; j < cis.Length; j++) {
							string stRefVar = this.FindConfiguredVariableOfComplexInput(cis[j].DescriptionTree);
							if ( !String.IsNullOrEmpty(stRefVar) ) {
								if ( !complexInputNameToRefVariableName.ContainsKey(cis[j].Name) ) {
									if ( stValue.Equals("<NOT toggle/tap variable>") )
										stRefVar = "NOT " + stRefVar;
									complexInputNameToRefVariableName.Add(cis[j].Name, stRefVar);
								}
							}
						}
					}
					// "Tap" takes priority over "Toggle"; if neither input has a configured
					// variable, the result is an empty string rather than null.
					if ( !complexInputNameToRefVariableName.TryGetValue("Tap", out st) ) {
						if ( !complexInputNameToRefVariableName.TryGetValue("Toggle", out st) ) {
							st = String.Empty;
						}
					}
				}
			}
			else if ( node.Attributes.HasAttribute("FontHeight") ) {
				if (VisualizationProfileVersions.GE_V35_10) {
					IFontSizeObject fontSize = node.Value as IFontSizeObject;
					if( fontSize != null ) {
						if( String.IsNullOrEmpty(fontSize.Expression) )
							st = String.Empty;
						else if( fontSize.Unit == "px" )
							st = fontSize.Expression;
						else
							st = "(" + fontSize.Expression + ")*4/3"; // point to pixel
					}
				}
			}

			return st;
		}
		
		private bool NodeHasAttribute( ITypeNode node, CommonAttributes ca,
		                               uint uiCurrentLanguagemodelVersion, string stAttr )
		{
			ITypeNodeAttributes3 attrs = node.Attributes as ITypeNodeAttributes3;
			if( attrs != null ) {
				bool bAttrValid;
				bool bAttr = attrs.HasAttribute(ca, uiCurrentLanguagemodelVersion, out bAttrValid);
				// The typed attribute lookup is used only when it reports its result as final
				// here; otherwise this falls back to a lookup by attribute name.
				if( !bAttrValid ) {
					return bAttr;
				}
			}
			return node.Attributes.HasAttribute(stAttr);
		}

		#endregion

		private string FindConfiguredVariableOfComplexInput(ITypeNode tn)
		{
			string existingVar = null;
			// A node counts as the referenced variable only when it carries both attributes; if it
			// is not a basic type node, the search continues into its children.
			if ( tn.Attributes.HasAttribute("AddressAssign") && tn.Attributes.HasAttribute("RequiredConfiguration") ) {
				IBasicTypeNode btn = tn as IBasicTypeNode;
				if ( btn != null ) {
					return btn.Value as string;
				}
			}
			int childCount = tn.ChildCount;
			bool bFound = false;
			// Depth-first search: the first non-empty value found in child order wins.
			for (int i = 0; i < childCount && !bFound; i++) {
				existingVar = this.FindConfiguredVariableOfComplexInput(tn.GetChild(i));
				if ( String.IsNullOrEmpty(existingVar) ) {
					continue;
				} else {
					bFound = true;
				}
			}
			return existingVar;
		}

		private string FindConfiguredVariableOfComplexInput(ITypeNodeTree tnt)
		{
			foreach (ITypeNode current in tnt.TypeNodes) {
				string existingVar = this.FindConfiguredVariableOfComplexInput(current);
				if ( !String.IsNullOrEmpty(existingVar) ) {
					return existingVar;
				}
			}
			return null;
		}
	}
}
