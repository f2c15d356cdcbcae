/*
 * Properties page for an application's target memory overrides: input, output, memory and static
 * area sizes. Reload copies the sizes from the read object into the text boxes. While it runs,
 * _reloading makes the change handlers return early, so these programmatic edits are not written
 * back. A user edit goes through UpdateApplication, which asks once for confirmation and then
 * parses every box into its named property of the modifiable object by reflection. RestoreDefaults
 * seeds the sizes from the device's target settings and reloads. Initialize must run before any
 * member that reaches _editor.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ApplicationObject
{
    public class TargetMemorySettings : UserControl, IPropertiesEditorView, IEditor
    {
        /// <summary>
        /// Set by Initialize. Every object access is delegated to it, so it must not be null when
        /// the object is read or modified.
        /// </summary>
        private IEditor _editor;
        /// <summary>
        /// True only while Reload runs. UpdateApplication and CheckedChanged return at once when it
        /// is set.
        /// </summary>
        private bool _reloading;
        /// <summary>
        /// Becomes true once the user answers Yes. Nothing in this class resets it, so the prompt
        /// is not shown again for this control.
        /// </summary>
        private bool _changesConfirmed;

        /// <summary>
        /// Maps UI controls to corresponding properties of the APP-Object.
        /// </summary>
        InputFields _inputs;

        private IContainer components;
        private CheckBox _cbSettingsEnabled;
        private Label label1;
        private TextBox _tbInputSize;
        private TextBox _tbOutputSize;
        private Label label2;
        private TextBox _tbMemorySize;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private ErrorProvider _errorProvider;
        private Label _lbStaticBytes;
        private TextBox _tbStaticSize;
        private Label _lbStaticSize;
        private TextBox _tbOEMInfo;

        public TargetMemorySettings()
        {
            // The controls must exist before _inputs pairs them with property names.
            InitializeComponent();

            // Set Name of the APP-Object properties:
            _inputs = new InputFields() { { _tbInputSize, "TargetInputSize" }, { _tbOutputSize, "TargetOutputSize" }, { _tbMemorySize, "TargetMemorySize" }, { _tbStaticSize, "TargetStaticSize" }};
        }

        private void UpdateStatus()
        {
            // The static size box follows the checkbox as well, even when that row is hidden.
            _tbMemorySize.Enabled = _tbStaticSize.Enabled = _tbOutputSize.Enabled = _tbInputSize.Enabled =  _cbSettingsEnabled.Checked;
        }

        //
        // Event Handler for UI
        //
        void _cbSettingsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // UpdateApplication stores the new override flag and asks for confirmation first.
            // Once confirmed, RestoreDefaults then replaces the sizes, so toggling either way resets
            // them to the device defaults.
            if (_reloading)
                return;
            UpdateApplication();
            // When the user declines, UpdateApplication has already reloaded the stored values, so
            // the defaults are not applied.
            if (_changesConfirmed)
                RestoreDefaults();
        }

        private void HandleKeyDown(KeyPressEventArgs e)
        {
            // Digits and control characters such as backspace get through. Pasted text can still
            // be non-numeric, which is why CheckAndSetValue parses again.
            if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
                e.Handled = true;
        }

        /// <summary>
        /// Resets the Dialog.
        /// </summary>
        private void ResetValues()
        {
            // Setting Checked raises CheckedChanged only if the state changes and Reload is not
            // running. That event can prompt and write before RestoreDefaults runs here.
            _cbSettingsEnabled.Checked = false;
            RestoreDefaults();
        }

        void _tbInputSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            // All four KeyPress handlers share the same digit filter.
            HandleKeyDown(e);
        }

        void _tbOutputSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            HandleKeyDown(e);
        }

        void _tbMemorySize_KeyPress(object sender, KeyPressEventArgs e)
        {
            HandleKeyDown(e);
        }

        void _tbStaticSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            HandleKeyDown(e);
        }

        public void Initialize(IEditor editor)
        {
            // Throws ArgumentNullException for a null editor.
            if (editor == null)
                throw new ArgumentNullException("editor");

            _editor = editor;
        }

        public int ProjectHandle { get { return _editor.ProjectHandle; } }
        public Guid ObjectGuid { get { return _editor.ObjectGuid; } }

        /// <summary>
        /// Parameter unnecessary
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        /// <summary>
        /// Sets hint to user for OEM customized sizes
        /// </summary>
        private void SetOEMCustomizationText() {
            // The box is hidden and cleared first, so a failed lookup leaves it hidden.
            _tbOEMInfo.Visible = false;
            _tbOEMInfo.Text = string.Empty;
            // Any exception from the customization lookup is swallowed, and the info box stays
            // empty.
            try
            {
                IOEMCustomization customization = APEnvironment.Engine.OEMCustomization;
                if (customization != null && customization.HasValue("Application", "TargetMemorySettingInfo")) {
                    _tbOEMInfo.Text = customization.GetStringValue("Application", "TargetMemorySettingInfo");
                }
            }
            catch {
            }
            // Shown only when the OEM text holds more than whitespace.
            _tbOEMInfo.Visible = ! String.IsNullOrWhiteSpace(_tbOEMInfo.Text);
        }

        public void Reload()
        {
            // This guard also stops the nested Reload that RestoreDefaults triggers during a
            // reload.
            if (_reloading)
                return; // Prevent triggering of events due to changed UI-values.

            _reloading = true;
            try
            {
                IMetaObject mo = this.GetObjectToRead();
                ApplicationObject app = (mo.Object as ApplicationObject);

                // All four sizes at zero are treated as never set, so device defaults are written.
                // The nested Reload returns at the guard, so this pass fills the boxes from app.
                if (app.TargetInputSize == 0 && app.TargetOutputSize == 0 && app.TargetMemorySize == 0 && app.TargetStaticSize == 0) {
                    RestoreDefaults();
                }
                // Assigning Checked fires CheckedChanged, which returns early because _reloading
                // is set.
                _cbSettingsEnabled.Checked =  app.OverrideTargetMemorySizes;
                _tbInputSize.Text = app.TargetInputSize.ToString();
                _tbOutputSize.Text = app.TargetOutputSize.ToString();
                _tbMemorySize.Text = app.TargetMemorySize.ToString();
                _tbStaticSize.Text = app.TargetStaticSize.ToString();
                // The static size label, box and unit label appear only when the application
                // allows a user-defined static size.
                _lbStaticSize.Visible = _tbStaticSize.Visible = _lbStaticBytes.Visible = app.AllowUserDefinedStaticSize;
                SetOEMCustomizationText();
            }
            catch
            {
                return;
            }
            finally
            {
                _reloading = false;
                UpdateStatus();
            }
        }

        /// <summary>
        /// Parses the box as Int32 and writes it to the named property, converted to that
        /// property's type. For example, "4096" becomes 4096. Empty text or "99999999999" fails
        /// TryParse, so the box gets an error mark and the property keeps its old value.
        /// </summary>
        private void CheckAndSetValue(TextBox tb, string property, ApplicationObject app)
        {
            int val;
            if (Int32.TryParse(tb.Text, out val))
            {
                if (app != null)
                {
                    var propertyInfo = app.GetType().GetProperty(property);
                    System.Diagnostics.Debug.Assert(propertyInfo != null);
                    propertyInfo.SetValue(app, Convert.ChangeType(val, propertyInfo.PropertyType), null);
                }
            }
            else
            {
                string stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemoryInvalidInput");
                _errorProvider.SetError(tb, stMessage);
            }
        }

        private void UpdateApplication()
        {
            if (_reloading)
                return; // Prevent triggering of events due to changed UI-values.

            // Asks only until the user has agreed once. The default answer is No.
            if (!_changesConfirmed)
            {
                string s = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TargetMemorySettingsRequiresCleanAll");
                PromptResult choice = APEnvironment.MessageService.Prompt(s, PromptChoice.YesNo, PromptResult.No, "TargetMemorySettingsRequiresCleanAll");
                _changesConfirmed = (choice == PromptResult.Yes);
            }
            // On refusal, Reload puts the stored values back into the UI. The flag stays false, so
            // the next edit asks again.
            if (!_changesConfirmed)
            {
                Reload();
                return;
            }

            IMetaObject mo = this.GetObjectToModify();
            ApplicationObject app = (mo.Object as ApplicationObject);
            // Old error marks are cleared before validating, so only boxes that fail now are
            // flagged.
            _errorProvider.Clear();

            // Each field is checked on its own, and one invalid box does not stop the others from
            // being written.
            foreach (var input in _inputs)
            {
                CheckAndSetValue(input.Item1, input.Item2, app);
            }
            
            // The override flag is stored even if some field failed to parse.
            app.OverrideTargetMemorySizes = _cbSettingsEnabled.Checked;

            // After the sizes change, the download context of this application object is cleared.
            APEnvironment.LanguageModelMgr.ClearDownloadContext(mo.ObjectGuid);

            UpdateStatus();
        }

        /// <summary>
        /// Restores target memory settings from the device's target settings.
        /// </summary>
        private void RestoreDefaults()
        {
            // All four values are read before any is assigned, so a failed lookup of the device or
            // its settings changes none of them. Exceptions are swallowed.
            try
            {
                IMetaObject mo = this.GetObjectToModify();
                ApplicationObject app = (mo.Object as ApplicationObject);
                var dev = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, app.DeviceGuid).Object as IDeviceObject;
                var ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
                var mems = LocalTargetSettings.MemorySize.GetIntValue(ts);
                var ips = LocalTargetSettings.InputSize.GetIntValue(ts);
                var ops = LocalTargetSettings.OutputSize.GetIntValue(ts);
                var statics = LocalTargetSettings.StaticAreaSize.GetIntValue(ts);
                app.TargetMemorySize = mems;
                app.TargetInputSize = ips;
                app.TargetOutputSize = ops;
                app.TargetStaticSize = statics;
            }
            catch
            {
            }
            // Runs even after a failure so the UI matches the object. Inside Reload it returns at
            // the guard.
            this.Reload();
        }
        #region IPropertiesEditorView Members

        /// <summary>
        /// Nothing is done here, because UpdateApplication already writes each accepted edit to the
        /// modifiable object.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        #endregion

        #region IEditor Members

        public IMetaObject GetObjectToRead()
        {
            // Both object accessors pass through to the editor given to Initialize.
            return _editor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        #endregion

        #region IEditorView Members

        public Control Control
        {
            get { return this; }
        }


        #endregion

        void _tbInputSize_TextChanged(object sender, EventArgs e)
        {
            // Every text change, including each keystroke, goes through UpdateApplication. The
            // first one prompts for confirmation.
            UpdateApplication();
        }

        void _tbOutputSize_TextChanged(object sender, EventArgs e)
        {
            UpdateApplication();
        }

        void _tbMemorySize_TextChanged(object sender, EventArgs e)
        {
            UpdateApplication();
        }

        void _tbStaticSize_TextChanged(object sender, EventArgs e)
        {
            UpdateApplication();
        }

        protected override void Dispose(bool disposing)
        {
            // The error provider is created with components, so disposing components disposes it
            // as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and texts come from the control's resources. Only the checkbox and the four size
        /// boxes get event handlers; the OEM info box is read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TargetMemorySettings));
            this._cbSettingsEnabled = new CheckBox();
            this.label1 = new Label();
            this._tbInputSize = new TextBox();
            this._tbOutputSize = new TextBox();
            this.label2 = new Label();
            this._tbMemorySize = new TextBox();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            this._lbStaticBytes = new Label();
            this._tbStaticSize = new TextBox();
            this._lbStaticSize = new Label();
            this._tbOEMInfo = new TextBox();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _cbSettingsEnabled
            // 
            resources.ApplyResources(this._cbSettingsEnabled, "_cbSettingsEnabled");
            this._cbSettingsEnabled.Name = "_cbSettingsEnabled";
            this._cbSettingsEnabled.UseVisualStyleBackColor = true;
            this._cbSettingsEnabled.CheckedChanged += new EventHandler(this._cbSettingsEnabled_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbInputSize
            // 
            resources.ApplyResources(this._tbInputSize, "_tbInputSize");
            this._tbInputSize.Name = "_tbInputSize";
            this._tbInputSize.TextChanged += new EventHandler(this._tbInputSize_TextChanged);
            this._tbInputSize.KeyPress += new KeyPressEventHandler(this._tbInputSize_KeyPress);
            // 
            // _tbOutputSize
            // 
            resources.ApplyResources(this._tbOutputSize, "_tbOutputSize");
            this._tbOutputSize.Name = "_tbOutputSize";
            this._tbOutputSize.TextChanged += new EventHandler(this._tbOutputSize_TextChanged);
            this._tbOutputSize.KeyPress += new KeyPressEventHandler(this._tbOutputSize_KeyPress);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbMemorySize
            // 
            resources.ApplyResources(this._tbMemorySize, "_tbMemorySize");
            this._tbMemorySize.Name = "_tbMemorySize";
            this._tbMemorySize.TextChanged += new EventHandler(this._tbMemorySize_TextChanged);
            this._tbMemorySize.KeyPress += new KeyPressEventHandler(this._tbMemorySize_KeyPress);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _lbStaticBytes
            // 
            resources.ApplyResources(this._lbStaticBytes, "_lbStaticBytes");
            this._lbStaticBytes.Name = "_lbStaticBytes";
            // 
            // _tbStaticSize
            // 
            resources.ApplyResources(this._tbStaticSize, "_tbStaticSize");
            this._tbStaticSize.Name = "_tbStaticSize";
            this._tbStaticSize.TextChanged += new EventHandler(this._tbStaticSize_TextChanged);
            this._tbStaticSize.KeyPress += new KeyPressEventHandler(this._tbStaticSize_KeyPress);
            // 
            // _lbStaticSize
            // 
            resources.ApplyResources(this._lbStaticSize, "_lbStaticSize");
            this._lbStaticSize.Name = "_lbStaticSize";
            // 
            // _tbOEMInfo
            // 
            resources.ApplyResources(this._tbOEMInfo, "_tbOEMInfo");
            this._tbOEMInfo.BackColor = SystemColors.Info;
            this._tbOEMInfo.Name = "_tbOEMInfo";
            this._tbOEMInfo.ReadOnly = true;
            // 
            // TargetMemorySettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._tbOEMInfo);
            this.Controls.Add(this._lbStaticBytes);
            this.Controls.Add(this._tbStaticSize);
            this.Controls.Add(this._lbStaticSize);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._tbMemorySize);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbOutputSize);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._tbInputSize);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._cbSettingsEnabled);
            this.Name = "TargetMemorySettings";
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
