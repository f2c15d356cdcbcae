/*
 * Provides the editor page where the user picks the J1939 database for a manager connector from a
 * drop-down of the database files on disk. register has to run first: it creates the UpdateHandler
 * around a ManagerConfigModel, reloads it and then points the binding sources at the model and its
 * database list. Reload and Save forward to that handler, and unregister disposes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/_can_edt_j1939_manager_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_CANbus_Configuration_Editor.chm::/J1939_Manager_database.htm")]
    public class DatabaseEditorPage : EditorPageBase, IEditorPageAppearance
    {
        /// <summary>
        /// Created in register. Reload, Save and unregister all use it, so none of them may be
        /// called before register.
        /// </summary>
        private UpdateHandler _updateHandler;
        /// <summary>
        /// The view model shared by the update handler and the bindings; a single instance lives as
        /// long as the page.
        /// </summary>
        private ManagerConfigModel _configModel = new ManagerConfigModel();
        private PELTELOR.ElreVia.DeviceEditor.IConnectorEditor _editor;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _lblDatabase;
        private System.Windows.Forms.ComboBox _cbDatabase;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _gbDatabase;
        private System.Windows.Forms.BindingSource _managerConfigBindingSource;
        private System.Windows.Forms.BindingSource databaseListBindingSource;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label24;

        public DatabaseEditorPage()
        {
            InitializeComponent();
        }

        #region register/unregister
        /// <summary>
        /// Called by the factory to register the editorpage.
        /// </summary>
        /// <param name="editor"></param>
        internal void register(IConnectorEditor editor)
        {
            ((ISupportInitialize)_managerConfigBindingSource).BeginInit();

            _editor = editor;
            // Initialize the updatehandler.
            _updateHandler = new UpdateHandler(editor, _configModel);

            // Reload runs inside the BeginInit/EndInit bracket and before the data sources are
            // attached, so the bindings first read the model after the handler's reload.
            _updateHandler.Reload();

            // Bind the controls.
            IConnector connector = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);

            // Replaces the designer's type placeholder with the live model instance.
            _managerConfigBindingSource.DataSource = _configModel;
            // The list is bound to the model's database list itself: Mono's BindingSource does not
            // resolve a data member of an object (chained or not), so the combo would list the
            // model instead of its databases.
            databaseListBindingSource.DataMember = string.Empty;
            // DatabaseList builds a new list from the folder each time it is read, so the
            // drop-down shows the files that were present when the page was registered.
            databaseListBindingSource.DataSource = _configModel.DatabaseList;
            ((ISupportInitialize)_managerConfigBindingSource).EndInit();
        }

        /// <summary>
        /// Called by the factory to unregister the editorpage. 
        /// </summary>
        internal void unregister()
        {
            _updateHandler.Dispose();
        }
        #endregion


        #region IEditorPage Members
        /// <summary>
        /// The caption of the editorpage.
        /// </summary>
        public override String PageName
        {
            get { return Strings.DatabasePageName; }
        }
        #endregion


        #region IEditorPageAppearance Members

        /// <summary>
        /// Constant 0. The position setter below discards any value given to it.
        /// </summary>
        public override byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }

        public override UInt32 EditorPagePosition
        {
            get { return 0; }
            set { }
        }
        #endregion


        #region IEditorPage2 Members

        public String PageIdentifier
        {
            get { return "DatabaseEditorPage"; }
        }

        public void Reload()
        {
            _updateHandler.Reload();
        }

        public void Save(Boolean bCommit)
        {
            _updateHandler.Save(bCommit);
        }
        #endregion IEditorPage2 Members

        #region Component Designer generated code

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

        /// <summary>
        /// The combo box shows each database's name without extension (Value) and writes the file
        /// name with extension (Key) into DatabaseName. Its Enabled state follows
        /// bDatabaseNameCtrlEnabled. The designer chains the list source to the model's
        /// DatabaseList member, which register replaces with the list itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseEditorPage));
            this._lblDatabase = new System.Windows.Forms.Label();
            this._cbDatabase = new System.Windows.Forms.ComboBox();
            this._managerConfigBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.databaseListBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._gbDatabase = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._managerConfigBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseListBindingSource)).BeginInit();
            this._gbDatabase.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblDatabase
            // 
            resources.ApplyResources(this._lblDatabase, "_lblDatabase");
            this._lblDatabase.Name = "_lblDatabase";
            // 
            // _cbDatabase
            // 
            this._cbDatabase.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this._managerConfigBindingSource, "DatabaseName", true));
            this._cbDatabase.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._managerConfigBindingSource, "bDatabaseNameCtrlEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cbDatabase.DataSource = this.databaseListBindingSource;
            this._cbDatabase.DisplayMember = "Value";
            this._cbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbDatabase.FormattingEnabled = true;
            resources.ApplyResources(this._cbDatabase, "_cbDatabase");
            this._cbDatabase.Name = "_cbDatabase";
            this._cbDatabase.ValueMember = "Key";
            // 
            // _managerConfigBindingSource
            // 
            this._managerConfigBindingSource.DataSource = typeof(ManagerConfigModel);
            // 
            // databaseListBindingSource
            // 
            this.databaseListBindingSource.DataMember = "DatabaseList";
            this.databaseListBindingSource.DataSource = this._managerConfigBindingSource;
            // 
            // _gbDatabase
            // 
            this._gbDatabase.BackColor = System.Drawing.Color.Transparent;
            this._gbDatabase.Controls.Add(this.label24);
            this._gbDatabase.Controls.Add(this.label13);
            this._gbDatabase.Controls.Add(this._lblDatabase);
            this._gbDatabase.Controls.Add(this._cbDatabase);
            this._gbDatabase.ExpandedHeight = 86;
            resources.ApplyResources(this._gbDatabase, "_gbDatabase");
            this._gbDatabase.HeaderTooltip = null;
            this._gbDatabase.Name = "_gbDatabase";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Name = "label13";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.BackColor = System.Drawing.Color.Transparent;
            this.label24.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label24.Name = "label24";
            // 
            // DatabaseEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._gbDatabase);
            this.Name = "DatabaseEditorPage";
            ((System.ComponentModel.ISupportInitialize)(this._managerConfigBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseListBindingSource)).EndInit();
            this._gbDatabase.ResumeLayout(false);
            this._gbDatabase.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
