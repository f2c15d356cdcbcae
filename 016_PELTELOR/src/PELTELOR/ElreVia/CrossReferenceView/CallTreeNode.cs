using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>
	/// A row of the call tree: a root (the POU or variable the tree is built for) or a caller (an
	/// access to the symbol of its parent row from another POU). The callers of a row are found when
	/// the row above it is expanded.
	/// </summary>
	internal class CallTreeNode : TreeNodeBase
	{
		/// <summary>A root row for the signature (and variable).</summary>
		public CallTreeNode(ISignature6 signature, IVariable4 variable)
		{
			RootSignature = signature;
			RootVariable = variable;
			IsRootNode = true;
		}

		/// <summary>A caller row for the access.</summary>
		public CallTreeNode(ICrossReferenceNode node)
		{
			Node = node;
			IsCaller = true;
		}

		/// <summary>The access of a caller row; null for a root row.</summary>
		public ICrossReferenceNode Node { get; private set; }

		public ISignature6 RootSignature { get; private set; }

		public IVariable4 RootVariable { get; private set; }

		public bool IsRootNode { get; private set; }

		public bool IsCaller { get; private set; }

		/// <summary>Whether the callers of this row have been looked for.</summary>
		internal bool Evaluated { get; set; }

		/// <summary>The signature whose callers are the children of this row: the root's, or the POU that holds the access.</summary>
		internal ISignature6 Signature
		{
			get { return IsRootNode ? RootSignature : Node.Signature as ISignature6; }
		}

		internal CallTreeNode ParentNode
		{
			get { return Parent as CallTreeNode; }
		}

		public override string GetStringValue(int nColumnIndex, bool bForSort)
		{
			switch ((Common.CALLTREE_COLUMN_INDICES)nColumnIndex)
			{
				case Common.CALLTREE_COLUMN_INDICES.NAME:
					if (IsRootNode)
					{
						string stName = RootSignature == null ? string.Empty : RootSignature.OrgName;
						return RootVariable == null || Common.IsImplicitReturnVariable(RootSignature, RootVariable) ? stName : stName + "." + RootVariable.OrgName;
					}
					return Node.Signature == null ? Node.Name ?? string.Empty : Node.Signature.OrgName;
				case Common.CALLTREE_COLUMN_INDICES.LOCATION:
					ISourcePosition position = Node == null || Node.AccessInfo == null ? null : Node.AccessInfo.Position;
					return position == null ? string.Empty : ObjectName(position) + " " + Location(position);
				default:
					return string.Empty;
			}
		}
	}
}
