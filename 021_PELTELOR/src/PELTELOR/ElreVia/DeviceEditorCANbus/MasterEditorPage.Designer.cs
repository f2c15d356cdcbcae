namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    partial class MasterEditorPage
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

        #region Vom Windows Form-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MasterEditorPage));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._chkPolling = new System.Windows.Forms.CheckBox();
            this._chkAutoStart = new System.Windows.Forms.CheckBox();
            this._chkStartAll = new System.Windows.Forms.CheckBox();
            this._chkStartSlaves = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._grpHeartbeat = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this._numHeartbeatNodeId = new System.Windows.Forms.NumericUpDown();
            this._numHeartbeatTime = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._ckbHeartbeatEnable = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._grpSync = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this._ckbSyncConsumer = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this._numWindowLength = new System.Windows.Forms.NumericUpDown();
            this._numSyncCobID = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this._numSyncPeriod = new System.Windows.Forms.NumericUpDown();
            this._ckbSyncEnable = new System.Windows.Forms.CheckBox();
            this._grpTIME = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._numTIMECOBID = new System.Windows.Forms.NumericUpDown();
            this._numTIMEProducerTime = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this._ckbTIMEProducing = new System.Windows.Forms.CheckBox();
            this._grpNMT = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._cmbNMTErrorBehaviour = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this._btCheckAndFix = new System.Windows.Forms.Button();
            this._numCANNodeId = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new Controls.HighQualitySmoothPictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            this._grpHeartbeat.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatNodeId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatTime)).BeginInit();
            this.panel1.SuspendLayout();
            this._grpSync.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWindowLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncCobID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncPeriod)).BeginInit();
            this._grpTIME.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMEProducerTime)).BeginInit();
            this._grpNMT.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCANNodeId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 1000;
            this.toolTip1.AutoPopDelay = 32766;
            this.toolTip1.InitialDelay = 1000;
            this.toolTip1.ReshowDelay = 200;
            // 
            // _chkPolling
            // 
            resources.ApplyResources(this._chkPolling, "_chkPolling");
            this._chkPolling.Name = "_chkPolling";
            this.toolTip1.SetToolTip(this._chkPolling, resources.GetString("_chkPolling.ToolTip"));
            this._chkPolling.UseVisualStyleBackColor = true;
            this._chkPolling.CheckedChanged += new System.EventHandler(this._chkPolling_CheckedChanged);
            // 
            // _chkAutoStart
            // 
            resources.ApplyResources(this._chkAutoStart, "_chkAutoStart");
            this._chkAutoStart.Name = "_chkAutoStart";
            this.toolTip1.SetToolTip(this._chkAutoStart, resources.GetString("_chkAutoStart.ToolTip"));
            this._chkAutoStart.UseVisualStyleBackColor = true;
            this._chkAutoStart.CheckedChanged += new System.EventHandler(this._chkAutoStart_CheckedChanged);
            // 
            // _chkStartAll
            // 
            resources.ApplyResources(this._chkStartAll, "_chkStartAll");
            this._chkStartAll.Name = "_chkStartAll";
            this.toolTip1.SetToolTip(this._chkStartAll, resources.GetString("_chkStartAll.ToolTip"));
            this._chkStartAll.UseVisualStyleBackColor = true;
            this._chkStartAll.CheckedChanged += new System.EventHandler(this._chkStartAll_CheckedChanged);
            // 
            // _chkStartSlaves
            // 
            resources.ApplyResources(this._chkStartSlaves, "_chkStartSlaves");
            this._chkStartSlaves.Name = "_chkStartSlaves";
            this.toolTip1.SetToolTip(this._chkStartSlaves, resources.GetString("_chkStartSlaves.ToolTip"));
            this._chkStartSlaves.UseVisualStyleBackColor = true;
            this._chkStartSlaves.CheckedChanged += new System.EventHandler(this._chkStartSlaves_CheckedChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._grpHeartbeat, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _grpHeartbeat
            // 
            this._grpHeartbeat.BackColor = System.Drawing.Color.Transparent;
            this._grpHeartbeat.Collapsible = true;
            this._grpHeartbeat.Controls.Add(this.label3);
            this._grpHeartbeat.Controls.Add(this._numHeartbeatNodeId);
            this._grpHeartbeat.Controls.Add(this._numHeartbeatTime);
            this._grpHeartbeat.Controls.Add(this.label2);
            this._grpHeartbeat.Controls.Add(this._ckbHeartbeatEnable);
            resources.ApplyResources(this._grpHeartbeat, "_grpHeartbeat");
            this._grpHeartbeat.ExpandedHeight = 110;
            this._grpHeartbeat.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grpHeartbeat.HeaderTooltip = null;
            this._grpHeartbeat.Name = "_grpHeartbeat";
            this._grpHeartbeat.TabStop = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _numHeartbeatNodeId
            // 
            resources.ApplyResources(this._numHeartbeatNodeId, "_numHeartbeatNodeId");
            this._numHeartbeatNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numHeartbeatNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numHeartbeatNodeId.Name = "_numHeartbeatNodeId";
            this._numHeartbeatNodeId.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numHeartbeatNodeId.ValueChanged += new System.EventHandler(this._numNodeId_ValueChanged);
            // 
            // _numHeartbeatTime
            // 
            resources.ApplyResources(this._numHeartbeatTime, "_numHeartbeatTime");
            this._numHeartbeatTime.Name = "_numHeartbeatTime";
            this._numHeartbeatTime.ValueChanged += new System.EventHandler(this._numHeartbeatTime_ValueChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _ckbHeartbeatEnable
            // 
            resources.ApplyResources(this._ckbHeartbeatEnable, "_ckbHeartbeatEnable");
            this._ckbHeartbeatEnable.Name = "_ckbHeartbeatEnable";
            this._ckbHeartbeatEnable.UseVisualStyleBackColor = true;
            this._ckbHeartbeatEnable.CheckedChanged += new System.EventHandler(this._ckbHeartbeatEnable_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this._grpSync);
            this.panel1.Controls.Add(this._grpTIME);
            this.panel1.Name = "panel1";
            // 
            // _grpSync
            // 
            this._grpSync.BackColor = System.Drawing.Color.Transparent;
            this._grpSync.Collapsible = true;
            this._grpSync.Controls.Add(this.label7);
            this._grpSync.Controls.Add(this._ckbSyncConsumer);
            this._grpSync.Controls.Add(this.label8);
            this._grpSync.Controls.Add(this._numWindowLength);
            this._grpSync.Controls.Add(this._numSyncCobID);
            this._grpSync.Controls.Add(this.label1);
            this._grpSync.Controls.Add(this.label10);
            this._grpSync.Controls.Add(this._numSyncPeriod);
            this._grpSync.Controls.Add(this._ckbSyncEnable);
            this._grpSync.ExpandedHeight = 175;
            resources.ApplyResources(this._grpSync, "_grpSync");
            this._grpSync.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpSync.HeaderTooltip = null;
            this._grpSync.Name = "_grpSync";
            this._grpSync.TabStop = true;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _ckbSyncConsumer
            // 
            resources.ApplyResources(this._ckbSyncConsumer, "_ckbSyncConsumer");
            this._ckbSyncConsumer.Name = "_ckbSyncConsumer";
            this._ckbSyncConsumer.UseVisualStyleBackColor = true;
            this._ckbSyncConsumer.CheckedChanged += new System.EventHandler(this._ckbSyncConsumer_CheckedChanged);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _numWindowLength
            // 
            resources.ApplyResources(this._numWindowLength, "_numWindowLength");
            this._numWindowLength.Name = "_numWindowLength";
            this._numWindowLength.ValueChanged += new System.EventHandler(this._numWindowLength_ValueChanged);
            // 
            // _numSyncCobID
            // 
            this._numSyncCobID.Hexadecimal = true;
            resources.ApplyResources(this._numSyncCobID, "_numSyncCobID");
            this._numSyncCobID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numSyncCobID.Name = "_numSyncCobID";
            this._numSyncCobID.ValueChanged += new System.EventHandler(this._numSyncCobID_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // _numSyncPeriod
            // 
            resources.ApplyResources(this._numSyncPeriod, "_numSyncPeriod");
            this._numSyncPeriod.Name = "_numSyncPeriod";
            this._numSyncPeriod.ValueChanged += new System.EventHandler(this._numSyncPeriod_ValueChanged);
            // 
            // _ckbSyncEnable
            // 
            resources.ApplyResources(this._ckbSyncEnable, "_ckbSyncEnable");
            this._ckbSyncEnable.Name = "_ckbSyncEnable";
            this._ckbSyncEnable.UseVisualStyleBackColor = true;
            this._ckbSyncEnable.CheckedChanged += new System.EventHandler(this._ckbSyncEnable_CheckedChanged);
            // 
            // _grpTIME
            // 
            this._grpTIME.BackColor = System.Drawing.Color.Transparent;
            this._grpTIME.Collapsible = true;
            this._grpTIME.Controls.Add(this.label9);
            this._grpTIME.Controls.Add(this.label6);
            this._grpTIME.Controls.Add(this._numTIMECOBID);
            this._grpTIME.Controls.Add(this._numTIMEProducerTime);
            this._grpTIME.Controls.Add(this.label5);
            this._grpTIME.Controls.Add(this._ckbTIMEProducing);
            this._grpTIME.ExpandedHeight = 116;
            resources.ApplyResources(this._grpTIME, "_grpTIME");
            this._grpTIME.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F);
            this._grpTIME.HeaderTooltip = null;
            this._grpTIME.Name = "_grpTIME";
            this._grpTIME.TabStop = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _numTIMECOBID
            // 
            resources.ApplyResources(this._numTIMECOBID, "_numTIMECOBID");
            this._numTIMECOBID.Hexadecimal = true;
            this._numTIMECOBID.Maximum = new decimal(new int[] {
            2047,
            0,
            0,
            0});
            this._numTIMECOBID.Name = "_numTIMECOBID";
            this._numTIMECOBID.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            this._numTIMECOBID.ValueChanged += new System.EventHandler(this._numTIMECOBID_ValueChanged);
            // 
            // _numTIMEProducerTime
            // 
            resources.ApplyResources(this._numTIMEProducerTime, "_numTIMEProducerTime");
            this._numTIMEProducerTime.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._numTIMEProducerTime.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numTIMEProducerTime.Name = "_numTIMEProducerTime";
            this._numTIMEProducerTime.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._numTIMEProducerTime.ValueChanged += new System.EventHandler(this._numTIMEProducerTime_ValueChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _ckbTIMEProducing
            // 
            resources.ApplyResources(this._ckbTIMEProducing, "_ckbTIMEProducing");
            this._ckbTIMEProducing.Name = "_ckbTIMEProducing";
            this._ckbTIMEProducing.UseVisualStyleBackColor = true;
            this._ckbTIMEProducing.CheckedChanged += new System.EventHandler(this._ckbTIMEProducing_CheckedChanged);
            // 
            // _grpNMT
            // 
            this._grpNMT.BackColor = System.Drawing.Color.Transparent;
            this._grpNMT.Controls.Add(this._cmbNMTErrorBehaviour);
            this._grpNMT.Controls.Add(this.label11);
            this._grpNMT.Controls.Add(this._chkPolling);
            this._grpNMT.Controls.Add(this._chkAutoStart);
            this._grpNMT.Controls.Add(this._btCheckAndFix);
            this._grpNMT.Controls.Add(this._chkStartAll);
            this._grpNMT.Controls.Add(this._numCANNodeId);
            this._grpNMT.Controls.Add(this._chkStartSlaves);
            this._grpNMT.Controls.Add(this.label4);
            this._grpNMT.Controls.Add(this.pictureBox1);
            this._grpNMT.ExpandedHeight = 139;
            resources.ApplyResources(this._grpNMT, "_grpNMT");
            this._grpNMT.HeaderFont = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grpNMT.HeaderTooltip = null;
            this._grpNMT.Name = "_grpNMT";
            // 
            // _cmbNMTErrorBehaviour
            // 
            this._cmbNMTErrorBehaviour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbNMTErrorBehaviour.FormattingEnabled = true;
            resources.ApplyResources(this._cmbNMTErrorBehaviour, "_cmbNMTErrorBehaviour");
            this._cmbNMTErrorBehaviour.Name = "_cmbNMTErrorBehaviour";
            this._cmbNMTErrorBehaviour.SelectedIndexChanged += new System.EventHandler(this._cmbNMTErrorBehaviour_SelectedIndexChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // _btCheckAndFix
            // 
            resources.ApplyResources(this._btCheckAndFix, "_btCheckAndFix");
            this._btCheckAndFix.Name = "_btCheckAndFix";
            this._btCheckAndFix.UseVisualStyleBackColor = true;
            this._btCheckAndFix.Click += new System.EventHandler(this._btCheckAndFix_Click);
            // 
            // _numCANNodeId
            // 
            resources.ApplyResources(this._numCANNodeId, "_numCANNodeId");
            this._numCANNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numCANNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCANNodeId.Name = "_numCANNodeId";
            this._numCANNodeId.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numCANNodeId.ValueChanged += new System.EventHandler(this._numCANNodeId_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCANbus.Strings.logo;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this._grpNMT);
            this.Name = "MasterEditorPage";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._grpHeartbeat.ResumeLayout(false);
            this._grpHeartbeat.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatNodeId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numHeartbeatTime)).EndInit();
            this.panel1.ResumeLayout(false);
            this._grpSync.ResumeLayout(false);
            this._grpSync.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWindowLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncCobID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSyncPeriod)).EndInit();
            this._grpTIME.ResumeLayout(false);
            this._grpTIME.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMECOBID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numTIMEProducerTime)).EndInit();
            this._grpNMT.ResumeLayout(false);
            this._grpNMT.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCANNodeId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox _ckbSyncEnable;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _numSyncPeriod;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpSync;
        private System.Windows.Forms.NumericUpDown _numSyncCobID;
        private System.Windows.Forms.Label label10;
        private Controls.HighQualitySmoothPictureBox pictureBox1;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpHeartbeat;
        private System.Windows.Forms.CheckBox _ckbHeartbeatEnable;
        private System.Windows.Forms.NumericUpDown _numCANNodeId;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button _btCheckAndFix;
        private System.Windows.Forms.NumericUpDown _numWindowLength;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox _ckbSyncConsumer;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpNMT;
        private System.Windows.Forms.CheckBox _chkStartAll;
        private System.Windows.Forms.CheckBox _chkStartSlaves;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox _chkAutoStart;
        private System.Windows.Forms.CheckBox _chkPolling;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpTIME;
        private System.Windows.Forms.NumericUpDown _numTIMECOBID;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox _ckbTIMEProducing;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _numTIMEProducerTime;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox _cmbNMTErrorBehaviour;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
