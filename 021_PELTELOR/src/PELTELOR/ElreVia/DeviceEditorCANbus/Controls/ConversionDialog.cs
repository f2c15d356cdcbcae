using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	/// <summary>
	/// Dialog that implements the version up conversion that was executed when opening the configuration.
	/// </summary>
    public partial class ConversionDialog : Form
    {
		/// <summary>
		/// Constructor of the Conversion Dialog.
		/// </summary>
		/// <param name="CurVersion">Version of the configuration before the conversion</param>
		/// <param name="NewVersion">Version of the configuration after the conversion</param>
        public ConversionDialog(Version CurVersion, Version NewVersion)
        {
            InitializeComponent();
            this.lbCurVersion.Text = CurVersion.ToString();
            this.lbNewVersion.Text = NewVersion.ToString();
        }
    }
}
