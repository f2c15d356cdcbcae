/*
 * Wraps a type node tree taken from the installed visual element repository and hands out
 * per-instance copies of it. The two static lookups find an element or an input by name and return
 * null unless its generic tree is a TypeNodeTree. GetTypeNodeTreeByInstance clones the wrapped
 * tree and binds the element's members into the copy through a visitor. If the visitor met a
 * dynamic array node, it then renumbers the nodes of the copy and of the sub-elements' complex
 * inputs with one shared counter.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Defines functions of a typenode tree wich can be accessed
	/// by an optimized type tree.
	/// </summary>
	public class OptimizedTypeNodeTree : ITypeNodeTree
	{
		/// <summary>
		/// Non-null after construction, because the constructor rejects null; no member replaces it
		/// afterwards.
		/// </summary>
		private TypeNodeTree m_typeNodeTree;

		public static OptimizedTypeNodeTree TreeForElement(string stTypeName)
		{
			PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification vii = 
				APEnvironment.VisualElementRepository.FindInstalledElement(stTypeName);
			if (vii == null)
				return null;
			else
			{
				ITypeNodeTree tree = vii.GenericElementTree;
				// A tree of any other ITypeNodeTree type also yields null, because the wrapper
				// casts to the concrete TypeNodeTree to clone it.
				if (tree == null || !(tree is TypeNodeTree))
					return null;
				else
					return new OptimizedTypeNodeTree((TypeNodeTree) tree);
			}
		}

		public static OptimizedTypeNodeTree TreeForInput(string stInputName)
		{
			PELTELOR.ElreVia.VisualElemRepository.IVisualElementInputInformation vii = 
				APEnvironment.VisualElementRepository.FindInstalledInput(stInputName);
			if (vii == null)
				return null;
			else
			{
				ITypeNodeTree tree = vii.GenericInputTree;
				if (tree == null || !(tree is TypeNodeTree))
					return null;
				else
					return  new OptimizedTypeNodeTree((TypeNodeTree) tree);
			}
		}

		private OptimizedTypeNodeTree(TypeNodeTree tnt)
		{
			if(tnt == null)
				throw new ArgumentNullException("tnt");
			m_typeNodeTree = tnt;
		}
		public string Name
		{
			get
			{
				if(m_typeNodeTree != null)
					return m_typeNodeTree.Name;
				else 
					return string.Empty;
			}
		}

		public ITypeNode[] TypeNodes
		{
			get
			{
				if(m_typeNodeTree != null)
					return m_typeNodeTree.TypeNodes;
				else 
					return null;
			}
		}

		private void AssureUniqueNodeIds(ITypeNode typeNode
			, ref int iNextID
			, bool bUseInvalidtypeNodeID)
		{
			// Setting the flag here affects only this node and its descendants: the flag is passed
			// by value, so siblings and later roots keep the caller's value.
			if (typeNode.Attributes.HasAttribute(TypeNodeIDManager.ATTRIBTE_USE_INVALID_TYPE_NODE_ID))
			{
				bUseInvalidtypeNodeID = true;
			}

			// Flagged nodes get id 0 and use up no number. Numbering is preorder, so root A with
			// children B (flagged, with child C) and D gives A=1, B=0, C=0, D=2.
			if (bUseInvalidtypeNodeID)
			{
				((TypeNode) typeNode).IdNumberUnique = 0;
			}
			else
			{
				((TypeNode) typeNode).IdNumberUnique = (short) iNextID++; 
			}
			for(int i = 0; i < typeNode.ChildCount; i++)
				AssureUniqueNodeIds(typeNode.GetChild(i), ref iNextID
					, bUseInvalidtypeNodeID);
		}

		private void AssureUniqueNodeIds(TypeNodeTree typeNodeTree, IVisualElem visualElem )
		{
			// Numbering starts at 1, and iNextId carries on from the tree's nodes into the
			// sub-elements' complex input nodes, so the ids do not repeat across the two.
			int iNextId = 1;
			bool bInvalid = false;

			foreach(ITypeNode tn in typeNodeTree.TypeNodes)
				AssureUniqueNodeIds(tn, ref iNextId, bInvalid);

			// Sub-elements are reached only when the element implements IVisualElem8; otherwise
			// only the tree's own nodes are renumbered.
			IVisualElem8 visualElem8 = visualElem as IVisualElem8;
			if(visualElem8 != null)
			{
				IVisualElemList visualList = visualElem8.GetSubElements();
				if(visualList != null && 0 < visualList.Count)
				{

					foreach(IVisualElem subElem in visualList)
					{
						IComplexInput[] complexInputs = subElem.InputConfiguration.ComplexInputs;
						foreach(IComplexInput ci in complexInputs)
						{
							// Only concrete ComplexInput instances expose GetTypeNodes, so other
							// IComplexInput implementations are skipped.
							if (ci is ComplexInput)
							{
								ComplexInput compInput = (ComplexInput) ci;
								ITypeNode[] typeNodes = compInput.GetTypeNodes();
								foreach(ITypeNode typeNode in typeNodes)
								{
									AssureUniqueNodeIds(typeNode, ref iNextId, bInvalid);
								}
							}
						}
					}
				}
			}
		}

		public ITypeNodeTree GetTypeNodeTreeByInstance(IVisualElemMemberList elemMemberList, 
														IVisualElem elem,
														VisualTargetType targetType,
														string stPrefix)
		{
			if(m_typeNodeTree != null)
			{
				// The visitor binds members into a clone, and the wrapped tree itself is never
				// handed to it.
				TypeNodeTree tree = (TypeNodeTree) m_typeNodeTree.Clone();

				VisualElemMemberAssignVisitor visitor;
				// A null prefix selects the plain visitor; any other value, even an empty string,
				// selects the prefix variant.
				if(stPrefix == null)
					visitor = new VisualElemMemberAssignVisitor(targetType);
				else
					visitor = new VisualElemMemberAssignVisitorWithPrefix(targetType, stPrefix);

				foreach(VisualElemMember vem in elemMemberList)
				{
					// Each member is linked to elem before it is added. elem may be null, and in
					// that case the renumbering below is skipped.
					vem.ParentElement = elem;

					visitor.AddMember(vem);
				}
				visitor.AssignToTree(tree);

				if (elem != null && visitor.DynamicArrayNodeFound)
				{
					this.AssureUniqueNodeIds(tree, elem);
				}

				return tree;
			}
			else 
				return null;		
		}

		public void Accept(ITypeNodeVisitor vis)
		{
			// Visits the root nodes of a clone of the wrapped tree, in array order.
			ITypeNodeTree tn = (TypeNodeTree)m_typeNodeTree.Clone();
			System.Diagnostics.Debug.Assert(tn.TypeNodes != null);
			foreach(TypeNode node in tn.TypeNodes)
			{
				node.Accept(vis);
			}
		}

		/// <summary>
		/// Unlike Accept, this acts on the wrapped tree itself, so clones made afterwards start
		/// from the merged state.
		/// </summary>
		public void MergeWithLanguageModel(ISignature newRootSign)
		{
			m_typeNodeTree.MergeWithLanguageModel( newRootSign );
		}
	} // OptimizedTypeNodeTree
} // namespace
