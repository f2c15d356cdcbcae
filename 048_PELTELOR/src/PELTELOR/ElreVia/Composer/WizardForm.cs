using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// The project wizard's form: the device of the new project picked from the device catalogue,
	/// and the module libraries to add. The libraries whose titles are given are not offered.
	/// </summary>
	public class WizardForm : Form
	{
		DeviceSelectionControl m_devSel;
		ModuleLibSelector m_LibSel;
		Button m_okButton;
		Button m_cancelButton;

		public WizardForm(IList<string> libTitlesLeftOut)
		{
			Text = "Application Composer Project Wizard";
			Width = 640;
			Height = 560;
			m_devSel = new DeviceSelectionControl { Dock = DockStyle.Fill };
			m_LibSel = new ModuleLibSelector { Dock = DockStyle.Bottom, Height = 180 };
			m_okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
			m_cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 90 };
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(m_okButton);
			buttons.Controls.Add(m_cancelButton);
			Controls.Add(m_devSel);
			Controls.Add(m_LibSel);
			Controls.Add(buttons);
			AcceptButton = m_okButton;
			CancelButton = m_cancelButton;

			// The catalogue is the wizard's own: a double click picks the device and closes.
			m_devSel.CreateDeviceCategory(null);
			m_devSel.DeviceCatalogue.CatalogueTreeDoubleClick -= m_devSel.OnDblClick;
			m_devSel.DeviceCatalogue.CatalogueTreeDoubleClick += (sender, e) => {
				if (m_devSel.SelectedDevice != null)
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			};
			m_LibSel.Init((stTitle, stCompany, version) => libTitlesLeftOut.Contains(stTitle));
		}

		/// <summary>
		/// The description of the selected device, or null when none is selected.
		/// </summary>
		public IDeviceDescription DeviceDescription
		{
			get
			{
				return m_devSel.SelectedDevice == null ? null : DGH.DeviceRepository.GetDevice(m_devSel.SelectedDevice);
			}
		}

		public ModuleLibSelector LibSelector
		{
			get { return m_LibSel; }
		}
	}
}
