/*
 * Abstract base for handlers that keep one WinForms control and one property of the loader's
 * device binding in step. Reload reads the property by reflection, turns it into an invariant
 * string and hands that string to the subclass's LoadValueToControl. In the other direction, a
 * subclass's change event calls SaveValueFromControl, which takes GetControlValue, converts it to
 * the property type and writes it; it then saves, restores or defers according to the loader's
 * flags. Validate asks the adapter's Verifier and shows the result on the loader's ErrorProvider.
 * Select focuses the control, waiting for a tab switch when the control sits on a page that is not
 * shown.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using CodeBase.DeviceBinding;

    internal abstract class HandleControl
    {
        readonly FormParameterLoader _loader;
        /// <summary>
        /// Looked up once from the binding's runtime type by property name; GetProperty returns
        /// null when that type has no public property of that name.
        /// </summary>
        readonly PropertyInfo _propertyInfo;
        TabPage _tabPage;
        /// <summary>
        /// Set when Select had to wait for a tab switch, and cleared once the deferred select runs.
        /// </summary>
        bool _needSelectControl;
        /// <summary>
        /// True only while Reload pushes a value into the control, so the control's change event
        /// does not write that same value straight back.
        /// </summary>
        bool _isReloading;

        public TabPage ParentTabPage
        {
            get
            {
                // Found once and cached. With no TabPage ancestor, the search returns null.
                if (_tabPage == null)
                {
                    _tabPage = FindParentTabControl(this.Control);
                }

                return _tabPage;
            }
        }

        public TabControl ParentTabControl
        {
            get { return this.ParentTabPage?.Parent as TabControl; }
        }

        /// <summary>
        /// Gets or sets whether it must validate this parameter or not.
        /// Even if it's false, the value of this parameter can be validate (and then reset to true immediately).
        /// </summary>
        public bool MustValidate
        {
            get;
            set;
        }

        /// <summary>
        /// Subscribes to EnabledChanged and VisibleChanged so the error indicator follows the
        /// control's state; MustValidate starts as true.
        /// </summary>
        protected HandleControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
        {
            this.PropertyDescription = propertyDescription;
            this._loader = loader;
            this._propertyInfo = this._loader.DeviceBindingType.GetProperty(this.PropertyDescription.PropertyName);
            this.Control = control;

            this.Control.EnabledChanged += this.Control_EnabledChanged;
            this.Control.VisibleChanged += this.Control_VisibleChanged;

            this.MustValidate = true;
        }

        protected PropertyDescription PropertyDescription
        {
            get;
            private set;
        }

        protected Control Control
        {
            get;
            private set;
        }

        /// <summary>
        /// String form used to compare against GetControlValue. An enum value uses GetHashCode,
        /// which for an int-based enum is its numeric value, so a member equal to 2 gives "2".
        /// Other types use invariant Convert.ToString, so a bool gives "True".
        /// </summary>
        private string ParameterValue
        {
            get
            {
                var propertyValue = this.PropertyValue;
                if (this.PropertyDescription.PropInfo.PropertyType.IsEnum)
                {
                    return propertyValue.GetHashCode().ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return Convert.ToString(propertyValue, CultureInfo.InvariantCulture);
                }
            }

            // Enum.Parse with ignoreCase accepts either a member name or a numeric string, and
            // other types go through Convert.ChangeType. Input that fails to convert throws before
            // anything is written.
            set
            {
                var propertyType = this.PropertyDescription.PropInfo.PropertyType;
                object valueToSave = null;
                if (propertyType.IsEnum)
                {
                    valueToSave = Enum.Parse(propertyType, value, true);
                }
                else
                {
                    valueToSave = Convert.ChangeType(value, propertyType, CultureInfo.InvariantCulture);
                }

                // Only a real change touches the binding, so choosing the same value again
                // triggers no save.
                if (!object.Equals(this.PropertyValue, valueToSave))
                {
                    this.PropertyValue = valueToSave;

                    // In a dialog the edit stays in memory. Otherwise, a writable editor gets an
                    // immediate SaveDevice unless saving is deferred to the end, and a read-only
                    // editor has the edit undone and this control reloaded.
                    if (!this._loader.IsDialog)
                    {
                        if (this._loader.Editor.GetObjectToModify() != null)
                        {
                            if (!this._loader.IsSaveOnEndOnly)
                            {
                                this._loader.Adapter.SaveDevice(this._loader.DeviceBinding, CodeBase.DeviceBinding.SaveMode.Update, this._loader.GroupId);
                            }
                        }
                        else
                        {
                            // Restores device binding values when editor is readonly.
                            this._loader.RestoreDeviceBinding();
                            this.Reload();
                        }
                    }
                }

                // Validation runs whether or not the value changed.
                this.Validate();
            }
        }

        protected abstract void LoadValueToControl(string parameterValue);

        protected abstract string GetControlValue();

        /// <summary>
        /// Reads and writes through the loader's current DeviceBinding, so once
        /// RestoreDeviceBinding swaps the object this property addresses the new one; every write
        /// sets the loader's IsChanged.
        /// </summary>
        private object PropertyValue
        {
            get
            {
                return this._propertyInfo.GetValue(this._loader.DeviceBinding, null);
            }

            set
            {
                this._propertyInfo.SetValue(this._loader.DeviceBinding, value, null);
                this._loader.IsChanged = true;
            }
        }

        /// <summary>
        /// The flag is cleared in finally so that a throwing LoadValueToControl cannot leave saving
        /// disabled.
        /// </summary>
        internal void Reload()
        {
            try
            {
                this._isReloading = true;
                this.LoadValueToControl(this.ParameterValue);
            }
            finally
            {
                this._isReloading = false;
            }
        }

        /// <summary>
        /// Acts only when the loader has an ErrorProvider. A hidden or disabled control, or one
        /// with MustValidate false, has its error cleared. Otherwise the Verifier's message text is
        /// shown, a null message clears the error, and any exception from the check shows the
        /// generic invalid-value string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        internal void Validate()
        {
            ErrorProvider errorProvider = this._loader.ErrProvider;
            if (errorProvider != null)
            {
                try
                {
                    if (this.Control.Visible && this.Control.Enabled && this.MustValidate)
                    {
                        var message = this._loader.Adapter.Verifier(this._loader.DeviceBinding, this.PropertyDescription.PropertyName);
                        if (message != null)
                        {
                            errorProvider.SetError(this.Control, message.Text);
                        }
                        else
                        {
                            errorProvider.SetError(this.Control, null);
                        }
                    }
                    else
                    {
                        errorProvider.SetError(this.Control, null);
                    }
                }
                catch (Exception)
                {
                    errorProvider.SetError(this.Control, Strings.HandleControl_InvalidValue);
                }
            }
        }

        /// <summary>
        /// When the control cannot take focus and lies inside a TabControl, selection is deferred:
        /// the handler subscribes to SelectedIndexChanged, then selects and unsubscribes on the
        /// next tab change.
        /// </summary>
        internal void Select()
        {
            if (this.Control.CanFocus || this.ParentTabControl == null)
            {
                this.Control.Select();
            }
            else
            {
                this.ParentTabControl.SelectedIndexChanged += this.TabControl_SelectedIndexChanged;
                this._needSelectControl = true;
            }
        }

        /// <summary>
        /// Ignored during Reload or while the loader suspends value events. The ordinal comparison
        /// skips conversion and writing when the control already shows what the binding holds, for
        /// example a checked box giving "True" for a true bool.
        /// </summary>
        protected void SaveValueFromControl()
        {
            if (this._isReloading || this._loader.IsSuspendValueChangedEvents)
            {
                return;
            }

            string parameterValue = this.GetControlValue();
            if (!StringComparer.Ordinal.Equals(this.ParameterValue, parameterValue))
            {
                this.ParameterValue = parameterValue;
            }
        }

        /// <summary>
        /// Walks up the parent chain recursively and returns the nearest TabPage ancestor, or null
        /// on reaching the root.
        /// </summary>
        static TabPage FindParentTabControl(Control control)
        {
            if (control.Parent == null)
            {
                return null;
            }
            else if (control.Parent is TabPage)
            {
                return control.Parent as TabPage;
            }
            else
            {
                return FindParentTabControl(control.Parent);
            }
        }

        void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ParentTabControl.SelectedIndexChanged -= this.TabControl_SelectedIndexChanged;
            if (this._needSelectControl)
            {
                this.Control.Select();
                this._needSelectControl = false;
            }
        }

        /// <summary>
        /// Revalidates only while the engine has a primary project.
        /// </summary>
        void Control_VisibleChanged(object sender, EventArgs e)
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }

        void Control_EnabledChanged(object sender, EventArgs e)
        {
            if (PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }
    }
}
