/*
 * Modal window listing imported logger entries. Its four-column table model turns each entry into
 * one root row with severity, timestamp, description and component. The constructor fills the
 * table and attaches an ExceptionLogEntryCommonEventHandlers instance, which carries the device
 * GUID, to the view's mouse-up and double-click events so exception entries can open their source
 * position. Column widths are kept as fixed fractions of the view width whenever the handle is
 * created or the form is resized.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_edt_device_log.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Log_device.htm")]
	public class ImportedLoggerEntriesDialog : System.Windows.Forms.Form
	{
		private IImportedLoggerEntries[] _entries;
        /// <summary>
        /// One handler instance per dialog, since it holds the device GUID used to resolve
        /// exception entries.
        /// </summary>
        ExceptionLogEntryCommonEventHandlers _exceptionLogentryEventHandler;
		private System.ComponentModel.IContainer components;
		private Button _buttonClose;
		private TreeTableView _treeViewImportedLoggerEntries;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _tbLoggerName;
		
		#region Initialization and Cleanup
		
		public ImportedLoggerEntriesDialog(string loggerName, IImportedLoggerEntries[] entries, Guid plcGuid)
		{
			InitializeComponent();
			this._entries = entries;
            // The model must be assigned after InitializeComponent, which sets Model to null; the
            // model also supplies the four columns that the width code indexes.
            this._treeViewImportedLoggerEntries.Model = new ModelImportedLoggerEntries(entries);
            this._tbLoggerName.Text = loggerName;

            _exceptionLogentryEventHandler = new ExceptionLogEntryCommonEventHandlers();
            _exceptionLogentryEventHandler.PLCGuid = plcGuid;
            this._treeViewImportedLoggerEntries.MouseUp += new System.Windows.Forms.MouseEventHandler(_exceptionLogentryEventHandler.OnTreeTableViewMouseUp);
            this._treeViewImportedLoggerEntries.DoubleClick += new System.EventHandler(_exceptionLogentryEventHandler.OnOpenSourcePositionForException);
		}
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The fractions 1/10, 1/5, 1/2 and 1/5 add up to the full width; with integer
            // division, an 805-pixel view gives 80, 161, 402 and 161, leaving a few pixels unused.
            this._treeViewImportedLoggerEntries.Columns[0].Width = this._treeViewImportedLoggerEntries.Width / 10;
            this._treeViewImportedLoggerEntries.Columns[1].Width = this._treeViewImportedLoggerEntries.Width / 5;
            this._treeViewImportedLoggerEntries.Columns[2].Width = this._treeViewImportedLoggerEntries.Width / 2;
            this._treeViewImportedLoggerEntries.Columns[3].Width = this._treeViewImportedLoggerEntries.Width / 5;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Size changes can arrive while the form is still being built, before the constructor
            // assigns the model and its columns exist, so an empty column list skips the resize.
            if (this._treeViewImportedLoggerEntries.Columns.Count == 0)
                return;

            this._treeViewImportedLoggerEntries.Columns[0].Width = this._treeViewImportedLoggerEntries.Width / 10;
            this._treeViewImportedLoggerEntries.Columns[1].Width = this._treeViewImportedLoggerEntries.Width / 5;
            this._treeViewImportedLoggerEntries.Columns[2].Width = this._treeViewImportedLoggerEntries.Width / 2;
            this._treeViewImportedLoggerEntries.Columns[3].Width = this._treeViewImportedLoggerEntries.Width / 5;
        }
		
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportedLoggerEntriesDialog));
            this._buttonClose = new System.Windows.Forms.Button();
            this._treeViewImportedLoggerEntries = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label1 = new System.Windows.Forms.Label();
            this._tbLoggerName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _buttonClose
            // 
            resources.ApplyResources(this._buttonClose, "_buttonClose");
            this._buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonClose.Name = "_buttonClose";
            this._buttonClose.UseVisualStyleBackColor = true;
            // 
            // _treeViewImportedLoggerEntries
            // 
            resources.ApplyResources(this._treeViewImportedLoggerEntries, "_treeViewImportedLoggerEntries");
            this._treeViewImportedLoggerEntries.BackColor = System.Drawing.SystemColors.Window;
            this._treeViewImportedLoggerEntries.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeViewImportedLoggerEntries.DoNotShrinkColumnsAutomatically = false;
            this._treeViewImportedLoggerEntries.ForceFocusOnClick = false;
            this._treeViewImportedLoggerEntries.GridLines = true;
            this._treeViewImportedLoggerEntries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeViewImportedLoggerEntries.HideSelection = true;
            this._treeViewImportedLoggerEntries.ImmediateEdit = false;
            this._treeViewImportedLoggerEntries.Indent = 20;
            this._treeViewImportedLoggerEntries.KeepColumnWidthsAdjusted = false;
            this._treeViewImportedLoggerEntries.Model = null;
            this._treeViewImportedLoggerEntries.MultiSelect = true;
            this._treeViewImportedLoggerEntries.Name = "_treeViewImportedLoggerEntries";
            this._treeViewImportedLoggerEntries.NoSearchStrings = false;
            this._treeViewImportedLoggerEntries.OpenEditOnDblClk = false;
            this._treeViewImportedLoggerEntries.ReadOnly = false;
            this._treeViewImportedLoggerEntries.Scrollable = true;
            this._treeViewImportedLoggerEntries.ShowLines = true;
            this._treeViewImportedLoggerEntries.ShowPlusMinus = false;
            this._treeViewImportedLoggerEntries.ShowRootLines = true;
            this._treeViewImportedLoggerEntries.ToggleOnDblClk = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbLoggerName
            // 
            resources.ApplyResources(this._tbLoggerName, "_tbLoggerName");
            this._tbLoggerName.Name = "_tbLoggerName";
            // 
            // ImportedLoggerEntriesDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tbLoggerName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._treeViewImportedLoggerEntries);
            this.Controls.Add(this._buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ImportedLoggerEntriesDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#endregion

	}

    /// <summary>
    /// Flat, non-hierarchical table model: the four columns are added in the order Severity,
    /// Timestamp, Description, Component, which the dialog's width indices 0 to 3 rely on, and each
    /// entry becomes one root node in array order.
    /// </summary>
    public class ModelImportedLoggerEntries : AbstractTreeTableModel
    {
        private IImportedLoggerEntries[] _entries;
        
        public ModelImportedLoggerEntries(IImportedLoggerEntries[] entries)
        {
            this._entries = entries;
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Severity, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Timestamp, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Description, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.LoggerColumn_Component, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            
    		foreach (IImportedLoggerEntries entry in entries)
        		UnderlyingModel.AddRootNode(new TreeNodeImportedLoggerNodes(entry));
        }

    }

}
