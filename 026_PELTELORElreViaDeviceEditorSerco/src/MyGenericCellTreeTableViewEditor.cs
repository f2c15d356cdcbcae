/*
 * Provides one shared editor for tree table value cells. BeginEdit creates a ComboboxValueEditor
 * for cells holding a FixedChoiceAndValueCellTreeTableViewCellData and a TextBox otherwise.
 * AcceptEdit reads the result back from whichever control was created.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Edits a value cell: a cell with possible values in the choice editor, any other cell in a
	/// text box.
	/// </summary>
	internal class MyGenericCellTreeTableViewEditor : ITreeTableViewEditor
	{
		private static ITreeTableViewEditor s_editor = new MyGenericCellTreeTableViewEditor();

		public static ITreeTableViewEditor Editor
		{
			get { return s_editor; }
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (null == node) { throw new ArgumentNullException("node"); }
			object value = node.CellValues[nColumnIndex];
			FixedChoiceAndValueCellTreeTableViewCellData choice = value as FixedChoiceAndValueCellTreeTableViewCellData;
			if (choice != null)
			{
				ComboboxValueEditor editor = new ComboboxValueEditor(choice);
				// Only the location is taken from the cell; the combo editor keeps its own size.
				editor.Location = node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutLabel).Location;
				return editor;
			}
			TextBox textBox = new TextBox();
			textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.WithoutLabel);
			// A null cell value starts with an empty text box.
			textBox.Text = value != null ? value.ToString() : string.Empty;
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			ComboboxValueEditor editor = control as ComboboxValueEditor;
			// Choice cells return the editor's Data object; other cells return the typed text as a
			// string.
			if (editor != null)
				return editor.Data;
			return control.Text;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
