using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	partial class PDOEditorControl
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PDOEditorControl));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btAddPDO = new System.Windows.Forms.ToolStripButton();
			this._btAddMapping = new System.Windows.Forms.ToolStripButton();
			this._btEdit = new System.Windows.Forms.ToolStripButton();
			this._btDelete = new System.Windows.Forms.ToolStripButton();
			this._btMoveUp = new System.Windows.Forms.ToolStripButton();
			this._btMoveDown = new System.Windows.Forms.ToolStripButton();
			this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._MoveSeperator = new System.Windows.Forms.ToolStripSeparator();
			this._moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._AddSeparator = new System.Windows.Forms.ToolStripSeparator();
			this._addPDOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addMappingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._PDOView = new MultiCheckedListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnObject = new System.Windows.Forms.ColumnHeader();
			this.columnBitLength = new System.Windows.Forms.ColumnHeader();
			this._toolStrip.SuspendLayout();
			this._contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._btAddPDO,
			this._btAddMapping,
			this._btEdit,
			this._btDelete,
			this._btMoveUp,
			this._btMoveDown});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btAddPDO
			// 
			this._btAddPDO.Image = Strings.Add;
			this._btAddPDO.Name = "_btAddPDO";
			resources.ApplyResources(this._btAddPDO, "_btAddPDO");
			this._btAddPDO.Click += new System.EventHandler(this._btAddPDO_Click);
			// 
			// _btAddMapping
			// 
			this._btAddMapping.Image = Strings.Add;
			resources.ApplyResources(this._btAddMapping, "_btAddMapping");
			this._btAddMapping.Name = "_btAddMapping";
			this._btAddMapping.Click += new System.EventHandler(this._btAddMapping_Click);
			// 
			// _btEdit
			// 
			this._btEdit.Image = Strings.Edit;
			resources.ApplyResources(this._btEdit, "_btEdit");
			this._btEdit.Name = "_btEdit";
			this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
			// 
			// _btDelete
			// 
			this._btDelete.Image = Strings.Delete;
			resources.ApplyResources(this._btDelete, "_btDelete");
			this._btDelete.Name = "_btDelete";
			this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
			// 
			// _btMoveUp
			// 
			resources.ApplyResources(this._btMoveUp, "_btMoveUp");
			this._btMoveUp.Name = "_btMoveUp";
			this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
			// 
			// _btMoveDown
			// 
			resources.ApplyResources(this._btMoveDown, "_btMoveDown");
			this._btMoveDown.Name = "_btMoveDown";
			this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
			// 
			// _contextMenuStrip
			// 
			resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
			this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._editToolStripMenuItem,
			this._deleteToolStripMenuItem,
			this._MoveSeperator,
			this._moveUpToolStripMenuItem,
			this._moveDownToolStripMenuItem,
			this._AddSeparator,
			this._addPDOToolStripMenuItem,
			this._addMappingToolStripMenuItem});
			this._contextMenuStrip.Name = "contextMenuStrip1";
			// 
			// _editToolStripMenuItem
			// 
			this._editToolStripMenuItem.Image = Strings.Edit;
			this._editToolStripMenuItem.Name = "_editToolStripMenuItem";
			resources.ApplyResources(this._editToolStripMenuItem, "_editToolStripMenuItem");
			this._editToolStripMenuItem.Click += new System.EventHandler(this._editToolStripMenuItem_Click);
			// 
			// _deleteToolStripMenuItem
			// 
			this._deleteToolStripMenuItem.Image = Strings.Delete;
			this._deleteToolStripMenuItem.Name = "_deleteToolStripMenuItem";
			resources.ApplyResources(this._deleteToolStripMenuItem, "_deleteToolStripMenuItem");
			this._deleteToolStripMenuItem.Click += new System.EventHandler(this._deleteToolStripMenuItem_Click);
			// 
			// _MoveSeperator
			// 
			this._MoveSeperator.Name = "_MoveSeperator";
			resources.ApplyResources(this._MoveSeperator, "_MoveSeperator");
			// 
			// _moveUpToolStripMenuItem
			// 
			this._moveUpToolStripMenuItem.Image = Strings.MoveUp;
			this._moveUpToolStripMenuItem.Name = "_moveUpToolStripMenuItem";
			resources.ApplyResources(this._moveUpToolStripMenuItem, "_moveUpToolStripMenuItem");
			this._moveUpToolStripMenuItem.Click += new System.EventHandler(this._moveUpToolStripMenuItem_Click);
			// 
			// _moveDownToolStripMenuItem
			// 
			this._moveDownToolStripMenuItem.Image = Strings.MoveDown;
			this._moveDownToolStripMenuItem.Name = "_moveDownToolStripMenuItem";
			resources.ApplyResources(this._moveDownToolStripMenuItem, "_moveDownToolStripMenuItem");
			this._moveDownToolStripMenuItem.Click += new System.EventHandler(this._moveDownToolStripMenuItem_Click);
			// 
			// _AddSeparator
			// 
			this._AddSeparator.Name = "_AddSeparator";
			resources.ApplyResources(this._AddSeparator, "_AddSeparator");
			// 
			// _addPDOToolStripMenuItem
			// 
			this._addPDOToolStripMenuItem.Image = Strings.Add;
			this._addPDOToolStripMenuItem.Name = "_addPDOToolStripMenuItem";
			resources.ApplyResources(this._addPDOToolStripMenuItem, "_addPDOToolStripMenuItem");
			this._addPDOToolStripMenuItem.Click += new System.EventHandler(this._addPDOToolStripMenuItem_Click);
			// 
			// _addMappingToolStripMenuItem
			// 
			this._addMappingToolStripMenuItem.Image = Strings.Add;
			this._addMappingToolStripMenuItem.Name = "_addMappingToolStripMenuItem";
			resources.ApplyResources(this._addMappingToolStripMenuItem, "_addMappingToolStripMenuItem");
			this._addMappingToolStripMenuItem.Click += new System.EventHandler(this._addMappingToolStripMenuItem_Click);
			// 
			// _PDOView
			// 
			this._PDOView.CheckOnClick = true;
			this._PDOView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnName,
			this.columnObject,
			this.columnBitLength});
			this._PDOView.ContextMenuStrip = this._contextMenuStrip;
			resources.ApplyResources(this._PDOView, "_PDOView");
			this._PDOView.FullRowSelect = true;
			this._PDOView.GridLines = true;
			this._PDOView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._PDOView.HideSelection = false;
			this._PDOView.Name = "_PDOView";
			this._PDOView.OwnerDraw = true;
			this._PDOView.ReadOnly = false;
			this._PDOView.ShowItemToolTips = true;
			this._PDOView.UseCompatibleStateImageBehavior = false;
			this._PDOView.View = System.Windows.Forms.View.Details;
			this._PDOView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this._PDOView_ItemCheck);
			this._PDOView.SelectedIndexChanged += new System.EventHandler(this._PDOView_SelectedIndexChanged);
			this._PDOView.DoubleClick += new System.EventHandler(this._PDOView_DoubleClick);
			this._PDOView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._PDOView_KeyDown);
			this._PDOView.Leave += new System.EventHandler(this._PDOView_Leave);
			// 
			// columnName
			// 
			resources.ApplyResources(this.columnName, "columnName");
			// 
			// columnObject
			// 
			resources.ApplyResources(this.columnObject, "columnObject");
			// 
			// columnBitLength
			// 
			resources.ApplyResources(this.columnBitLength, "columnBitLength");
			// 
			// PDOEditorControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._PDOView);
			this.Controls.Add(this._toolStrip);
			resources.ApplyResources(this, "$this");
			this.Name = "PDOEditorControl";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this._contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btAddPDO;
		private System.Windows.Forms.ToolStripButton _btAddMapping;
		private System.Windows.Forms.ToolStripButton _btEdit;
		private System.Windows.Forms.ToolStripButton _btDelete;
		private MultiCheckedListView _PDOView;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnBitLength;
		private System.Windows.Forms.ColumnHeader columnObject;
		private System.Windows.Forms.ToolStripButton _btMoveUp;
		private System.Windows.Forms.ToolStripButton _btMoveDown;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem _addPDOToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _addMappingToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _moveUpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _moveDownToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _MoveSeperator;
		private System.Windows.Forms.ToolStripSeparator _AddSeparator;
	}
}
