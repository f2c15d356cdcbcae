/*
 * User control that edits a UdpDrv through a BindingSource: name, IP address, network mask, remote
 * address and port index. Assigning UdpDrv rebinds the controls and points the error provider at
 * the same source, so the errors it shows come from the bound driver. The name and port index
 * write back on every property change, while the address controls use the default update mode.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class UdpDriverPage : System.Windows.Forms.UserControl
	{
		private UdpDrv _udpDrv;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.BindingSource udpDrvBindingSource;
		private System.Windows.Forms.TextBox nameTextBox;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl ipAddressControl;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl networkMaskControl;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl remoteAddressControl;
		private System.Windows.Forms.ErrorProvider errorProvider;
		/// <summary>
		/// The designer sets a maximum of 3 and leaves the control's default minimum of 0, so the
		/// port index ranges from 0 to 3.
		/// </summary>
		private System.Windows.Forms.NumericUpDown portIndexNumericUpDown;

		internal UdpDrv UdpDrv
		{
			get { return _udpDrv; }
			set 
			{
				// The binding source is set before the error provider is pointed at it, so the
				// error provider reads errors from the new driver.
				_udpDrv=value;
				udpDrvBindingSource.DataSource=_udpDrv;
				errorProvider.DataSource=udpDrvBindingSource;
			}
		}

		public UdpDriverPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.Label ipAddressLabel;
			System.Windows.Forms.Label nameLabel;
			System.Windows.Forms.Label networkMaskLabel;
			System.Windows.Forms.Label portIndexLabel;
			System.Windows.Forms.Label pppRemoteAddressLabel;
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UdpDriverPage));
			this.udpDrvBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.ipAddressControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this.networkMaskControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this.remoteAddressControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.portIndexNumericUpDown = new System.Windows.Forms.NumericUpDown();
			ipAddressLabel = new System.Windows.Forms.Label();
			nameLabel = new System.Windows.Forms.Label();
			networkMaskLabel = new System.Windows.Forms.Label();
			portIndexLabel = new System.Windows.Forms.Label();
			pppRemoteAddressLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.udpDrvBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.portIndexNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// ipAddressLabel
			// 
			resources.ApplyResources(ipAddressLabel, "ipAddressLabel");
			ipAddressLabel.Name = "ipAddressLabel";
			// 
			// nameLabel
			// 
			resources.ApplyResources(nameLabel, "nameLabel");
			nameLabel.Name = "nameLabel";
			// 
			// networkMaskLabel
			// 
			resources.ApplyResources(networkMaskLabel, "networkMaskLabel");
			networkMaskLabel.Name = "networkMaskLabel";
			// 
			// portIndexLabel
			// 
			resources.ApplyResources(portIndexLabel, "portIndexLabel");
			portIndexLabel.Name = "portIndexLabel";
			// 
			// pppRemoteAddressLabel
			// 
			resources.ApplyResources(pppRemoteAddressLabel, "pppRemoteAddressLabel");
			pppRemoteAddressLabel.Name = "pppRemoteAddressLabel";
			// 
			// udpDrvBindingSource
			// 
			this.udpDrvBindingSource.DataSource = typeof(UdpDrv);
			// 
			// nameTextBox
			// 
			this.nameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.udpDrvBindingSource, "Name", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.nameTextBox, "nameTextBox");
			this.nameTextBox.Name = "nameTextBox";
			// 
			// ipAddressControl
			// 
			this.ipAddressControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this.ipAddressControl.BackColor = System.Drawing.SystemColors.Window;
			this.ipAddressControl.DataBindings.Add(new System.Windows.Forms.Binding("AddressBytes", this.udpDrvBindingSource, "IpAddress", true));
			resources.ApplyResources(this.ipAddressControl, "ipAddressControl");
			this.ipAddressControl.Name = "ipAddressControl";
			this.ipAddressControl.ReadOnly = false;
			// 
			// networkMaskControl
			// 
			this.networkMaskControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this.networkMaskControl.BackColor = System.Drawing.SystemColors.Window;
			this.networkMaskControl.DataBindings.Add(new System.Windows.Forms.Binding("AddressBytes", this.udpDrvBindingSource, "NetworkMask", true));
			resources.ApplyResources(this.networkMaskControl, "networkMaskControl");
			this.networkMaskControl.Name = "networkMaskControl";
			this.networkMaskControl.ReadOnly = false;
			// 
			// remoteAddressControl
			// 
			this.remoteAddressControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
			this.remoteAddressControl.BackColor = System.Drawing.SystemColors.Window;
			this.remoteAddressControl.DataBindings.Add(new System.Windows.Forms.Binding("AddressBytes", this.udpDrvBindingSource, "PppRemoteAddress", true));
			resources.ApplyResources(this.remoteAddressControl, "remoteAddressControl");
			this.remoteAddressControl.Name = "remoteAddressControl";
			this.remoteAddressControl.ReadOnly = false;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// portIndexNumericUpDown
			// 
			this.portIndexNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.udpDrvBindingSource, "PortIndex", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			resources.ApplyResources(this.portIndexNumericUpDown, "portIndexNumericUpDown");
			this.portIndexNumericUpDown.Maximum = new decimal(new int[] {
        3,
        0,
        0,
        0});
			this.portIndexNumericUpDown.Name = "portIndexNumericUpDown";
			// 
			// UdpDriverPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.portIndexNumericUpDown);
			this.Controls.Add(this.remoteAddressControl);
			this.Controls.Add(this.networkMaskControl);
			this.Controls.Add(this.ipAddressControl);
			this.Controls.Add(ipAddressLabel);
			this.Controls.Add(nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(networkMaskLabel);
			this.Controls.Add(portIndexLabel);
			this.Controls.Add(pppRemoteAddressLabel);
			this.Name = "UdpDriverPage";
			resources.ApplyResources(this, "$this");
			((System.ComponentModel.ISupportInitialize)(this.udpDrvBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.portIndexNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
