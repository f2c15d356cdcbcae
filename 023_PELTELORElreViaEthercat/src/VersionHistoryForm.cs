/*
 * Shows version history records in a details list view that fills the form, with one row per entry
 * in ascending key order of the sorted list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Lists the version history records read from a safety terminal: user, time, version and CRC.
	/// </summary>
	internal class VersionHistoryForm : Form
	{
		public VersionHistoryForm(SortedList<byte, VersionHistoryData> list)
		{
			Text = "Version history";
			ListView view = new ListView();
			view.Dock = DockStyle.Fill;
			view.View = View.Details;
			view.Columns.Add("#");
			view.Columns.Add("User");
			view.Columns.Add("Time");
			view.Columns.Add("Version");
			view.Columns.Add("CRC");
			foreach (KeyValuePair<byte, VersionHistoryData> entry in list)
			{
				// The CRC is written in IEC hex with at least four upper-case digits, so 0x1A2B
				// shows as 16#1A2B.
				view.Items.Add(new ListViewItem(new string[] {
					entry.Key.ToString(), entry.Value.stUserName, entry.Value.Timestamp.ToString(),
					entry.Value.uiVersion.ToString(), "16#" + entry.Value.uiCRC.ToString("X4") }));
			}
			Controls.Add(view);
		}
	}
}
