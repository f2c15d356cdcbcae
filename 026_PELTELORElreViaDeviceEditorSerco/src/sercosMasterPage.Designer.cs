namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	partial class SercosMasterPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
    		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosMasterPage));
		    this._ckbHotplugging = new System.Windows.Forms.CheckBox();
		    this._numCycleTime = new System.Windows.Forms.NumericUpDown();
		    this.label1 = new System.Windows.Forms.Label();
		    this.label2 = new System.Windows.Forms.Label();
		    this.label3 = new System.Windows.Forms.Label();
		    this.label4 = new System.Windows.Forms.Label();
		    this._numNRTchanneltime = new System.Windows.Forms.NumericUpDown();
		    this.label5 = new System.Windows.Forms.Label();
		    this._numIPMaxTransmission = new System.Windows.Forms.NumericUpDown();
		    this.label6 = new System.Windows.Forms.Label();
		    this.groupBox1 = new System.Windows.Forms.GroupBox();
		    this.pictureBox1 = new System.Windows.Forms.PictureBox();
		    this.label8 = new System.Windows.Forms.Label();
		    this._cbComVersion = new PELTELOR.ElreVia.DeviceEditorSercos3.MyComboBox();
		    this.label7 = new System.Windows.Forms.Label();
		    this._cbTimingMethod = new PELTELOR.ElreVia.DeviceEditorSercos3.MyComboBox();
		    this._grpIPChannel = new System.Windows.Forms.GroupBox();
		    this.label10 = new System.Windows.Forms.Label();
		    this.label9 = new System.Windows.Forms.Label();
		    this._subnetMaskControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
		    this._ipAddressControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
		    ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this._numNRTchanneltime)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this._numIPMaxTransmission)).BeginInit();
		    this.groupBox1.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
		    this._grpIPChannel.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // _ckbHotplugging
		    // 
		    resources.ApplyResources(this._ckbHotplugging, "_ckbHotplugging");
		    this._ckbHotplugging.Name = "_ckbHotplugging";
		    this._ckbHotplugging.UseVisualStyleBackColor = true;
		    this._ckbHotplugging.CheckStateChanged += new System.EventHandler(this.SetProjectChange);
		    // 
		    // _numCycleTime
		    // 
		    this._numCycleTime.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
		    resources.ApplyResources(this._numCycleTime, "_numCycleTime");
		    this._numCycleTime.Maximum = new decimal(new int[] {
            0,
            1,
            0,
            0});
		    this._numCycleTime.Name = "_numCycleTime";
		    this._numCycleTime.ValueChanged += new System.EventHandler(this._numCycleTime_ValueChanged);
		    // 
		    // label1
		    // 
		    resources.ApplyResources(this.label1, "label1");
		    this.label1.Name = "label1";
		    // 
		    // label2
		    // 
		    resources.ApplyResources(this.label2, "label2");
		    this.label2.Name = "label2";
		    // 
		    // label3
		    // 
		    resources.ApplyResources(this.label3, "label3");
		    this.label3.Name = "label3";
		    // 
		    // label4
		    // 
		    resources.ApplyResources(this.label4, "label4");
		    this.label4.Name = "label4";
		    // 
		    // _numNRTchanneltime
		    // 
		    resources.ApplyResources(this._numNRTchanneltime, "_numNRTchanneltime");
		    this._numNRTchanneltime.Name = "_numNRTchanneltime";
		    this._numNRTchanneltime.ValueChanged += new System.EventHandler(this.SetProjectChange);
		    // 
		    // label5
		    // 
		    resources.ApplyResources(this.label5, "label5");
		    this.label5.Name = "label5";
		    // 
		    // _numIPMaxTransmission
		    // 
		    resources.ApplyResources(this._numIPMaxTransmission, "_numIPMaxTransmission");
		    this._numIPMaxTransmission.Name = "_numIPMaxTransmission";
		    this._numIPMaxTransmission.ValueChanged += new System.EventHandler(this.SetProjectChange);
		    // 
		    // label6
		    // 
		    resources.ApplyResources(this.label6, "label6");
		    this.label6.Name = "label6";
		    // 
		    // groupBox1
		    // 
		    this.groupBox1.Controls.Add(this.pictureBox1);
		    this.groupBox1.Controls.Add(this.label8);
		    this.groupBox1.Controls.Add(this._cbComVersion);
		    this.groupBox1.Controls.Add(this.label7);
		    this.groupBox1.Controls.Add(this._cbTimingMethod);
		    this.groupBox1.Controls.Add(this.label6);
		    this.groupBox1.Controls.Add(this.label5);
		    this.groupBox1.Controls.Add(this._numIPMaxTransmission);
		    this.groupBox1.Controls.Add(this.label3);
		    this.groupBox1.Controls.Add(this.label4);
		    this.groupBox1.Controls.Add(this._numNRTchanneltime);
		    this.groupBox1.Controls.Add(this.label2);
		    this.groupBox1.Controls.Add(this.label1);
		    this.groupBox1.Controls.Add(this._numCycleTime);
		    this.groupBox1.Controls.Add(this._ckbHotplugging);
		    resources.ApplyResources(this.groupBox1, "groupBox1");
		    this.groupBox1.Name = "groupBox1";
		    this.groupBox1.TabStop = false;
		    // 
		    // pictureBox1
		    // 
		    resources.ApplyResources(this.pictureBox1, "pictureBox1");
		    this.pictureBox1.Name = "pictureBox1";
		    this.pictureBox1.TabStop = false;
		    // 
		    // label8
		    // 
		    resources.ApplyResources(this.label8, "label8");
		    this.label8.Name = "label8";
		    // 
		    // _cbComVersion
		    // 
		    this._cbComVersion.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		    this._cbComVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    resources.ApplyResources(this._cbComVersion, "_cbComVersion");
		    this._cbComVersion.FormattingEnabled = true;
		    this._cbComVersion.Items.AddRange(new object[] {
            resources.GetString("_cbComVersion.Items"),
            resources.GetString("_cbComVersion.Items1")});
		    this._cbComVersion.Name = "_cbComVersion";
		    this._cbComVersion.ReadOnly = false;
		    this._cbComVersion.RightAlignment = false;
		    this._cbComVersion.SelectedIndexChanged += new System.EventHandler(this.SetProjectChange);
		    // 
		    // label7
		    // 
		    resources.ApplyResources(this.label7, "label7");
		    this.label7.Name = "label7";
		    // 
		    // _cbTimingMethod
		    // 
		    this._cbTimingMethod.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		    this._cbTimingMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		    resources.ApplyResources(this._cbTimingMethod, "_cbTimingMethod");
		    this._cbTimingMethod.FormattingEnabled = true;
		    this._cbTimingMethod.Items.AddRange(new object[] {
            resources.GetString("_cbTimingMethod.Items"),
            resources.GetString("_cbTimingMethod.Items1"),
            resources.GetString("_cbTimingMethod.Items2")});
		    this._cbTimingMethod.Name = "_cbTimingMethod";
		    this._cbTimingMethod.ReadOnly = true;
		    this._cbTimingMethod.RightAlignment = false;
		    this._cbTimingMethod.SelectedIndexChanged += new System.EventHandler(this.SetProjectChange);
		    // 
		    // _grpIPChannel
		    // 
		    this._grpIPChannel.Controls.Add(this.label10);
		    this._grpIPChannel.Controls.Add(this.label9);
		    this._grpIPChannel.Controls.Add(this._subnetMaskControl);
		    this._grpIPChannel.Controls.Add(this._ipAddressControl);
		    resources.ApplyResources(this._grpIPChannel, "_grpIPChannel");
		    this._grpIPChannel.Name = "_grpIPChannel";
		    this._grpIPChannel.TabStop = false;
		    // 
		    // label10
		    // 
		    resources.ApplyResources(this.label10, "label10");
		    this.label10.Name = "label10";
		    // 
		    // label9
		    // 
		    resources.ApplyResources(this.label9, "label9");
		    this.label9.Name = "label9";
		    // 
		    // _subnetMaskControl
		    // 
		    this._subnetMaskControl.AddressBytes = new byte[] {
		     (byte)0,
		    (byte)0,
		    (byte)0,
		    (byte)0};
		    this._subnetMaskControl.BackColor = System.Drawing.SystemColors.Window;
		    resources.ApplyResources(this._subnetMaskControl, "_subnetMaskControl");
		    this._subnetMaskControl.MinimumSize = new System.Drawing.Size(136, 20);
		    this._subnetMaskControl.Name = "_subnetMaskControl";
		    this._subnetMaskControl.ReadOnly = false;
		    this._subnetMaskControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._subnetControl_FieldChangedEvent);
		    // 
		    // _ipAddressControl
		    // 
		    this._ipAddressControl.AddressBytes = new byte[] {
		     (byte)0,
		    (byte)0,
		    (byte)0,
		    (byte)0};
		    this._ipAddressControl.BackColor = System.Drawing.SystemColors.Window;
		    resources.ApplyResources(this._ipAddressControl, "_ipAddressControl");
		    this._ipAddressControl.MinimumSize = new System.Drawing.Size(136, 20);
		    this._ipAddressControl.Name = "_ipAddressControl";
		    this._ipAddressControl.ReadOnly = false;
		    this._ipAddressControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressControl_FieldChangedEvent);
		    // 
		    // SercosMasterPage
		    // 
		    resources.ApplyResources(this, "$this");
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.Controls.Add(this._grpIPChannel);
		    this.Controls.Add(this.groupBox1);
		    this.Name = "SercosMasterPage";
		    ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this._numNRTchanneltime)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this._numIPMaxTransmission)).EndInit();
		    this.groupBox1.ResumeLayout(false);
		    this.groupBox1.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
		    this._grpIPChannel.ResumeLayout(false);
		    this._grpIPChannel.PerformLayout();
		    this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.CheckBox _ckbHotplugging;
		private System.Windows.Forms.NumericUpDown _numCycleTime;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown _numNRTchanneltime;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.NumericUpDown _numIPMaxTransmission;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox groupBox1;
		private MyComboBox _cbTimingMethod;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private MyComboBox _cbComVersion;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.GroupBox _grpIPChannel;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _subnetMaskControl;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressControl;
	}
}
