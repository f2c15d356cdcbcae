using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core;
using System.Text;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// TypeNode-Derived based Implementation of the Visualization tree node
	/// </summary>
	[TypeGuid("{F8DB32FF-BDD5-49E9-9014-6D9A6DEA5D8C}")]
	[StorageVersion("3.3.0.0")]
	public class VisualizationNode : TypeNode, IVisualizationNode4
	{
		[DefaultSerialization("VisuNodeReference")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CloneMe)]
		private string _VisuOld;

		[DefaultSerialization("VisNodeRefs33")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CloneMe)]
		private string _stVisu = null;

		private TypeNodeIDManager _ids = null;
		
		/// <summary>
		/// default constructor
		/// </summary>
		public VisualizationNode()
		{
		}
		
		/// <param name="parent">Parent node</param>
		/// <param name="type">Type of the Node</param>
		/// <param name="stVar">Name of the Var</param>
		/// <param name="ids">manages the TypeNodes IDs</param>
		public VisualizationNode(TypeNode parent, ITypeNodeType type, string stVar, 
			TypeNodeIDManager ids) : base(parent, type, stVar, ids, null)
		{
			_ids=ids;
		}

		public override void AfterDeserialize()
		{
			base.AfterDeserialize();

			// ─ for compatibility with long names of visualizations ──────────────────────────────────────────
			// -> convert long name (e.g. "Application0.Visu.Visualization") to short name (e.g. "Visualization")
			// (filename for serialization in object manager is only using last part of name ("Visuation")
			// but  in old visu object this information is not stored but name of the visu object is always
			// including project and app name
			if (_stVisu == null && _VisuOld != null)
			{
				// Only a name with exactly three dot-separated parts is shortened. For example,
				// "Application0.Visu.Visualization" becomes "Visualization". A name with two or
				// four parts is kept whole.
				string[] aName = _VisuOld.Split('.');
				if (aName.Length == 3)
					_stVisu = aName[2];
				else
					_stVisu = _VisuOld;
			}
		}

		/// <summary>
		/// Old format:  serialized GUID of the visualization. 
		/// </summary>
		[DefaultSerialization("VisuNodeReferenceGuid")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CloneMe)]
		public Guid VisuNodeReferenceGuid
		{
			// The getter always returns Guid.Empty. The setter only reads old data into _VisuOld,
			// and nothing is written back in this form.
			get { return Guid.Empty; }
			set
			{
				// An empty GUID or an object that cannot be found leaves _VisuOld unchanged.
				if (value != Guid.Empty)
				{
					IMetaObjectStub objStub = Utilities.FindMetaObjectStubInAllProjects(value);
					if (objStub != null)
						this._VisuOld = objStub.Name;
				}
			}
		}

		public string ReferencedVisualization
		{
			set
			{
				// AddInputChildren runs only when the name really changes. Assigning the same name
				// again adds no duplicate input children. _VisuOld is cleared in every case, so
				// AfterDeserialize will not overwrite the new name.
				bool bChanged = (value != _stVisu);
				_stVisu = value;
				_VisuOld = null;
				if (bChanged)
					AddInputChildren(-1,Guid.Empty, null, null,0);
			}
			get { return _stVisu; }
		}

		public override void Accept(ITypeNodeVisitor vis) {
			vis.visit(this);
		}

		public override ITypeNode FlatCopy {
			get { 
				VisualizationNode vn = new VisualizationNode();
				vn.ReferencedVisualization = _stVisu;
				return vn;
			}
		}

		protected override void MergeNode(TypeNode tnOld) {
			Debug.Assert(tnOld is VisualizationNode);
			VisualizationNode visNodeOld = (VisualizationNode)tnOld;
			_stVisu = visNodeOld._stVisu;
		}

		protected override void OnBeforeMerge(TypeNode tnOld)
		{
			Debug.Assert(tnOld is VisualizationNode);
			VisualizationNode visNodeOld = (VisualizationNode)tnOld;
			_stVisu = visNodeOld._stVisu;
			// AddInputChildren is called with a null tab table, so only the assignable input
			// children are added. The tab order branch needs a non-null DynamicArrayNode.
			AddInputChildren(-1, Guid.Empty, null, null, 0); // no children yet... (danRefs == null)
		}

		/// <summary>
		/// Sets the referenced visualization and also adds the TypeNodes reflecting the VAR_INPUT of the visualization object.
		/// </summary>
		/// <param name="stVisu">Name of the visualization that should be referenced.</param>
		/// <param name="nProjectHandle">Project-Handle of the project context. -1 for global signature search.</param>
		/// <param name="gdApp">App-GUID of the application context. Empty for global signature search</param>
		/// <param name="visualElem">visual element with parameters</param>
		/// <param name="danReferencesTab">old node tree of visualelement</param>
		/// <param name="iPos">position of the tabordernode in the tree</param>
		internal void SetReferencedVisualization(string stVisu, int nProjectHandle, Guid gdApp, IVisualElem visualElem, 
			DynamicArrayNode danReferencesTab, int iPos)
		{
			bool bChanged = stVisu != _stVisu;
			_stVisu = stVisu;
			_VisuOld = null;
			if (bChanged)
				AddInputChildren(nProjectHandle, gdApp, visualElem, danReferencesTab, iPos);
		}

		private void AddInputChildren(int nProjectHandle, Guid gdApp, IVisualElem visualElem, DynamicArrayNode danReferencesTab, int iPos)
		{			
			if (danReferencesTab != null)
			{
				// If the tab table has no entry at iPos, one child is added. This works only when
				// iPos equals ChildCount. A larger iPos still fails at GetChild.
				if (danReferencesTab.ChildCount <= iPos)
					danReferencesTab.AddChild();

				TypeNode isVisIntChild = (TypeNode)danReferencesTab.GetChild(iPos);
				for (int i = 0; i < isVisIntChild.ChildCount; i++)
				{
					BasicTypeNode bn = isVisIntChild.GetChild(i) as BasicTypeNode;
					if (bn != null)
						bn.Flags |= BasicTypeNodeFlags.IsTabOrderNode;
				}
				// Every basic child of the tab node is flagged IsTabOrderNode before it is
				// attached. FindTabNodeInVisNode recognizes the tab node by this flag on its first
				// child.
				AddChild(isVisIntChild);
			}

			TypeNode[] assignableChild = GetAssignableChildren(nProjectHandle, gdApp);
			foreach (TypeNode t in assignableChild)
			{
				AddChild(t);
			}
		}

		private TypeNode[] GetAssignableChildren(int nProjectHandle, Guid gdApp)
		{
			List<TypeNode> nodeList = new List<TypeNode>();

			// A node created with the default constructor has no ID manager. IDs 0 to 254 are
			// marked as used, so the input nodes built here get IDs of 255 or higher.
			if (_ids == null)
			{
				_ids = new TypeNodeIDManager();
				for (short i = 0; i < 255; i++) // 255 is nSTtdDocument
					_ids.SetIDAlreadyUsed(i);
			}

			int nVisuObjHandle = 0;
			Guid idVisuObj = Guid.Empty;
			ISignature sign = null;
			bool bFound = false;

			// A global signature search is used when there is no project context, or when the
			// given application does not exist in the project. An empty gdApp skips the existence
			// check.
			if (nProjectHandle < 0 || (gdApp != Guid.Empty && !APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApp)))
			{
				sign = LanguageModelUtilities.FindSignatureGlobally(_stVisu + Constants.VISU_FB_EXTENSION);
			}
			else
			{
				IVisualObjectSearchAlgorithms2 search = APEnvironment.CreateVisualizationAlgorithmHelper();
				bFound = search.FindVisualization(_stVisu, nProjectHandle, gdApp, ref nVisuObjHandle, ref idVisuObj);
			}

			// If the project search did not find the visualization, the global signature search is
			// tried as a fallback.
			if (!bFound && sign == null)
			{
				sign = LanguageModelUtilities.FindSignatureGlobally(_stVisu + Constants.VISU_FB_EXTENSION);
			}

			// When there is no compiled signature, the interface is built from the visualization's
			// declaration text. It is wrapped in a dummy FUNCTION_BLOCK header and parsed.
			if (bFound && sign == null)
			{
				IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nVisuObjHandle, idVisuObj);
				Debug.Assert(meta != null);
				Debug.Assert(meta.Object is IVisualObject);
				IVisualObject visu = (IVisualObject)meta.Object;

				StringBuilder sb = new StringBuilder();
				sb.Append("FUNCTION_BLOCK TestPou\n");
				IVisualInterfaceService2 vis = APEnvironment.CreateVisualInterfaceService();
				vis.Initialize(visu);
				sb.Append(vis.GetDeclarationForLanguageModel());
				String visuText = sb.ToString();

				IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(visuText, false, false, true, false);
				scan.AllowMultipleUnderlines = false;
				IParser3 par = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser3;
				sign = par.ParseInterface();
			}

			if (sign != null)
			{
				foreach (IVariable insign in sign.AllInputs)
				{
					TypeNodeType tnType = new TypeNodeType(insign.Type);

					// if it is a struct or an FB and the ExpandFully Attribute is set, don't treat it hierarchically but expand fully
					if ((insign.Type.Class == TypeClass.Structure || insign.Type.Class == TypeClass.FunctionBlockInstance)
						&& insign.HasAttribute("ExpandFully"))
					{
						TypeTreeGenerator gn = new TypeTreeGenerator(null);
						// This attribute is added to this visualization node, not to the expanded
						// root.
						_Attributes.AddAttribute("ExpressionAllowed"); // expanded TypeNodes should already be expressions
						TypeNode tnRoot = gn.CreateTypeNodeByVar(this, insign, null);
						// The recursion stops at BasicTypeNode leaves, so only structured nodes
						// get Editable=False.
						AddImplicitEditableFalse(tnRoot); // children should not be edited directly but as part of the parent.
						tnRoot._Attributes.AttributeConversionDone = true;
						nodeList.Add(tnRoot);
					}
					else
					{
						
						BasicTypeNode node = new BasicTypeNode(this, insign.OrgName, tnType, true, _ids, null);
						// Reference-typed inputs are flagged as expressions, and all other inputs
						// as declarations.
						if (insign.Type is IReferenceType)
							node.Flags |= BasicTypeNodeFlags.IsExpression;
						else
							node.Flags |= BasicTypeNodeFlags.IsDeclaration;

						if (!IsVisuParamNodeVisibleForUser(insign))
							node._Attributes.AddAttribute("Visible", "False"); // special handling for visu parameters
						CopyNecessaryAttributes(insign, node);
						node._Attributes.AttributeConversionDone = true;
						nodeList.Add(node);
					}

				}
			}
			return nodeList.ToArray();
		}

		/// <summary>
		/// Copies necessary attributes from the variable to a node.
		/// Especially , copies the range attributes
		/// </summary>
		/// <param name="var">Variable</param>
		/// <param name="node">Destination Node</param>
		private void CopyNecessaryAttributes(IVariable var, TypeNode node)
		{
			Debug.Assert(var != null);
			Debug.Assert(node != null);

			foreach (string attrib in var.Attributes)
			{
				string value = var.GetAttributeValue(attrib);
				if (VisuParameterAttributes.CopyAttributeToNode(attrib, value))
					node._Attributes.AddAttribute(attrib, value, false);
			}
		}

		private bool IsVisuParamNodeVisibleForUser(IVariable var)
		{
			foreach (string attrib in var.Attributes)
				if (VisuParameterAttributes.IsHidingAttribute(attrib, var.GetAttributeValue(attrib)))
					return false;
			return true;
		}

		private void AddImplicitEditableFalse(TypeNode tnRoot)
		{
			if (tnRoot is BasicTypeNode)
				return;
			tnRoot._Attributes.AddAttribute("Editable", "False");
			foreach(TypeNode t in tnRoot)
				AddImplicitEditableFalse(t);
		}

		/// <summary>
		/// Clones the visualization node including all child nodes.
		/// </summary>
		/// <returns>the clone</returns>
		public override object Clone()
		{
			VisualizationNode ret = new VisualizationNode();
			CloneIntoTypeNode(ret);
			ret._stVisu = CloneHelper.CloneString(this._stVisu);
			ret.AfterClone();
			return ret;
		}


		/// <summary>
		/// This method should be called in order to retrieve a duplicate of the current node with 
		/// all children updated according to the valid language model state in this moment. The prior
		/// state of the input children will be replaced with the new children. The set values for the
		/// inputs will remain intact, if they are still available.
		/// Use at completion/Update time only!
		/// </summary>
		/// <returns>an IVisualizationNode2 which will be the same except for the input children. The input children
		/// will then be the same as if the returned node would be a newly built node with the context of the current
		/// visualization name and the current language model state.</returns>
		public IVisualizationNode2 GetDuplicateWithRecentChildren()
		{
			return GetDuplicateWithRecentChildren(-1, Guid.Empty);

		}

		/// <summary>
		/// Updates the child nodes of the formula parameters tree to the ones of the given IVisualizationNode2 while preserving the
		/// input values of the related visualization element.
		/// </summary>
		/// <param name="accordingNewNode">an IVisualizationNode2 according to the same visualization (called by ReferencedVisualization property) 
		/// but with an updated language model state.
		/// It may for example be extracted directly from a language model Programming Unit containing an FB declaration.</param>
		/// <param name="owningElem">the visual element for which this node is the description node.</param>
		public void UpdateChildren(IVisualizationNode2 accordingNewNode, IVisualElem owningElem)
		{
			// note: no need to remove and add this node because no signature is touched by this process
			// state of visu elem data manager is kept intact
			if (accordingNewNode == null)
				throw new ArgumentNullException("accordingNewNode");
			// The new node must describe the same visualization. Otherwise the copied values would
			// belong to another interface.
			if (accordingNewNode.ReferencedVisualization != this.ReferencedVisualization)
				throw new ArgumentException("accordingNewNode");
			if (owningElem == null)
				throw new ArgumentNullException("owningElem");
			if (_owner == null)
				throw new InvalidOperationException("Unexpected call to IVisualizationNode.UpdateChildren  (_owner not assigned)");
			if (_owner != owningElem)
				throw new InvalidOperationException("Inconsistent call to IVisualizationNode.UpdateChildren");

			// use internal knowledge
			GenericVisualElem ge = (GenericVisualElem)owningElem;
			// remove old children from description relationship
			foreach (TypeNode oldChild in this)
			{
				long key = oldChild.CRCIdNumber;
				IVisualElemMember vem = ge.GetVisualElemMember(key);
				if (vem != null)
					ge.VisualElemMemberList.Remove(vem);
			}
			// get the member relationship between the description tree and the formula parameters tree
			IVisualElemMember vemVisNode = ge.GetVisualElemMember(CRCIdNumber);
			// extract the actual tree root
			TypeNode vemParamRoot = vemVisNode != null ? vemVisNode.Value as TypeNode : null;
			if (vemParamRoot != null)
			{
				// The parameter root is re-parented to this node's parent before it gets the new
				// children, so they are placed under the right path.
				vemParamRoot.Parent = this.Parent;
				vemParamRoot.RemoveAllChilds(); // remove ALL old children now!

				// assign new children
				foreach (TypeNode newChild in accordingNewNode)
				{
					// add new children to formula parameters tree
					vemParamRoot.AddChild(newChild);
					// update indices
					newChild.UpdateCRCIdNumber();
					
					// formula parameters
					IBasicTypeNode ibtn = newChild as IBasicTypeNode;
					if (ibtn != null && ibtn.Value != null)
					{
						// if there was an old formula state, use it now
						IVisualElemMember ivem = ge.GetVisualElemMember(ibtn.CRCIdNumber, string.Empty, true, ibtn.Value);
						// there's a fixed contract with the GetVisualElemMember implementation: 
						// it must return an IVisualElemMember that is in the member relation but we are in trouble
						// if this fails
						Debug.Assert(ivem != null, "vemParamAssignment != null");
						ivem.Value = ibtn.Value;
					}
				}
			}
		}
		/// <summary>
		/// This update method is important when a visualization is renamed - see IVisualElem.RenameVisualization
		/// </summary>
		public void UpdateReferencedVisualization(string stNewName)
		{
			this._stVisu = stNewName;
		}

		private StructuredTypeNode FindTabNodeInVisNode(VisualizationNode visNode)
		{
			for (int i = 0; i < visNode.ChildCount; i++)
			{
				ITypeNode tn = visNode.GetChild(i);
				if (tn is StructuredTypeNode && tn.ChildCount > 0)
				{
					ITypeNode childNode = tn.GetChild(0);
					if (childNode is BasicTypeNode && ((BasicTypeNode)childNode).HasFlag(BasicTypeNodeFlags.IsTabOrderNode))
						return tn as StructuredTypeNode;
				}
			}
			return null;
		}

		/// <summary>
		/// This method should be called in order to retrieve a duplicate of the current node with 
		/// all children updated according to the valid language model state in this moment. The prior
		/// state of the input children will be replaced with the new children. The set values for the
		/// inputs will remain intact, if they are still available.
		/// </summary>
		/// <returns>an IVisualizationNode2 which will be the same except for the input children. The input children
		/// will then be the same as if the returned node would be a newly built node with the context of the current
		/// visualization name and the current language model state.</returns>
		public IVisualizationNode4 GetDuplicateWithRecentChildren(int nProjectHandleContext, Guid gdAppContext)
		{
			// completions (and other operations?) must not have the chance to destroy the model.
			// so this should NEVER call SetReferencedVisualization and thus AddInputChildren on this instance!

			VisualizationNode dupl = (VisualizationNode)Clone();
			// The tab order node is looked up on the clone, not on this instance, so the node is
			// taken from the copy and not from the source tree.
			StructuredTypeNode tabOrder = FindTabNodeInVisNode(dupl);
			// This must run before the tab order node is added back. Otherwise the re-added node
			// would be removed again, or old input children would sit next to the new ones.
			dupl.RemoveAllChilds(); // duplicate most likely has no children, but if so THROW THEM AWAY! (again)
			if (tabOrder != null)
				dupl.AddChild(tabOrder);
			// Setting _stVisu to an empty string makes the name differ from the one passed next,
			// so SetReferencedVisualization sees a change and calls AddInputChildren. Without it
			// the clone keeps the same name and gets no input children.
			dupl._stVisu = ""; // forcing SetRef to ACTUALLY add the children
			// No visual element and no tab table are passed, so only input children are built. The
			// tab order node added above stays as the first child.
			dupl.SetReferencedVisualization(this.ReferencedVisualization, nProjectHandleContext, gdAppContext, null, null, 0);
			return dupl;
		}

		/// <summary>
		/// only used by VisuElem.BuildDescriptionTree to avoid rebuilding the whole node completely (-> siblings might be affected)
		/// NOTE: Duplicated method for public API in visualelem25
		/// </summary>
		/// <param name="accordingNewNode">the new node (may be null?!)</param>
		internal void AssignChildrenForDescriptionTreeCreation(IVisualizationNode2 accordingNewNode)
		{
			// this is only called by VisuElem.BuildDescriptionTree
			// we need to replace the children with the ones from the new node to treat the
			// children of a visu node only created in the same context as if 
			// they were part of a FB-no-instance call
			Debug.Assert(accordingNewNode != null, "accordingNewNode != null");
			this._stVisu = accordingNewNode.ReferencedVisualization;
			// The old children are dropped before the new ones are taken. Each new child gets its
			// CRC id again in its new position.
			this.RemoveAllChilds();
			foreach (TypeNode tnNew in accordingNewNode)
			{
				this.AddChild(tnNew);
				tnNew.UpdateCRCIdNumber();
			}
		}
	}

	/// <summary>
	/// An ITypeNode based implementation of IVisuTypeDescription
	/// </summary>
	[TypeGuid("{4DD6CDBA-BF78-411d-B7DF-AFDA8FF781D3}")]
	[StorageVersion("3.3.0.0")]
	public class TypeNodeTree : GenericObject2, ITypeNodeTree
	{
		[DefaultSerialization("TypeTreeRootNodes")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CloneMe)]
		private TypeNode[] m_RootNodes;

		[DefaultSerialization("TypeTreeName")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CloneMe)]
		private string m_stType;

		public TypeNodeTree() {}
		public TypeNodeTree(ISignature sign) {
			TypeTreeGenerator gen = new TypeTreeGenerator(sign);
			m_RootNodes = gen.BuildTree();
			m_stType = sign.Name;
		}

		#region ITypeNodeTree Members

		public string Name {
			get { return m_stType; }
		}

		public ITypeNode[] TypeNodes {
			get { return m_RootNodes; }
		}

		public void Accept(ITypeNodeVisitor vis) {
			Debug.Assert(m_RootNodes != null);
			foreach (TypeNode tn in m_RootNodes) {
				tn.Accept(vis);
			}
		}

		public void MergeWithLanguageModel(ISignature newRootSign) {
			if (newRootSign == null)
				return;

			TypeTreeGenerator gen = new TypeTreeGenerator(newRootSign);
			TypeNode[] newRootNodes = gen.BuildTree();

			foreach (TypeNode newRootNode in newRootNodes) {
				// A root node counts as the same only when both the name and the type match. Data
				// is merged into the new node, and the old tree is then discarded.
				TypeNode tnEquiv = Utilities.FindEquivalentTypeNodeByNameAndType(m_RootNodes, newRootNode);
				if (tnEquiv != null) {
					// root node of same name AND type has been found, we assume this is the same node
					newRootNode.Merge(tnEquiv);
				}
				// else: no root node of same name AND type has been found, so its a new one and nothing will be merged...
			}
			m_RootNodes = newRootNodes; // we can override the old tree, as we have merged all necessary & supported node data
		}

		#endregion

		#region IDuplicateable Members

		public override object Clone() {
			TypeNodeTree clone = new TypeNodeTree();
			clone.m_stType = CloneHelper.CloneString(m_stType);
			// This throws if m_RootNodes is null, as it is for a tree made with the default
			// constructor before deserialization.
			clone.m_RootNodes = new TypeNode[m_RootNodes.Length];
			for (int i = 0; i < m_RootNodes.Length; i++)
				clone.m_RootNodes[i] = CloneHelper.CloneTypeNode(m_RootNodes[i]);
			clone.AfterClone();
			return clone;
		}

		#endregion

		internal void SetOwner(GenericVisualElem owner) {
			// Ownership is passed on from each root node. This also throws when there are no root
			// nodes.
			foreach (TypeNode root in m_RootNodes)
				root.SetOwner(owner);
		}
	}
}
