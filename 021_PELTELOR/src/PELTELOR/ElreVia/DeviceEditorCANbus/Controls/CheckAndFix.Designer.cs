namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	partial class CheckAndFix
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckAndFix));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._picCOBIDConflict = new System.Windows.Forms.PictureBox();
			this._lblCOBIDConflict = new System.Windows.Forms.Label();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this._picTimingConflict = new System.Windows.Forms.PictureBox();
			this._lblTimingConflict = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._btFixCOBIDs = new System.Windows.Forms.Button();
			this._btFixTimings = new System.Windows.Forms.Button();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this._picCRCErrors = new System.Windows.Forms.PictureBox();
			this._lblCRCErrors = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._btFixCRCs = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picCOBIDConflict)).BeginInit();
			this.tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picTimingConflict)).BeginInit();
			this.tableLayoutPanel4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._picCRCErrors)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._btFixCOBIDs, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._btFixTimings, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.label4, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._btFixCRCs, 2, 2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._picCOBIDConflict, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._lblCOBIDConflict, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _picCOBIDConflict
			// 
			resources.ApplyResources(this._picCOBIDConflict, "_picCOBIDConflict");
			this._picCOBIDConflict.Name = "_picCOBIDConflict";
			this._picCOBIDConflict.TabStop = false;
			// 
			// _lblCOBIDConflict
			// 
			resources.ApplyResources(this._lblCOBIDConflict, "_lblCOBIDConflict");
			this._lblCOBIDConflict.Name = "_lblCOBIDConflict";
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this._picTimingConflict, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this._lblTimingConflict, 1, 0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// _picTimingConflict
			// 
			resources.ApplyResources(this._picTimingConflict, "_picTimingConflict");
			this._picTimingConflict.Name = "_picTimingConflict";
			this._picTimingConflict.TabStop = false;
			// 
			// _lblTimingConflict
			// 
			resources.ApplyResources(this._lblTimingConflict, "_lblTimingConflict");
			this._lblTimingConflict.Name = "_lblTimingConflict";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _btFixCOBIDs
			// 
			resources.ApplyResources(this._btFixCOBIDs, "_btFixCOBIDs");
			this._btFixCOBIDs.Name = "_btFixCOBIDs";
			this.toolTip1.SetToolTip(this._btFixCOBIDs, resources.GetString("_btFixCOBIDs.ToolTip"));
			this._btFixCOBIDs.UseVisualStyleBackColor = true;
			this._btFixCOBIDs.Click += new System.EventHandler(this._btCOBIDConflicts_Click);
			// 
			// _btFixTimings
			// 
			resources.ApplyResources(this._btFixTimings, "_btFixTimings");
			this._btFixTimings.Name = "_btFixTimings";
			this.toolTip1.SetToolTip(this._btFixTimings, resources.GetString("_btFixTimings.ToolTip"));
			this._btFixTimings.UseVisualStyleBackColor = true;
			this._btFixTimings.Click += new System.EventHandler(this._btFixTimings_Click);
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this._picCRCErrors, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this._lblCRCErrors, 1, 0);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// _picCRCErrors
			// 
			resources.ApplyResources(this._picCRCErrors, "_picCRCErrors");
			this._picCRCErrors.Name = "_picCRCErrors";
			this._picCRCErrors.TabStop = false;
			// 
			// _lblCRCErrors
			// 
			resources.ApplyResources(this._lblCRCErrors, "_lblCRCErrors");
			this._lblCRCErrors.Name = "_lblCRCErrors";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _btFixCRCs
			// 
			resources.ApplyResources(this._btFixCRCs, "_btFixCRCs");
			this._btFixCRCs.Name = "_btFixCRCs";
			this._btFixCRCs.UseVisualStyleBackColor = true;
			this._btFixCRCs.Click += new System.EventHandler(this._btFixCRCs_Click);
			// 
			// button4
			// 
			resources.ApplyResources(this.button4, "button4");
			this.button4.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button4.Name = "button4";
			this.button4.UseVisualStyleBackColor = true;
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
			this.flowLayoutPanel1.Controls.Add(this.button4);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// CheckAndFix
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.flowLayoutPanel1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CheckAndFix";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Shown += new System.EventHandler(this.CheckAndFix_Shown);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picCOBIDConflict)).EndInit();
			this.tableLayoutPanel3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picTimingConflict)).EndInit();
			this.tableLayoutPanel4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._picCRCErrors)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.PictureBox _picTimingConflict;
		private System.Windows.Forms.Label _lblTimingConflict;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _btFixCOBIDs;
		private System.Windows.Forms.Button _btFixTimings;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.PictureBox _picCOBIDConflict;
		private System.Windows.Forms.Label _lblCOBIDConflict;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.PictureBox _picCRCErrors;
		private System.Windows.Forms.Label _lblCRCErrors;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button _btFixCRCs;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
	}
}
