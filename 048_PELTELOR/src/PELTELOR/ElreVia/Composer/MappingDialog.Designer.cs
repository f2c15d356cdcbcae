using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
namespace PELTELOR.ElreVia.Composer
{
    public partial class MappingDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MappingDialog));
            this._configPanel = new System.Windows.Forms.SplitContainer();
            this._treeComposer = new TreeTableView();
            this._projectPanel = new System.Windows.Forms.SplitContainer();
            this._panelConnections = new PELTELOR.ElreVia.Composer.MappingControl();
            this._treeConfig = new TreeTableView();
            this._btClose = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_btPrint = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._configPanel)).BeginInit();
            this._configPanel.Panel1.SuspendLayout();
            this._configPanel.Panel2.SuspendLayout();
            this._configPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._projectPanel)).BeginInit();
            this._projectPanel.Panel1.SuspendLayout();
            this._projectPanel.Panel2.SuspendLayout();
            this._projectPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _configPanel
            // 
            resources.ApplyResources(this._configPanel, "_configPanel");
            this._configPanel.Name = "_configPanel";
            // 
            // _configPanel.Panel1
            // 
            this._configPanel.Panel1.Controls.Add(this._treeComposer);
            resources.ApplyResources(this._configPanel.Panel1, "_configPanel.Panel1");
            // 
            // _configPanel.Panel2
            // 
            this._configPanel.Panel2.Controls.Add(this._projectPanel);
            // 
            // _treeComposer
            // 
            this._treeComposer.AllowDrop = true;
            this._treeComposer.BackColor = System.Drawing.SystemColors.Window;
            this._treeComposer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeComposer, "_treeComposer");
            this._treeComposer.DoNotShrinkColumnsAutomatically = false;
            this._treeComposer.ForceFocusOnClick = false;
            this._treeComposer.GridLines = false;
            this._treeComposer.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeComposer.HideSelection = true;
            this._treeComposer.ImmediateEdit = false;
            this._treeComposer.Indent = 20;
            this._treeComposer.KeepColumnWidthsAdjusted = false;
            this._treeComposer.Model = null;
            this._treeComposer.MultiSelect = false;
            this._treeComposer.Name = "_treeComposer";
            this._treeComposer.OpenEditOnDblClk = true;
            this._treeComposer.ReadOnly = false;
            this._treeComposer.Scrollable = true;
            this._treeComposer.ShowLines = true;
            this._treeComposer.ShowPlusMinus = true;
            this._treeComposer.ShowRootLines = true;
            this._treeComposer.SelectionChanged += new System.EventHandler(this._treeComposer_SelectionChanged);
            this._treeComposer.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this._treeComposer_NodeDrag);
            this._treeComposer.SizeChanged += new System.EventHandler(this._treeComposer_SizeChanged);
            this._treeComposer.DragDrop += new System.Windows.Forms.DragEventHandler(this._treeComposer_DragDrop);
            this._treeComposer.DragOver += new System.Windows.Forms.DragEventHandler(this._treeComposer_DragOver);
            this._treeComposer.DoubleClick += new System.EventHandler(this._treeComposer_DoubleClick);
            this._treeComposer.KeyUp += new System.Windows.Forms.KeyEventHandler(this._treeComposer_KeyUp);
            // 
            // _projectPanel
            // 
            resources.ApplyResources(this._projectPanel, "_projectPanel");
            this._projectPanel.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._projectPanel.Name = "_projectPanel";
            // 
            // _projectPanel.Panel1
            // 
            this._projectPanel.Panel1.Controls.Add(this._panelConnections);
            // 
            // _projectPanel.Panel2
            // 
            this._projectPanel.Panel2.Controls.Add(this._treeConfig);
            // 
            // _panelConnections
            // 
            this._panelConnections.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._panelConnections, "_panelConnections");
            this._panelConnections.Name = "_panelConnections";
            // 
            // _treeConfig
            // 
            this._treeConfig.AllowDrop = true;
            this._treeConfig.BackColor = System.Drawing.SystemColors.Window;
            this._treeConfig.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeConfig, "_treeConfig");
            this._treeConfig.DoNotShrinkColumnsAutomatically = false;
            this._treeConfig.ForceFocusOnClick = false;
            this._treeConfig.GridLines = false;
            this._treeConfig.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treeConfig.HideSelection = true;
            this._treeConfig.ImmediateEdit = false;
            this._treeConfig.Indent = 20;
            this._treeConfig.KeepColumnWidthsAdjusted = false;
            this._treeConfig.Model = null;
            this._treeConfig.MultiSelect = false;
            this._treeConfig.Name = "_treeConfig";
            this._treeConfig.OpenEditOnDblClk = true;
            this._treeConfig.ReadOnly = false;
            this._treeConfig.Scrollable = true;
            this._treeConfig.ShowLines = true;
            this._treeConfig.ShowPlusMinus = true;
            this._treeConfig.ShowRootLines = true;
            this._treeConfig.SelectionChanged += new System.EventHandler(this._treeConfig_SelectionChanged);
            this._treeConfig.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this._treeConfig_NodeDrag);
            this._treeConfig.DragDrop += new System.Windows.Forms.DragEventHandler(this._treeConfig_DragDrop);
            this._treeConfig.DragOver += new System.Windows.Forms.DragEventHandler(this._treeConfig_DragOver);
            this._treeConfig.DoubleClick += new System.EventHandler(this._treeConfig_DoubleClick);
            this._treeConfig.KeyUp += new System.Windows.Forms.KeyEventHandler(this._treeConfig_KeyUp);
            // 
            // _btClose
            // 
            resources.ApplyResources(this._btClose, "_btClose");
            this._btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btClose.Name = "_btClose";
            this._btClose.UseVisualStyleBackColor = true;
            this._btClose.Click += new System.EventHandler(this._btClose_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this._configPanel);
            this.panel1.Name = "panel1";
            // 
            // m_btPrint
            // 
            resources.ApplyResources(this.m_btPrint, "m_btPrint");
            this.m_btPrint.Name = "m_btPrint";
            this.m_btPrint.UseVisualStyleBackColor = true;
            this.m_btPrint.Click += new System.EventHandler(this.m_btPrint_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_btPrint);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._btClose);
            this.Name = "MappingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._configPanel.Panel1.ResumeLayout(false);
            this._configPanel.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._configPanel)).EndInit();
            this._configPanel.ResumeLayout(false);
            this._projectPanel.Panel1.ResumeLayout(false);
            this._projectPanel.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._projectPanel)).EndInit();
            this._projectPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private Button _btClose;
        private SplitContainer _configPanel;
        private SplitContainer _projectPanel;
        private TreeTableView _treeConfig;
        private TreeTableView _treeComposer;
        private MappingControl _panelConnections;
        private Panel panel1;
        private Button m_btPrint;
    }
}
