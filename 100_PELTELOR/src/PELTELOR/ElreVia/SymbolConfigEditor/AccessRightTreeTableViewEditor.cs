/*
 * Edits an access-right cell of the tree table with a drop-down list. BeginEdit builds a combo box
 * of the accesses allowed by the cell's maximal access and keeps the cell data in its Tag.
 * AcceptEdit reads that Tag back to build the new value, so the shared instance itself holds no
 * state between the two calls.
 */
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>Edits an access cell: a list of the accesses within the cell's maximal access.</summary>
	internal class AccessRightTreeTableViewEditor : ITreeTableViewEditor
	{
		internal static readonly AccessRightTreeTableViewEditor Singleton = new AccessRightTreeTableViewEditor();

		private static readonly SymbolAccess[] CHOICES = new SymbolAccess[] {
			SymbolAccess.None, SymbolAccess.Read, SymbolAccess.Write, SymbolAccess.ReadWrite };

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// A cell that holds anything else ends the edit at once, with no control.
			var data = node.CellValues[nColumnIndex] as SymbolAccessRightsData;
			if (data == null)
			{
				bEditComplete = true;
				return null;
			}
			// A choice is kept only when all of its bits lie within the maximal access.
			var choices = CHOICES.Where(a => (a & data.MaximalAccess) == a).ToArray();
			var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Tag = data };
			foreach (var access in choices)
				comboBox.Items.Add(access);
			// If the current access is not among the choices, nothing is selected, and AcceptEdit
			// then returns the old data unchanged.
			comboBox.SelectedItem = data.Access;
			return comboBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var comboBox = (ComboBox)control;
			var data = (SymbolAccessRightsData)comboBox.Tag;
			if (comboBox.SelectedItem == null)
				return data;
			return new SymbolAccessRightsData((SymbolAccess)comboBox.SelectedItem, data.MaximalAccess);
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}
	}
}
