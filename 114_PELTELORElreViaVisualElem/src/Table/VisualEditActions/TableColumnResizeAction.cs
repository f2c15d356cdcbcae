/*
 * Undo/redo record for one column-width change, produced by the resize handler after a drag ends.
 * Undo and Redo both write a stored width through the same path the handler uses and return the
 * element.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.VisualElem.VisualEditActions;

namespace PELTELOR.ElreVia.VisualElem.Table.VisualEditActions
{
	internal sealed class TableColumnResizeAction : Core.Objects.IUndoableAction
	{
		/// <summary>
		/// The element whose column is resized, the column index, and the widths before and after
		/// the drag.
		/// </summary>
		private GenericVisualElem _visualElem;
		private int _iColIndex;
		private int _iPrevColWidth;
		private int _iNewColWidth;

		internal TableColumnResizeAction(GenericVisualElem visualElem, int iColIndex, int iPrevColWidth, int iNewColWidth)
		{
			_visualElem = visualElem;
			_iColIndex = iColIndex;
			_iPrevColWidth = iPrevColWidth;
			_iNewColWidth = iNewColWidth;
		}

		#region IUndoableAction Members

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public object Undo()
		{
			SetColumnWidth(_iPrevColWidth);
			return _visualElem;
		}

		public object Redo()
		{
			SetColumnWidth(_iNewColWidth);
			return _visualElem;
		}

		public bool Merge(Core.Objects.IUndoableAction action)
		{
			// A merge with a Resize-Action does not make sense because the old value is 
			// lost and cannot be restored.
			return false;
		}

		#endregion

		#region Utils

		/// <summary>
		/// Writes the width to member "Columns.Column.[index].Width" and to the matching node in
		/// the plug-in properties page of the description tree. It then refreshes the property view
		/// item and raises OnElementChanged so the element redraws. The tree node and property view
		/// are updated only when a basic type node is found at that path.
		/// </summary>
		private void SetColumnWidth(int iColWidth)
		{
			StringBuilder path = new StringBuilder();
			path.Append("Columns.Column.[").Append(_iColIndex).Append("].Width");

			string strPath = path.ToString();

			IVisualElemMember colWidthMember = _visualElem.GetVisualElemMember(strPath);
			if(colWidthMember != null)
			{
				colWidthMember.Value = iColWidth;
			}

			ITypeNode[] typeNodes = Utilities.FindTypeNodesByPath(_visualElem.DescriptionTree.TypeNodes[(int) ExtendedPropertyPageIndex.PlugInProperties], strPath);
			if(typeNodes != null && typeNodes.Length > 0 && typeNodes[0] is IBasicTypeNode)
			{
				((IBasicTypeNode) typeNodes[0]).Value = iColWidth;

				PropertyView.IPropertyViewNode propertyViewNode = _visualElem.GetPropertyViewNode(colWidthMember.Id);
				propertyViewNode.Item.DataObject = colWidthMember.Value;
			}

			_visualElem.OnElementChanged();
		}

		#endregion
	}
}
