namespace PELTELOR.ElreVia.CFCEditor
{
	partial class OptionControl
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

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.Windows.Forms.Label label1;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
			this._enableAutoConnectCheckBox = new System.Windows.Forms.CheckBox();
			this._tabControl = new System.Windows.Forms.TabControl();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this._preparedValueCheckBox = new System.Windows.Forms.CheckBox();
			this.tabPageView = new System.Windows.Forms.TabPage();
			this._showBoxIconCheckBox = new System.Windows.Forms.CheckBox();
			this._fontButton = new System.Windows.Forms.Button();
			this._fontLabel = new System.Windows.Forms.Label();
			this._btnEditLineColors = new System.Windows.Forms.Button();
			this._displayGridPointsCheckBox = new System.Windows.Forms.CheckBox();
			this.tabPagePrint = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._numericScale = new CustomNumericUpDown();
			this._lbScale = new System.Windows.Forms.Label();
			this._fitMethodIconComboBox = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
			this._fitMethodLabel = new System.Windows.Forms.Label();
			this._fontDialog = new System.Windows.Forms.FontDialog();
			label1 = new System.Windows.Forms.Label();
			this._tabControl.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabPageView.SuspendLayout();
			this.tabPagePrint.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericScale)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			// 
			// _enableAutoConnectCheckBox
			// 
			resources.ApplyResources(this._enableAutoConnectCheckBox, "_enableAutoConnectCheckBox");
			this._enableAutoConnectCheckBox.Name = "_enableAutoConnectCheckBox";
			this._enableAutoConnectCheckBox.UseVisualStyleBackColor = true;
			this._enableAutoConnectCheckBox.CheckedChanged += new System.EventHandler(this._enableAutoConnectCheckBox_CheckedChanged);
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this.tabPageGeneral);
			this._tabControl.Controls.Add(this.tabPageView);
			this._tabControl.Controls.Add(this.tabPagePrint);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this._preparedValueCheckBox);
			this.tabPageGeneral.Controls.Add(label1);
			this.tabPageGeneral.Controls.Add(this._enableAutoConnectCheckBox);
			resources.ApplyResources(this.tabPageGeneral, "tabPageGeneral");
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.UseVisualStyleBackColor = true;
			// 
			// _preparedValueCheckBox
			// 
			resources.ApplyResources(this._preparedValueCheckBox, "_preparedValueCheckBox");
			this._preparedValueCheckBox.Name = "_preparedValueCheckBox";
			this._preparedValueCheckBox.UseVisualStyleBackColor = true;
			this._preparedValueCheckBox.CheckedChanged += new System.EventHandler(this._preparedValueCheckBox_CheckedChanged);
			// 
			// tabPageView
			// 
			this.tabPageView.Controls.Add(this._showBoxIconCheckBox);
			this.tabPageView.Controls.Add(this._fontButton);
			this.tabPageView.Controls.Add(this._fontLabel);
			this.tabPageView.Controls.Add(this._btnEditLineColors);
			this.tabPageView.Controls.Add(this._displayGridPointsCheckBox);
			resources.ApplyResources(this.tabPageView, "tabPageView");
			this.tabPageView.Name = "tabPageView";
			this.tabPageView.UseVisualStyleBackColor = true;
			// 
			// _showBoxIconCheckBox
			// 
			resources.ApplyResources(this._showBoxIconCheckBox, "_showBoxIconCheckBox");
			this._showBoxIconCheckBox.Name = "_showBoxIconCheckBox";
			this._showBoxIconCheckBox.UseVisualStyleBackColor = true;
			this._showBoxIconCheckBox.CheckedChanged += new System.EventHandler(this._showBoxIconCheckBox_CheckedChanged);
			// 
			// _fontButton
			// 
			this._fontButton.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this._fontButton, "_fontButton");
			this._fontButton.ForeColor = System.Drawing.Color.Black;
			this._fontButton.Name = "_fontButton";
			this._fontButton.UseVisualStyleBackColor = false;
			this._fontButton.Click += new System.EventHandler(this._fontButton_Click);
			// 
			// _fontLabel
			// 
			resources.ApplyResources(this._fontLabel, "_fontLabel");
			this._fontLabel.Name = "_fontLabel";
			// 
			// _btnEditLineColors
			// 
			resources.ApplyResources(this._btnEditLineColors, "_btnEditLineColors");
			this._btnEditLineColors.Name = "_btnEditLineColors";
			this._btnEditLineColors.UseVisualStyleBackColor = true;
			this._btnEditLineColors.Click += new System.EventHandler(this._btnEditLineColors_Click);
			// 
			// _displayGridPointsCheckBox
			// 
			resources.ApplyResources(this._displayGridPointsCheckBox, "_displayGridPointsCheckBox");
			this._displayGridPointsCheckBox.Name = "_displayGridPointsCheckBox";
			this._displayGridPointsCheckBox.UseVisualStyleBackColor = true;
			// 
			// tabPagePrint
			// 
			this.tabPagePrint.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.tabPagePrint, "tabPagePrint");
			this.tabPagePrint.Name = "tabPagePrint";
			this.tabPagePrint.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._numericScale);
			this.groupBox1.Controls.Add(this._lbScale);
			this.groupBox1.Controls.Add(this._fitMethodIconComboBox);
			this.groupBox1.Controls.Add(this._fitMethodLabel);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _numericScale
			// 
			this._numericScale.AdditionalUnit = "%";
			this._numericScale.Increment = new decimal(new int[] { 5, 0, 0, 0 });
			resources.ApplyResources(this._numericScale, "_numericScale");
			this._numericScale.Maximum = new decimal(new int[] { 200, 0, 0, 0 });
			this._numericScale.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
			this._numericScale.Name = "_numericScale";
			this._numericScale.Value = new decimal(new int[] { 100, 0, 0, 0 });
			// 
			// _lbScale
			// 
			resources.ApplyResources(this._lbScale, "_lbScale");
			this._lbScale.Name = "_lbScale";
			// 
			// _fitMethodIconComboBox
			// 
			this._fitMethodIconComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this._fitMethodIconComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._fitMethodIconComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._fitMethodIconComboBox, "_fitMethodIconComboBox");
			this._fitMethodIconComboBox.Name = "_fitMethodIconComboBox";
			// 
			// _fitMethodLabel
			// 
			resources.ApplyResources(this._fitMethodLabel, "_fitMethodLabel");
			this._fitMethodLabel.Name = "_fitMethodLabel";
			// 
			// _fontDialog
			// 
			this._fontDialog.ShowColor = true;
			this._fontDialog.ShowEffects = false;
			// 
			// OptionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Name = "OptionControl";
			this._tabControl.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabPageGeneral.PerformLayout();
			this.tabPageView.ResumeLayout(false);
			this.tabPageView.PerformLayout();
			this.tabPagePrint.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._numericScale)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.CheckBox _enableAutoConnectCheckBox;
		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage tabPageGeneral;
		private System.Windows.Forms.TabPage tabPagePrint;
		private System.Windows.Forms.GroupBox groupBox1;
		private PELTELOR.ElreVia.Controls.Controls.IconComboBox _fitMethodIconComboBox;
		private System.Windows.Forms.Label _fitMethodLabel;
		private System.Windows.Forms.Label _lbScale;
		private CustomNumericUpDown _numericScale;
		private System.Windows.Forms.CheckBox _preparedValueCheckBox;
		private System.Windows.Forms.FontDialog _fontDialog;
		private System.Windows.Forms.TabPage tabPageView;
		private System.Windows.Forms.Button _fontButton;
		private System.Windows.Forms.Label _fontLabel;
		private System.Windows.Forms.Button _btnEditLineColors;
		private System.Windows.Forms.CheckBox _displayGridPointsCheckBox;
		private System.Windows.Forms.CheckBox _showBoxIconCheckBox;
	}
}
