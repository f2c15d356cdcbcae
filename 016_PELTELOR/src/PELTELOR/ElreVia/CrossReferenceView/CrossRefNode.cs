/*
 * Supplies the cell texts of one cross reference row from an ICrossReferenceNode. Each column
 * reads the node itself, its access info, or the variable behind it, and any missing piece yields
 * an empty string rather than null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	/// <summary>A row of the cross reference view: one access to a symbol; the other accesses of the symbol below its first one.</summary>
	internal class CrossRefNode : TreeNodeBase
	{
		public CrossRefNode(ICrossReferenceNode node)
		{
			Node = node;
		}

		public ICrossReferenceNode Node { get; private set; }

		/// <summary>
		/// A typed wrapper, so that only CrossRefNode rows become children of a row.
		/// </summary>
		internal void AddChildNode(CrossRefNode node)
		{
			base.AddChildNode(node);
		}

		private IVariable Variable
		{
			// Prefers the node's own variable and falls back to the identifier's, so the VARIABLE,
			// ADDRESS and COMMENT columns fill for either kind of node.
			get { return Node.Variable ?? (Node.IdentifierInfo == null ? null : Node.IdentifierInfo.Variable); }
		}

		public override string GetStringValue(int nColumnIndex, bool bForSort)
		{
			ISourcePosition position = Node.AccessInfo == null ? null : Node.AccessInfo.Position;
			switch ((Common.COLUMN_INDEXES)nColumnIndex)
			{
				case Common.COLUMN_INDEXES.NAME:
					return Node.Name ?? string.Empty;
				case Common.COLUMN_INDEXES.POU:
					return Node.Signature == null ? string.Empty : Node.Signature.OrgName;
				case Common.COLUMN_INDEXES.VARIABLE:
					return Variable == null ? string.Empty : Variable.OrgName;
				case Common.COLUMN_INDEXES.ACCESS:
					return Node.AccessInfo == null ? string.Empty : Node.AccessInfo.Access.ToString();
				case Common.COLUMN_INDEXES.TYPE:
					// Falls back to the identifier's type only when no variable is found by either
					// route.
					IType type = Variable != null ? Variable.Type : Node.IdentifierInfo == null ? null : Node.IdentifierInfo.Type;
					return type == null ? string.Empty : type.ToString();
				case Common.COLUMN_INDEXES.ADDRESS:
					return Variable == null || Variable.Address == null ? string.Empty : Variable.Address.ToString();
				case Common.COLUMN_INDEXES.LOCATION:
					// For sorting, the position is padded to 20 digits so that text order matches
					// numeric order: 42 becomes 000…042 and sorts before 100. Without a position,
					// the display text is used even for sorting.
					return bForSort && position != null ? position.Position.ToString("D20") : Location(position);
				case Common.COLUMN_INDEXES.OBJECT:
					return ObjectName(position);
				case Common.COLUMN_INDEXES.COMMENT:
					return Variable == null ? string.Empty : Variable.Comment ?? string.Empty;
				default:
					return string.Empty;
			}
		}
	}
}
