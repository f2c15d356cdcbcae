/*
 * A user control that pairs a time text box with a unit drop-down offering ms and µs. It validates
 * the entered interval through the task configuration's checker and shows any problem as an
 * ErrorProvider icon beside the text box. A change to either part raises TimeChangedEvent, and a
 * handler that sets Cancel makes the control restore the previous text or unit. Accepted changes
 * re-run validation through UpdateCBUnit or CheckTime. Validation is skipped until an Editor is
 * assigned. Min, Max, Modulo, SystemTickUs and WatchDog have no effect until the next check runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskEditor
{
    public class IECTimeInput : UserControl
    {
        private System.Windows.Forms.ComboBox _cbUnit;
        private Panel panel1;
        private System.ComponentModel.IContainer components;
        protected bool _bSupportMicroseconds;
        /// <summary>
        /// When set, every failed interval check shows the watchdog message instead of the detailed
        /// interval messages.
        /// </summary>
        private bool _bWatchDog;
        private System.Windows.Forms.TextBox _tbTime;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// Supplies the task config object and the target task info. While it is null, CheckTime
        /// returns without touching the error icon.
        /// </summary>
        private TaskEditor _editor;

        public delegate void TimeChangedHandler(Control sender, IECTimeChangedEventArgs e);

        /// <summary>
        /// Raised for each text or unit change that differs from the stored value. A handler can
        /// set Cancel on the args to revert the change.
        /// </summary>
        public event TimeChangedHandler TimeChangedEvent;

        public TaskEditor Editor
        {
            set
            {
                this._editor = value;
            }
        }

        /// <summary>
        /// These bounds are passed to the checker. The defaults of 0 and 0xffffffff leave the whole
        /// uint range open.
        /// </summary>
        private uint _uiMin = 0;
        public uint Min
        {
            get
            {
                return this._uiMin;
            }
            set
            {
                this._uiMin = value;
            }
        }

        private uint _uiMax = 0xffffffff;
        public uint Max
        {
            get
            {
                return this._uiMax;
            }
            set
            {
                this._uiMax = value;
            }
        }

        /// <summary>
        /// Passed to the checker and used to pick the NotModulo message. The default is 1, and 0
        /// turns off the local modulo test in CheckTime.
        /// </summary>
        private uint _uiModulo = 1;
        public uint Modulo 
        {
            get
            {
                return this._uiModulo;
            }
            set
            {
                this._uiModulo = value;
            }
        }

        /// <summary>
        /// Zero skips the system-tick check in CheckTime entirely.
        /// </summary>
        private uint _uiSystemTickUs = 0;
        public uint SystemTickUs 
        {
            get
            {
                return this._uiSystemTickUs;
            }
            set
            {
                this._uiSystemTickUs = value;
            }
        }

        /// <summary>
        /// Last accepted unit and text. The change handlers compare the controls against these
        /// fields to ignore events that bring no change, and to restore the old value on cancel.
        /// </summary>
        protected string _stUnit = "";
        protected string _stTime = "";

        public IECTimeInput()
        {
            this.InitializeComponent();
            this._tbTime.HideSelection = false;
            // ms is the first entry, and SelectUnit falls back to index 0, so an unknown unit
            // becomes ms.
            this._cbUnit.Items.Add("ms");
            this._cbUnit.Items.Add("µs");
        }

        public bool WatchDog
        {
            get
            {
                return this._bWatchDog;
            }
            set
            {
                this._bWatchDog = value;
            }
        }

        public bool SupportMicroseconds
        {
            get
            {
                return _bSupportMicroseconds;
            }
            set
            {
                _bSupportMicroseconds = value;
                this.UpdateCBUnit();

            }
        }

        public String Unit
        {
            get
            {
                return _stUnit;
            }
            set
            {
                this._stUnit = value;
                // Setting a unit selects it in the drop-down. If the text does not start with a
                // digit, UpdateCBUnit clears the unit again.
                this.UpdateCBUnit();
            }
        }

        public String Time
        {
            get
            {
                return this._tbTime.Text;
            }
            set
            {
                // _stTime is assigned before the text box, so the TextChanged handler finds no
                // difference. It then raises no TimeChangedEvent and runs no re-check.
                this._stTime = value;
                this._tbTime.Text = value;
            }
        }

        public System.Windows.Forms.TextBox textBox
        {
            get
            {
                return this._tbTime;
            }
        }

        public System.Windows.Forms.ComboBox comboBox
        {
            get
            {
                return _cbUnit;
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Disabling the control clears the error icon, because CheckTime uses an empty message
            // while the control is disabled.
            this.CheckTime();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode f√ºr die Designerunterst√ºtzung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor ge√§ndert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IECTimeInput));
            this._cbUnit = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._tbTime = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _cbUnit
            // 
            this._cbUnit.AccessibleDescription = null;
            this._cbUnit.AccessibleName = null;
            resources.ApplyResources(this._cbUnit, "_cbUnit");
            this._cbUnit.BackgroundImage = null;
            this._cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.errorProvider1.SetError(this._cbUnit, resources.GetString("_cbUnit.Error"));
            this._cbUnit.Font = null;
            this.errorProvider1.SetIconAlignment(this._cbUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cbUnit.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this._cbUnit, ((int)(resources.GetObject("_cbUnit.IconPadding"))));
            this._cbUnit.Name = "_cbUnit";
            this._cbUnit.SelectedIndexChanged += new System.EventHandler(this.OnCbUnitSelectionChanged);
            this._cbUnit.TextChanged += new System.EventHandler(this.OnCbUnitSelectionChanged);
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.errorProvider1.SetError(this.panel1, resources.GetString("panel1.Error"));
            this.panel1.Font = null;
            this.errorProvider1.SetIconAlignment(this.panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("panel1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.panel1, ((int)(resources.GetObject("panel1.IconPadding"))));
            // 
            // _tbTime
            // 
            this._tbTime.AccessibleDescription = null;
            this._tbTime.AccessibleName = null;
            resources.ApplyResources(this._tbTime, "_tbTime");
            this._tbTime.BackgroundImage = null;
            this.errorProvider1.SetError(this._tbTime, resources.GetString("_tbTime.Error"));
            this._tbTime.Font = null;
            this.errorProvider1.SetIconAlignment(this._tbTime, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tbTime.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this._tbTime, ((int)(resources.GetObject("_tbTime.IconPadding"))));
            this._tbTime.TextChanged += new System.EventHandler(this.OnTbTimeTextChanged);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // $this
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this._tbTime);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._cbUnit);
            this.errorProvider1.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.errorProvider1.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Each item is compared with Equals against the string passed in. When nothing matches,
        /// including for a null or empty unit, the first item is selected.
        /// </summary>
        private void SelectUnit(String stUnit)
        {
            bool bSelected = false;

            foreach (Object o in _cbUnit.Items)
            {
                if (o.Equals(stUnit))
                {
                    _cbUnit.SelectedItem = o;
                    bSelected = true;
                    break;
                }
            }

            if (!bSelected)
            {
                _cbUnit.SelectedIndex = 0;
            }
        }

        private void UpdateCBUnit()
        {
            String stTimeText = this._tbTime.Text;

            // Text that is empty or starts with a digit keeps a unit, so "10" selects _stUnit. Any
            // other first character clears the unit and disables the box, so "t#10ms" is left
            // without a unit.
            if (stTimeText.Length == 0 || Char.IsDigit(stTimeText[0]))
            {
                this.SelectUnit(_stUnit);

                if (this.SupportMicroseconds)
                {
                    this._cbUnit.Enabled = true;
                }
                else
                {
                    this._cbUnit.Enabled = false;
                }
            }
            else
            {
                // Both the field and the box text are cleared. If the box raises a change event
                // here, the handler finds the two equal and does nothing.
                _stUnit = "";
                _cbUnit.Text = "";
                this._cbUnit.Enabled = false;
            }
            this.CheckTime();
        }

        private void CheckTime()
        {
            if (_editor == null)
            {
                return;
            }
            String message = "";
            if (!this.Enabled)
            {
                message = "";
            }
            else
            {
                try
                {
                    PELTELOR.ElreVia.TaskConfig.ITaskConfigObject taskConfigObject = this._editor.GetTaskConfigObjectToRead();
                    if (taskConfigObject != null)
                    {
                        PELTELOR.ElreVia.TaskConfig.ITaskChecker3 taskConfigChecker = taskConfigObject.Checker as PELTELOR.ElreVia.TaskConfig.ITaskChecker3;
                        // ITaskChecker5 also reports the computed interval through an out
                        // parameter. That value lets a failure be explained as above maximum,
                        // below minimum or off the modulo, while older checkers report only pass
                        // or fail.
                        PELTELOR.ElreVia.TaskConfig.ITaskChecker5 taskConfigChecker5 = taskConfigChecker as PELTELOR.ElreVia.TaskConfig.ITaskChecker5;
                        if (taskConfigChecker5 != null)
                        {
                            ulong ulInterval = 0;
                            if (!taskConfigChecker5.CheckInterval(this.Time.Trim(), this.Unit.Trim(),
                                this._uiMin, this._uiMax, this._uiModulo, out ulInterval))
                            {
                                if (_bWatchDog)
                                {
                                    message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                        "ErrInvalidWatchDog");
                                }
                                else
                                {
                                    // The tests run in order: maximum, then minimum, then modulo.
                                    // A failure that passes all three gets the generic interval
                                    // message.
                                    if (ulInterval > _uiMax)
                                    {
                                        message = 
                                            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                            "ErrInvalidInterval_MaximumExceeded");
                                    }
                                    else if (ulInterval < _uiMin)
                                    {
                                        message =
                                            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                            "ErrInvalidInterval_BelowMinimum");
                                    }
                                    else if (_uiModulo > 0 && (ulInterval % (_uiModulo * 1000) != 0))
                                    {
                                        message =
                                                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                                "ErrInvalidInterval_NotModulo");
                                        // The resource text is formatted with _uiModulo as its
                                        // only argument. The test needs ulInterval to be a
                                        // multiple of _uiModulo * 1000; for example, modulo 2
                                        // accepts 4000 but rejects 3000.
                                        message = string.Format(message, _uiModulo);
                                    }
                                    else
                                    {
                                        message =
                                            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                            "ErrInvalidInterval");
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (!taskConfigChecker.CheckInterval(this.Time.Trim(), this.Unit.Trim(),
                                this._uiMin, this._uiMax, this._uiModulo))
                            {
                                if (_bWatchDog)
                                {
                                    message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                        "ErrInvalidWatchDog");
                                }
                                else
                                {
                                    message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
                                        "ErrInvalidInterval");
                                }
                            }
                        }

                        // The system-tick check runs only when the interval check produced no
                        // message and SystemTickUs is nonzero.
                        if (String.IsNullOrEmpty(message) && this._uiSystemTickUs != 0)
                        {
                            if (message == String.Empty && !taskConfigChecker.CheckSystemTick(this.Time.Trim(), this.Unit.Trim(), this._uiSystemTickUs))
                            {
                                ITargetTaskInfo4 ti = _editor.TargetTaskInfo;
                                message = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrSystemTick");
                                // The message is formatted with the target task info's SystemTick.
                                message = string.Format(message, ti.SystemTick);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The try block swallows any exception, so the icon shows whatever message was set
            // before the throw, which is often empty. An empty message removes the icon.
            this.errorProvider1.SetError(this._tbTime, message);
            this.errorProvider1.SetIconAlignment(this._tbTime, ErrorIconAlignment.MiddleRight);
            // A negative padding of half the icon width pulls the icon partly into the text box's
            // right edge. For example, a 16-pixel icon gets a padding of -8.
            this.errorProvider1.SetIconPadding(this._tbTime, -errorProvider1.Icon.Size.Width / 2);
        }

        private void OnTbTimeTextChanged(object sender, EventArgs e)
        {
            if (!this._stTime.Equals(this._tbTime.Text))
            {
                IECTimeChangedEventArgs ece = new IECTimeChangedEventArgs();
                String stOldTime = this._stTime;
                // The new text is stored before the handlers run, and stOldTime keeps the previous
                // value for a cancel.
                this._stTime = this._tbTime.Text;
                if (this.TimeChangedEvent != null)
                {
                   this.TimeChangedEvent(this, ece);
                }

                if (ece.Cancel)
                {
                    this._stTime = stOldTime;
                    // Resetting the text re-enters this handler, which finds _stTime equal to the
                    // text and returns at once.
                    this._tbTime.Text = stOldTime;
                }

                // This also runs after a cancel, so the unit state and the validation match the
                // restored text.
                this.UpdateCBUnit();
            }
        }

        private void OnCbUnitSelectionChanged(object sender, System.EventArgs e)
        {
            if (this._cbUnit.Text == null)
            {
                return;
            }
            // SelectedIndexChanged and TextChanged both call this handler. The comparison turns
            // the second call for the same change into a no-op.
            if (!this._cbUnit.Text.Equals(this._stUnit))
            {
                IECTimeChangedEventArgs ece = new IECTimeChangedEventArgs();
                String stOldUnit = this._stUnit;

                this._stUnit = this._cbUnit.Text;
                
                if (this.TimeChangedEvent != null)
                {
                    this.TimeChangedEvent(this, ece);
                }

                if (ece.Cancel)
                {
                    // _stUnit is restored before the selection so the change raised by the reset
                    // finds both equal and does nothing.
                    this._stUnit = stOldUnit;
                    this.SelectUnit(stOldUnit);
                }
                else
                {
                    // A cancelled change skips this call, so the error icon stays as it was before
                    // the edit.
                    this.CheckTime();
                }
            }
        }
    }

    /// <summary>
    /// Carries only a Cancel flag, which is false by default. A handler sets it to make the control
    /// revert the change that raised the event.
    /// </summary>
    public class IECTimeChangedEventArgs
    {
        private bool _bCancel = false;
        public bool Cancel
        {
            get
            {
                return this._bCancel;
            }
            set
            {
                this._bCancel = value;
            }
        }
    }
}
