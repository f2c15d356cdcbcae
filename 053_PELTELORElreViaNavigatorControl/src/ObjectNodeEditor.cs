using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.NavigatorControl
{
	/// <summary>
	/// Renames an object in place: a text box with the object's name, over its cell; accepting it hands a node
	/// data with the new name to ObjectNode.SetValue, which renames the object.
	/// </summary>
	internal class ObjectNodeEditor : ITreeTableViewEditor
	{
		public static readonly ObjectNodeEditor Singleton = new ObjectNodeEditor();

		private ObjectNodeEditor()
		{
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			bEditComplete = false;
			ObjectNodeData data = node.CellValues[nColumnIndex] as ObjectNodeData;
			// The project row and placeholder rows carry no object and are not renamed.
			if (data == null || data.ObjectGuid == Guid.Empty)
				return null;
			TextBox textBox = new TextBox();
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
			textBox.Tag = data;
			if (cImmediate != '\0')
			{
				textBox.Text = cImmediate.ToString();
				textBox.SelectionStart = 1;
			}
			else
			{
				textBox.Text = data.OrgName;
				textBox.SelectAll();
			}
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			ObjectNodeData data = (ObjectNodeData)control.Tag;
			string stName = control.Text.Trim();
			return new ObjectNodeData(data.ProjectHandle, data.ObjectGuid, data.Icon, null, data.DecoratingIcons, stName, stName,
				data.ForeColor, data.BackColor, data.FontStyle, data.Checkable, data.Checked,
				data.ActionButtonIcons, data.ActionButtonExecuteCallbacks, data.AssociatedMessages, data.ReferenceSubMessage);
		}
	}
}
