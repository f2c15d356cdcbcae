/*
 * Shows a WinForms page for a local module's identity (vendor name and ID, product name and code,
 * major and minor revision) and lets the user pick a module from a list. Register builds a
 * LocalModuleModel, has an UpdateHandler load it from the connector editor, then binds the
 * controls to it through a BindingSource. Reload and Save later go through the same UpdateHandler,
 * and Unregister disposes it. The _bLoading flag is shared by Register, Reload and the combo box
 * handler, so selection events raised while data loads are not written back into the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace  PELTELOR.ElreVia.DeviceEditorCIP
{
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_module_general.htm")]
    public class ModuleEditorPage :  UserControl, IEditorPage, IEditorPageAppearance, IVerticalTabPageAppearance
    {
        #region Class Members
        /// <summary>
        /// Model the controls are bound to; Register creates a new one on each call.
        /// </summary>
        private LocalModuleModel _configModel;
        /// <summary>
        /// Moves data between the connector editor and _configModel; while it is null, Reload, Save
        /// and Unregister do nothing.
        /// </summary>
        private UpdateHandler _updateHandler;

        //Editor related objects
        private IConnectorEditor _editor;
        #endregion
        /// <summary>
        /// True while Register or Reload is loading data; the combo box handler returns early while
        /// it is set.
        /// </summary>
        bool _bLoading = false;

        private System.ComponentModel.IContainer components;
        private Panel panel1;
        private ExpandableGroupBox expandableGroupBox1;
        private ComboBox _cBModuleSelection;
        private Label _lbModuleSelection;
        private PictureBox _pBENIPLogo;
        private Label _lbVendorName;
        private TextBox _tBVendorName;
        /// <summary>
        /// Bound to MinorRevision; the designer limits it to 1..255.
        /// </summary>
        private NumericUpDown _numMinorRevision;
        private Label _lbVendorID;
        private Label _lbMinorRevision;
        /// <summary>
        /// Bound to MajorRevision; the designer limits it to 1..127.
        /// </summary>
        private NumericUpDown _numMajorRevision;
        /// <summary>
        /// Bound to VendorID; the designer limits it to 1..10000.
        /// </summary>
        private NumericUpDown _numVendorID;
        private Label _lbProductName;
        private Label _lbMajorRevision;
        /// <summary>
        /// Bound to ProductCode; range 0..65535, because the designer sets only the maximum and
        /// NumericUpDown's default minimum is 0.
        /// </summary>
        private NumericUpDown _numProductCode;
        private TextBox _tBProductName;
        private Label _lbProductCode;
        /// <summary>
        /// At design time its DataSource is the LocalModuleModel type, which only gives the
        /// bindings their property names; Register replaces it with the live model instance.
        /// </summary>
        private BindingSource _bindingSourceDeviceInfo;

        #region Constructor/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ModuleEditorPage()
        {
            InitializeComponent();
        }
        #endregion

        #region IEditorPage members
        /// <summary>
        /// Register to the device editor.
        /// </summary>
        /// <param name="editor">
        /// Reference to the device editor.
        /// </param>
        public void Register(IConnectorEditor editor)
        {
            ((System.ComponentModel.ISupportInitialize)_bindingSourceDeviceInfo).BeginInit();
            try
            {
                // Set before the combo box gets its data, so the SelectedValueChanged events
                // raised by the DataSource and SelectedItem assignments below do not overwrite the
                // model's selection.
                this._bLoading = true;
                //Store the editor interface
                Editor = editor;

                //Create proxy module
                _configModel = new LocalModuleModel();

                //create a update handler object
                _updateHandler = new UpdateHandler(editor, _configModel);

                // Reload editor
                _updateHandler.Reload();

                // Swapping in the instance makes every designer binding (text boxes, numeric
                // fields, combo Enabled) read the loaded model; BeginInit above defers applying it
                // until EndInit in finally.
                _bindingSourceDeviceInfo.DataSource = _configModel;

                _cBModuleSelection.DataSource = _configModel.ModuleList;
                _cBModuleSelection.SelectedItem = _configModel.SelectedModule;

                // Items are KeyValuePair<string, string>: the pair's Value is the shown text and
                // its Key is the selected value.
                _cBModuleSelection.DisplayMember = "Value";
                _cBModuleSelection.ValueMember = "Key";
            }
            // ignore all excepions as this produce a critical error in device editor
            // if the customer doesn't have a valid license
            catch
            {
            }
            finally
            {
                // Runs even when a step above threw, so the flag never stays set and later user
                // selections still reach the model.
                this._bLoading = false;
                ((System.ComponentModel.ISupportInitialize)_bindingSourceDeviceInfo).EndInit();
            }
        }

        /// <summary>
        /// Unregisters the page from the device editor and cleans up all resources.
        /// </summary>
        public void Unregister()
        {
            if (_updateHandler != null)
            {
                // Disposes the handler; the field keeps its reference.
                _updateHandler.Dispose();
            }
        }

        /// <summary>
        /// Called, when the page shall be reloaded.
        /// </summary>
        public void Reload()
        {
            if (_updateHandler != null)
            {
                try
                {
                    // Stops the combo box handler from writing selection changes back while the
                    // model reloads.
                    this._bLoading = true;
                    _updateHandler.Reload();
                }
                finally
                {
                    // Clears the flag even if the reload throws; unlike Register, the exception
                    // then goes on to the caller.
                    this._bLoading = false;
                }
            }
        }

        /// <summary>
        /// Called, when the page shall be saved.
        /// </summary>
        /// <param name="bCommit">
        /// True, if the device shall be committed.
        /// </param>
        public void Save(bool bCommit)
        {
            if (_updateHandler != null)
            {
                // bCommit is passed through unchanged; the page itself saves nothing.
                _updateHandler.Save(bCommit);
            }
        }

        #region Properties
        /// <summary>
        /// Editor property.
        /// </summary>
        public IConnectorEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }
        #endregion
        #endregion
        #region IEditorPageAppearance members

        /// <summary>
        /// Name of the page as it is shown to the user.  The implementation doesn't have to return a fixed string, i.e.
        /// it may provide different languages.
        /// </summary>
        public string PageName
        {
            // Localized text from the Strings resources.
            get { return Strings.GeneralConfigurationPageName; }
        }
        
        /// <summary>
        /// The page's icon or Icon.Empty, if it doesn't provide any icon.
        /// </summary>
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// The control that is displayed in the tab page.
        /// </summary>
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the page identifier with which all controls registered via the editor page interface will be identified in the 
        /// XML GUI templates. To be precise: The actual NodeID of e.g. label controls will be <see cref="PageIdentifier"/>.Label
        /// </summary>
        public string PageIdentifier
        {
            get { return "ModuleEditorPage"; }
        }

        /// <summary>
        /// The Background color
        /// </summary>
        public Color BackgroundColor
        {
            get { return Color.Empty; }
            // The setter discards the value, so the getter keeps returning Color.Empty.
            set { }
        }

        /// <summary>
        /// The selection Marker color
        /// </summary>
        public Color MarkerColor
        {
            get { return Color.Empty; }
            set { }
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        public string ToolTipText
        {
            get { return string.Empty; }
        }
        #endregion
        /// <summary>
        /// Copies the user's combo box choice into the model's SelectedModule, except while
        /// loading.
        /// </summary>
        void _cBModuleSelection_SelectedValueChanged(object sender, EventArgs e)
        {
            if (this._bLoading)
                return;

            // Null or any item that is not a string pair fails this check, leaving the model's
            // selection unchanged.
            if (this._cBModuleSelection.SelectedItem is KeyValuePair<string, string>)
            {
                KeyValuePair<string, string> moduleItem = (KeyValuePair<string, string>)this._cBModuleSelection.SelectedItem;

                this._configModel.SelectedModule = moduleItem;
            }
        }
        /// <summary>
        /// Disposes the designer container, which holds the binding source, along with the control;
        /// _updateHandler is left to Unregister.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModuleEditorPage));
            this.panel1 = new System.Windows.Forms.Panel();
            this.expandableGroupBox1 = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._pBENIPLogo = new System.Windows.Forms.PictureBox();
            this._lbVendorName = new System.Windows.Forms.Label();
            this._tBVendorName = new System.Windows.Forms.TextBox();
            this._bindingSourceDeviceInfo = new System.Windows.Forms.BindingSource(this.components);
            this._numMinorRevision = new System.Windows.Forms.NumericUpDown();
            this._lbVendorID = new System.Windows.Forms.Label();
            this._lbMinorRevision = new System.Windows.Forms.Label();
            this._numMajorRevision = new System.Windows.Forms.NumericUpDown();
            this._numVendorID = new System.Windows.Forms.NumericUpDown();
            this._lbProductName = new System.Windows.Forms.Label();
            this._lbMajorRevision = new System.Windows.Forms.Label();
            this._numProductCode = new System.Windows.Forms.NumericUpDown();
            this._tBProductName = new System.Windows.Forms.TextBox();
            this._lbProductCode = new System.Windows.Forms.Label();
            this._lbModuleSelection = new System.Windows.Forms.Label();
            this._cBModuleSelection = new System.Windows.Forms.ComboBox();
            this.panel1.SuspendLayout();
            this.expandableGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pBENIPLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDeviceInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMinorRevision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMajorRevision)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorID)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductCode)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.expandableGroupBox1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // expandableGroupBox1
            // 
            resources.ApplyResources(this.expandableGroupBox1, "expandableGroupBox1");
            this.expandableGroupBox1.BackColor = System.Drawing.Color.Transparent;
            this.expandableGroupBox1.Controls.Add(this._pBENIPLogo);
            this.expandableGroupBox1.Controls.Add(this._lbVendorName);
            this.expandableGroupBox1.Controls.Add(this._tBVendorName);
            this.expandableGroupBox1.Controls.Add(this._numMinorRevision);
            this.expandableGroupBox1.Controls.Add(this._lbVendorID);
            this.expandableGroupBox1.Controls.Add(this._lbMinorRevision);
            this.expandableGroupBox1.Controls.Add(this._numMajorRevision);
            this.expandableGroupBox1.Controls.Add(this._numVendorID);
            this.expandableGroupBox1.Controls.Add(this._lbProductName);
            this.expandableGroupBox1.Controls.Add(this._lbMajorRevision);
            this.expandableGroupBox1.Controls.Add(this._numProductCode);
            this.expandableGroupBox1.Controls.Add(this._tBProductName);
            this.expandableGroupBox1.Controls.Add(this._lbProductCode);
            this.expandableGroupBox1.Controls.Add(this._lbModuleSelection);
            this.expandableGroupBox1.Controls.Add(this._cBModuleSelection);
            this.expandableGroupBox1.ExpandedHeight = 234;
            this.expandableGroupBox1.HeaderFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.expandableGroupBox1.HeaderTooltip = null;
            this.expandableGroupBox1.Name = "expandableGroupBox1";
            // 
            // _pBENIPLogo
            // 
            this._pBENIPLogo.Image = Strings.EtherNetIPLogo;
            resources.ApplyResources(this._pBENIPLogo, "_pBENIPLogo");
            this._pBENIPLogo.Name = "_pBENIPLogo";
            this._pBENIPLogo.TabStop = false;
            // 
            // _lbVendorName
            // 
            resources.ApplyResources(this._lbVendorName, "_lbVendorName");
            this._lbVendorName.Name = "_lbVendorName";
            // 
            // _tBVendorName
            // 
            this._tBVendorName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceDeviceInfo, "VendorName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tBVendorName, "_tBVendorName");
            this._tBVendorName.Name = "_tBVendorName";
            this._tBVendorName.ReadOnly = true;
            // 
            // _bindingSourceDeviceInfo
            // 
            this._bindingSourceDeviceInfo.DataSource = typeof(PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter.LocalModuleModel);
            // 
            // _numMinorRevision
            // 
            this._numMinorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "MinorRevision", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numMinorRevision, "_numMinorRevision");
            this._numMinorRevision.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numMinorRevision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numMinorRevision.Name = "_numMinorRevision";
            this._numMinorRevision.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lbVendorID
            // 
            resources.ApplyResources(this._lbVendorID, "_lbVendorID");
            this._lbVendorID.Name = "_lbVendorID";
            // 
            // _lbMinorRevision
            // 
            resources.ApplyResources(this._lbMinorRevision, "_lbMinorRevision");
            this._lbMinorRevision.Name = "_lbMinorRevision";
            // 
            // _numMajorRevision
            // 
            this._numMajorRevision.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "MajorRevision", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numMajorRevision, "_numMajorRevision");
            this._numMajorRevision.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numMajorRevision.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numMajorRevision.Name = "_numMajorRevision";
            this._numMajorRevision.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _numVendorID
            // 
            this._numVendorID.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "VendorID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numVendorID, "_numVendorID");
            this._numVendorID.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this._numVendorID.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numVendorID.Name = "_numVendorID";
            this._numVendorID.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _lbProductName
            // 
            resources.ApplyResources(this._lbProductName, "_lbProductName");
            this._lbProductName.Name = "_lbProductName";
            // 
            // _lbMajorRevision
            // 
            resources.ApplyResources(this._lbMajorRevision, "_lbMajorRevision");
            this._lbMajorRevision.Name = "_lbMajorRevision";
            // 
            // _numProductCode
            // 
            this._numProductCode.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._bindingSourceDeviceInfo, "ProductCode", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._numProductCode, "_numProductCode");
            this._numProductCode.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numProductCode.Name = "_numProductCode";
            this._numProductCode.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _tBProductName
            // 
            this._tBProductName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._bindingSourceDeviceInfo, "ProductName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this._tBProductName, "_tBProductName");
            this._tBProductName.Name = "_tBProductName";
            this._tBProductName.ReadOnly = true;
            // 
            // _lbProductCode
            // 
            resources.ApplyResources(this._lbProductCode, "_lbProductCode");
            this._lbProductCode.Name = "_lbProductCode";
            // 
            // _lbModuleSelection
            // 
            resources.ApplyResources(this._lbModuleSelection, "_lbModuleSelection");
            this._lbModuleSelection.Name = "_lbModuleSelection";
            // 
            // _cBModuleSelection
            // 
            this._cBModuleSelection.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this._bindingSourceDeviceInfo, "ModuleSelectionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._cBModuleSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cBModuleSelection.FormattingEnabled = true;
            resources.ApplyResources(this._cBModuleSelection, "_cBModuleSelection");
            this._cBModuleSelection.Name = "_cBModuleSelection";
            this._cBModuleSelection.SelectedValueChanged += new System.EventHandler(this._cBModuleSelection_SelectedValueChanged);
            // 
            // ModuleEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panel1);
            this.Name = "ModuleEditorPage";
            this.panel1.ResumeLayout(false);
            this.expandableGroupBox1.ResumeLayout(false);
            this.expandableGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pBENIPLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSourceDeviceInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMinorRevision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numMajorRevision)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorID)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductCode)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
