/*
 * Binds a set of WinForms controls to the properties of one device binding object, which is loaded
 * through a DeviceAdapter from the editor's readable object. LoadControl looks up each property's
 * description, wraps it in a ParameterArgs registered both by property name and by control, passes
 * the control to a type-specific load method and then reloads it. Reload, Select and the
 * validation calls route through those two dictionaries, while Save writes the binding back
 * through the adapter. IsChanged is shared state: handlers set it when they write a property and
 * RestoreDeviceBinding clears it.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.DeviceBinding;

    public class FormParameterLoader
    {
        /// <summary>
        /// Lookup used by the Control-based overloads of ValidateControl, SuspendValidation and
        /// ResumeValidation; loading the same control twice replaces its entry.
        /// </summary>
        Dictionary<Control, ParameterArgs> _parametersByControl;
        /// <summary>
        /// Indexed by device PropertyName
        /// </summary>
        Dictionary<string, ParameterArgs> _parameters;

        /// <summary>
        /// Only the first device that the adapter loads from the editor's readable object is bound,
        /// and its runtime type is what LoadControl uses to find property descriptions. Without an
        /// ErrorProvider, validation shows nothing. groupId is passed to every SaveDevice call.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1405:DebugAssertMustProvideMessageText", Justification = "Rule not apply.")]
        public FormParameterLoader(DeviceAdapter deviceAdapter, IEditor editor,
            ErrorProvider errorProvider = null, int? groupId = null, bool isDialog = false, bool isSaveOnEndOnly = false)
        {
            _parametersByControl = new Dictionary<Control, ParameterArgs>();
            _parameters = new Dictionary<string, ParameterArgs>();

            var adapter = deviceAdapter;
            var deviceBinding = adapter.LoadDevices(editor.GetObjectToRead()).FirstOrDefault();

            Adapter = adapter;
            DeviceBindingType = deviceBinding.GetType();
            Editor = editor;
            ErrProvider = errorProvider;
            DeviceBinding = deviceBinding;
            GroupId = groupId;
            IsDialog = isDialog;
            IsSaveOnEndOnly = isSaveOnEndOnly;
        }

        public ErrorProvider ErrProvider
        {
            get;
            private set;
        }

        public DeviceAdapter Adapter
        {
            get;
            private set;
        }

        public Type DeviceBindingType
        {
            get;
            private set;
        }

        public IEditor Editor
        {
            get;
            private set;
        }

        public IDeviceBinding DeviceBinding
        {
            get;
            private set;
        }

        [SuppressMessage(
             "StyleCop.CSharp.DocumentationRules",
             "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess",
             Justification = "TODO: Fix and remove this when possible.")]
        public bool IsReloading
        {
            get;
            private set;
        }

        /// <summary>
        /// While true, HandleControl.SaveValueFromControl ignores control change events, so
        /// controls can be altered without writing to the binding.
        /// </summary>
        public bool IsSuspendValueChangedEvents { get; set; }

        internal int? GroupId { get; private set; }

        /// <summary>
        /// When true, handler edits stay in memory: there is neither an immediate save nor the
        /// read-only restore.
        /// </summary>
        internal bool IsDialog { get; private set; }

        /// <summary>
        /// Set whenever a handler writes a property to the binding. Save with saveEditor only
        /// persists when this is true, and RestoreDeviceBinding clears it; Save itself does not
        /// reset it.
        /// </summary>
        internal bool IsChanged { get; set; }

        /// <summary>
        /// When true, handler edits change the binding in memory but skip the immediate SaveDevice,
        /// leaving persistence to Save.
        /// </summary>
        internal bool IsSaveOnEndOnly { get; private set; }

        /// <summary>
        /// Folds Visible over every control, and an empty sequence yields false. Example: three
        /// controls with only the second visible give false, true, true, so the result is true.
        /// </summary>
        public static bool HasOneVisible(IEnumerable<Control> controls)
        {
            return controls.Aggregate(false, (visible, c) => visible || c.Visible);
        }

        /// <summary>
        /// ControlCollection is non-generic, so it is cast to IEnumerable&lt;Control&gt; before the
        /// fold.
        /// </summary>
        public static bool HasOneVisible(Control.ControlCollection controls)
        {
            return FormParameterLoader.HasOneVisible(controls.Cast<Control>());
        }

        /// <summary>
        /// A null description means the binding type has no described property of that name, so the
        /// control and its optional label are hidden and nothing is registered; later Reload,
        /// Validate and Select calls never see that control.
        /// </summary>
        public void LoadControl(string propertyName, Control control, Label label = null)
        {
            var propertyDescription = this.Adapter.GetPropertyDescription(this.DeviceBindingType, propertyName);
            if (propertyDescription != null)
            {
                ParameterArgs parameter = new ParameterArgs(this, propertyDescription);
                // Indexer assignment, so loading the same property name or control again replaces
                // the earlier entry instead of throwing.
                this._parameters[propertyName] = parameter;
                this._parametersByControl[control] = parameter;

                // Type tests run in this order and the first match wins; a control matching none
                // of them, such as a plain TextBox, is treated as a text control. The CheckBox
                // branch is the only one that does not receive the label.
                if (control is UtilityUI.Controls.NumericUpDownExtended)
                {
                    parameter.LoadNumericUpDown(control, label);
                }
                else if (control is ComboBox)
                {
                    parameter.LoadComboBox(control, label);
                }
                else if (control is CheckBox)
                {
                    parameter.LoadCheckBox(control);
                }
                else if (control is iptb.IPTextBox)
                {
                    parameter.LoadIPTextBox(control, label);
                }
                else if (control is tztb.TZTextBox)
                {
                    parameter.LoadTZTextBox(control, label);
                }
                else if (control is UtilityUI.Controls.SingleLineMappingVariableControl)
                {
                    parameter.LoadMappingVariableControl(control, label);
                }
                else
                {
                    parameter.LoadTextControl(control, label);
                }

                // Pushes the binding's current value into the newly attached control.
                parameter.Reload();
            }
            else
            {
                control.Visible = false;
                if (label != null)
                {
                    label.Visible = false;
                }
            }
        }

        /// <summary>
        /// IsReloading stays true for the whole loop and is reset in finally even when one
        /// parameter's reload throws; in that case the remaining parameters are left unreloaded.
        /// </summary>
        public void Reload()
        {
            try
            {
                this.IsReloading = true;
                foreach (var parameter in this._parameters)
                {
                    parameter.Value.Reload();
                }
            }
            finally
            {
                this.IsReloading = false;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this saves when forceSave is true, or when
        /// saveEditor is true and IsChanged is set. Example: saveEditor=true with IsChanged=false
        /// does not save; forceSave=true with IsChanged=false does.
        /// </summary>
        public void Save(bool saveEditor = false, bool forceSave = false)
        {
            if ((saveEditor || forceSave) && this.IsChanged || forceSave)
            {
                // A null object to modify means the editor is read-only, and in that case nothing
                // is written.
                if (this.Editor.GetObjectToModify() != null)
                {
                    this.Adapter.SaveDevice(this.DeviceBinding, SaveMode.Update, this.GroupId);
                }
            }
        }

        /// <summary>
        /// SplitPosition splits the packed position into a position id and a short offset. A
        /// parameter matches when its PositionId.Position equals that id and it has either no
        /// offset or the same offset; a parameter with no PositionId never matches.
        /// </summary>
        public bool CanSelect(long position)
        {
            long positionId;
            short offsetPositionId;
            CodeBase.ThreeS.Utilities.PositionHelperWrapper.SplitPosition(position, out positionId, out offsetPositionId);

            foreach (var parameter in this._parameters)
            {
                var p = parameter.Value;
                if (p.PositionId?.Position == positionId)
                {
                    if ((!p.PositionId.Offset.HasValue) || (p.PositionId.Offset.HasValue && p.PositionId.Offset.Value == offsetPositionId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same matching rule as CanSelect but selects only the first match in
        /// dictionary enumeration order; with no match it does nothing.
        /// </summary>
        public void Select(long position)
        {
            long positionId;
            short offsetPositionId;
            CodeBase.ThreeS.Utilities.PositionHelperWrapper.SplitPosition(position, out positionId, out offsetPositionId);

            foreach (var parameter in this._parameters)
            {
                var p = parameter.Value;
                if (p.PositionId?.Position == positionId)
                {
                    if ((!p.PositionId.Offset.HasValue) || (p.PositionId.Offset.HasValue && p.PositionId.Offset.Value == offsetPositionId))
                    {
                        p.Select();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Property names that were never loaded are ignored rather than raising an error.
        /// </summary>
        public void ValidateControl(string propertyName)
        {
            ParameterArgs parameterArgs;
            if (this._parameters.TryGetValue(propertyName, out parameterArgs))
            {
                parameterArgs.Validate();
            }
        }

        public void ValidateControl(Control control)
        {
            ParameterArgs parameterArgs;
            if (this._parametersByControl.TryGetValue(control, out parameterArgs))
            {
                parameterArgs.Validate();
            }
        }

        /// <summary>
        /// Controls that were not registered, including those hidden because their property was
        /// missing, are silently ignored.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1606:ElementDocumentationMustHaveSummaryText", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1614:ElementParameterDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1644:DocumentationHeadersMustNotContainBlankLines", Justification = "TODO: Fix and remove this when possible.")]
        public void SuspendValidation(Control control)
        {
            ParameterArgs parameterArgs;
            if (this._parametersByControl.TryGetValue(control, out parameterArgs))
            {
                parameterArgs.SuspendValidation();
            }
        }

        /// <summary>
        /// Like SuspendValidation, this is a no-op for controls that were never registered.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1606:ElementDocumentationMustHaveSummaryText", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1614:ElementParameterDocumentationMustHaveText", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1644:DocumentationHeadersMustNotContainBlankLines", Justification = "TODO: Fix and remove this when possible.")]
        public void ResumeValidation(Control control)
        {
            ParameterArgs parameterArgs;
            if (this._parametersByControl.TryGetValue(control, out parameterArgs))
            {
                parameterArgs.ResumeValidation();
            }
        }

        /// <summary>
        /// Discards in-memory edits by loading a fresh binding from the editor's readable object.
        /// Controls are not refreshed here, so the caller must reload them afterwards, as
        /// HandleControl does right after calling this.
        /// </summary>
        internal void RestoreDeviceBinding()
        {
            this.DeviceBinding = this.Adapter.LoadDevices(this.Editor.GetObjectToRead()).FirstOrDefault();
            this.IsChanged = false;
        }
    }
}
