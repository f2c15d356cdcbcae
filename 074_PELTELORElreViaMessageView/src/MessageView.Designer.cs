namespace PELTELOR.ElreVia.MessageView
{
	partial class MessageView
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
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager( typeof( MessageView ) );
            this._treeTableView = new global::PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._timer = new System.Windows.Forms.Timer( this.components );
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._categoryComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._showErrorsButton = new System.Windows.Forms.ToolStripButton();
            this._showWarningsButton = new System.Windows.Forms.ToolStripButton();
            this._showMessagesButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._deleteButton = new System.Windows.Forms.ToolStripButton();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = true;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = global::System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = global::System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources( this._treeTableView, "_treeTableView" );
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = global::System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SizeChanged += new global::System.EventHandler( this.OnTreeTableViewSizeChanged );
            this._treeTableView.DoubleClick += new global::System.EventHandler( this.OnTreeTableViewDoubleClick );
            this._treeTableView.MouseDown += new global::System.Windows.Forms.MouseEventHandler( this.OnTreeTableViewMouseDown );
            this._treeTableView.MouseUp += new global::System.Windows.Forms.MouseEventHandler( this.OnTreeTableViewMouseUp );
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 500;
            this._timer.Tick += new global::System.EventHandler( this.OnTimerTick );
            // 
            // _toolStrip
            // 
            this._toolStrip.GripStyle = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange( new global::System.Windows.Forms.ToolStripItem[] {
            this._categoryComboBox,
            this.toolStripSeparator1,
            this._showErrorsButton,
            this._showWarningsButton,
            this._showMessagesButton,
            this.toolStripSeparator2,
            this._deleteButton} );
            resources.ApplyResources( this._toolStrip, "_toolStrip" );
            this._toolStrip.Name = "_toolStrip";
            // 
            // _categoryComboBox
            // 
            this._categoryComboBox.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._categoryComboBox.Name = "_categoryComboBox";
            resources.ApplyResources( this._categoryComboBox, "_categoryComboBox" );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources( this.toolStripSeparator1, "toolStripSeparator1" );
            // 
            // _showErrorsButton
            // 
            resources.ApplyResources( this._showErrorsButton, "_showErrorsButton" );
            this._showErrorsButton.Name = "_showErrorsButton";
            this._showErrorsButton.Click += new global::System.EventHandler( this.OnShowErrorsButtonClick );
            // 
            // _showWarningsButton
            // 
            resources.ApplyResources( this._showWarningsButton, "_showWarningsButton" );
            this._showWarningsButton.Name = "_showWarningsButton";
            this._showWarningsButton.Click += new global::System.EventHandler( this.OnShowWarningsButtonClick );
            // 
            // _showMessagesButton
            // 
            resources.ApplyResources( this._showMessagesButton, "_showMessagesButton" );
            this._showMessagesButton.Name = "_showMessagesButton";
            this._showMessagesButton.Click += new global::System.EventHandler( this.OnShowMessagesButtonItemClick );
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources( this.toolStripSeparator2, "toolStripSeparator2" );
            // 
            // _deleteButton
            // 
            this._deleteButton.DisplayStyle = global::System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources( this._deleteButton, "_deleteButton" );
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Click += new global::System.EventHandler( this.OnDeleteButtonClick );
            // 
            // MessageView
            // 
            this.Controls.Add( this._treeTableView );
            this.Controls.Add( this._toolStrip );
            resources.ApplyResources( this, "$this" );
            this.Name = "MessageView";
            this._toolStrip.ResumeLayout( false );
            this._toolStrip.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

		}

		#endregion

		private global::PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripComboBox _categoryComboBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton _showErrorsButton;
		private System.Windows.Forms.ToolStripButton _showWarningsButton;
		private System.Windows.Forms.ToolStripButton _showMessagesButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton _deleteButton;
	}
}
