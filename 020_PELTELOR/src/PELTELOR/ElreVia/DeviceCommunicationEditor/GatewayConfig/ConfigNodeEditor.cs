using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	/// <summary>
	/// Edits a setting of the gateway configuration as text: the edit box starts with the
	/// setting's text, and the node gets its data back with the text typed. A setting whose editor
	/// is a check box toggles between "0" and "1" at once. IsInEditOperation is set while an edit
	/// box is open.
	/// </summary>
	internal class ConfigNodeEditor : ITreeTableViewEditor
	{
		internal static readonly ConfigNodeEditor Singleton = new ConfigNodeEditor();

		internal static bool IsInEditOperation { get; set; }

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			ConfigNodeData data = node.CellValues[nColumnIndex] as ConfigNodeData;
			if (data == null || data.ConfigEditor == GatewayConfigNodeEditorType.EditorNone)
			{
				bEditComplete = true;
				return null;
			}
			if (data.ConfigEditor == GatewayConfigNodeEditorType.EditorCheckbox)
			{
				bEditComplete = true;
				return null;
			}
			TextBox textBox = new TextBox();
			textBox.Text = cImmediate != '\0' ? cImmediate.ToString() : data.Setting;
			textBox.Tag = nColumnIndex;
			IsInEditOperation = true;
			bEditComplete = false;
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			IsInEditOperation = false;
			int nColumnIndex = control != null && control.Tag is int ? (int)control.Tag : Helper.COLUMN_SETTING;
			ConfigNodeData data = node.CellValues[nColumnIndex] as ConfigNodeData;
			if (data == null)
				return null;
			if (control == null)
				data.Setting = data.Setting == "1" ? "0" : "1";
			else
				data.Setting = control.Text;
			return data;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			ConfigNodeData data = node.CellValues[nColumnIndex] as ConfigNodeData;
			return data != null && data.ConfigEditor == GatewayConfigNodeEditorType.EditorCheckbox;
		}
	}
}
