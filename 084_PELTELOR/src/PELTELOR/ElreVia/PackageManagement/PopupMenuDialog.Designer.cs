namespace PELTELOR.ElreVia.PackageManagement
{
	partial class PopupMenuDialog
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
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupMenuDialog));
            this._removeLanguageButton = new System.Windows.Forms.Button();
            this._addLanguageButton = new System.Windows.Forms.Button();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._defaultTextBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(this._removeLanguageButton);
            groupBox1.Controls.Add(this._addLanguageButton);
            groupBox1.Controls.Add(this._treeTableView);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _removeLanguageButton
            // 
            resources.ApplyResources(this._removeLanguageButton, "_removeLanguageButton");
            this._removeLanguageButton.Name = "_removeLanguageButton";
            this._removeLanguageButton.UseVisualStyleBackColor = true;
            this._removeLanguageButton.Click += new System.EventHandler(this.OnRemoveLanguageButtonClick);
            // 
            // _addLanguageButton
            // 
            resources.ApplyResources(this._addLanguageButton, "_addLanguageButton");
            this._addLanguageButton.Name = "_addLanguageButton";
            this._addLanguageButton.UseVisualStyleBackColor = true;
            this._addLanguageButton.Click += new System.EventHandler(this.OnAddLanguageButtonClick);
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // _defaultTextBox
            // 
            resources.ApplyResources(this._defaultTextBox, "_defaultTextBox");
            this._defaultTextBox.Name = "_defaultTextBox";
            this._defaultTextBox.TextChanged += new System.EventHandler(this.OnDefaultTextChanged);
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Name = "_contextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // PopupMenuDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(groupBox1);
            this.Controls.Add(label1);
            this.Controls.Add(this._defaultTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupMenuDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox _defaultTextBox;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _removeLanguageButton;
		private System.Windows.Forms.Button _addLanguageButton;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
	}
}
