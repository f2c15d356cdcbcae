namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
  partial class EthernetIPTargetAddressCtrl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPTargetAddressCtrl));
      this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
      this._lblIPAddress = new System.Windows.Forms.Label();
      this._ipAddressCtrl = new IPAddressControlLib.IPAddressControl();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      ((System.Windows.Forms.Control)this._grbGeneral).SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.SuspendLayout();
      // 
      // _grbGeneral
      // 
      resources.ApplyResources((object)this._grbGeneral, "_grbGeneral");
      ((System.Windows.Forms.Control)this._grbGeneral).BackColor = System.Drawing.Color.Transparent;
      ((System.Windows.Forms.Control)this._grbGeneral).Controls.Add((System.Windows.Forms.Control)this._lblIPAddress);
      ((System.Windows.Forms.Control)this._grbGeneral).Controls.Add((System.Windows.Forms.Control)this._ipAddressCtrl);
      this._grbGeneral.ExpandedHeight = 82;
      this._grbGeneral.HeaderTooltip = null;
      ((System.Windows.Forms.Control)this._grbGeneral).Name = "_grbGeneral";
      // 
      // _lblIPAddress
      // 
      resources.ApplyResources((object)this._lblIPAddress, "_lblIPAddress");
      this._lblIPAddress.Name = "_lblIPAddress";
      // 
      // _ipAddressCtrl
      // 
      this._ipAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources((object)this._ipAddressCtrl, "_ipAddressCtrl");
      this._ipAddressCtrl.Name = "_ipAddressCtrl";
      this._ipAddressCtrl.ReadOnly = false;
      this._ipAddressCtrl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this._ipAddressCtrl_FieldChangedEvent);
      // 
      // pictureBox1
      // 
      resources.ApplyResources((object)this.pictureBox1, "pictureBox1");
      this.pictureBox1.Image = (System.Drawing.Image)Strings.EtherNetIPLogo;
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // EthernetIPTargetAddressCtrl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add((System.Windows.Forms.Control)this._grbGeneral);
      this.Name = "EthernetIPTargetAddressCtrl";
      resources.ApplyResources((object)this, "$this");
      ((System.Windows.Forms.Control)this._grbGeneral).ResumeLayout(false);
      ((System.Windows.Forms.Control)this._grbGeneral).PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbGeneral;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Label _lblIPAddress;
    public IPAddressControlLib.IPAddressControl _ipAddressCtrl;
	}

  public partial class EthernetIPTargetBootPCtrl
  {
    /// <summary> 
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung. 
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPTargetBootPCtrl));
      this._grbBootP = new System.Windows.Forms.GroupBox();
      this._pnBootP = new System.Windows.Forms.Panel();
      this._lblMACAdress = new System.Windows.Forms.Label();
      this._macAddressCtrl = new MACAddressControlLib.MACAddressControl();
      this._ckBootP = new System.Windows.Forms.CheckBox();
      this._grbBootP.SuspendLayout();
      this._pnBootP.SuspendLayout();
      this.SuspendLayout();
      // 
      // _grbBootP
      // 
      this._grbBootP.Controls.Add(this._pnBootP);
      this._grbBootP.Controls.Add(this._ckBootP);
      resources.ApplyResources(this._grbBootP, "_grbBootP");
      this._grbBootP.Name = "_grbBootP";
      this._grbBootP.TabStop = false;
      // 
      // _pnBootP
      // 
      this._pnBootP.Controls.Add(this._lblMACAdress);
      this._pnBootP.Controls.Add(this._macAddressCtrl);
      resources.ApplyResources(this._pnBootP, "_pnBootP");
      this._pnBootP.Name = "_pnBootP";
      // 
      // _lblMACAdress
      // 
      resources.ApplyResources(this._lblMACAdress, "_lblMACAdress");
      this._lblMACAdress.Name = "_lblMACAdress";
      // 
      // _macAddressCtrl
      // 
      this._macAddressCtrl.AllowInternalTab = false;
      this._macAddressCtrl.AutoHeight = true;
      this._macAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
      this._macAddressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._macAddressCtrl.Cursor = System.Windows.Forms.Cursors.IBeam;
      this._macAddressCtrl.FieldCount = 6;
      resources.ApplyResources(this._macAddressCtrl, "_macAddressCtrl");
      this._macAddressCtrl.Name = "_macAddressCtrl";
      this._macAddressCtrl.ReadOnly = false;
      this._macAddressCtrl.FieldChangedEvent += new System.EventHandler<FlexFieldControlLib.FieldChangedEventArgs>(this._macAddressCtrl_FieldChangedEvent);
      // 
      // _ckBootP
      // 
      resources.ApplyResources(this._ckBootP, "_ckBootP");
      this._ckBootP.Name = "_ckBootP";
      this._ckBootP.UseVisualStyleBackColor = true;
      this._ckBootP.CheckedChanged += new System.EventHandler(this._ckBootP_CheckedChanged);
      // 
      // EthernetIPTargetBootPCtrl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this._grbBootP);
      this.Name = "EthernetIPTargetBootPCtrl";
      resources.ApplyResources(this, "$this");
      this._grbBootP.ResumeLayout(false);
      this._grbBootP.PerformLayout();
      this._pnBootP.ResumeLayout(false);
      this._pnBootP.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox _grbBootP;
    private System.Windows.Forms.Label _lblMACAdress;
    private System.Windows.Forms.CheckBox _ckBootP;
    public MACAddressControlLib.MACAddressControl _macAddressCtrl;
    private System.Windows.Forms.Panel _pnBootP;
	}
}
