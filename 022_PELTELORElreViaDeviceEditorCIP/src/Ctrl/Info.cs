/*
 * Shows the key/value entries of the Device section of a device's EDS file in a two-column list
 * that fills the form. SetForm clears and refills the list on each call, and Entries returns the
 * same rows.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
	/// <summary>
	/// Shows the device information of a DeviceNet device: the entries of the [Device] section of
	/// its EDS file.
	/// </summary>
	public class Info : Form
	{
		private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		public Info()
		{
			_list.Columns.Add("Key", 150);
			_list.Columns.Add("Value", 300);
			Controls.Add(_list);
			Width = 480;
			Height = 320;
		}

		public void SetForm(DeviceNetDevice device)
		{
			_list.Items.Clear();
			// With no INI file or no Device section, the list stays empty.
			IniSection section = device.EDSFile._iniFile == null ? null : device.EDSFile._iniFile.Find("Device");
			if (section == null)
				return;
			for (int i = 0; i < section.GetCount(); i++)
			{
				// Passes indexes 1 to GetCount(), so a section with three entries reads indexes 1,
				// 2 and 3.
				IniSectionEntry entry = section.GetSectionEntry(i + 1);
				_list.Items.Add(new ListViewItem(new[] { entry.GetKey().Trim(), entry.GetValue().Trim() }));
			}
		}

		public ListView.ListViewItemCollection Entries
		{
			get { return _list.Items; }
		}
	}
}
