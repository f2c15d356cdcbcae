using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Helper;
using UtilityUI;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Use this class to map a Visual Designer control to a parameter in an cross-platform device description (property file)to read/write the value from/to control.
    /// </summary>
    public class ParameterArgs
    {
        /// <summary>
        /// Null until one of the Load methods runs with an existing parameter; Select, Validate and
        /// the validation switches assume it is set.
        /// </summary>
        private HandleControl _handleControl;
        private Label _label;
        private bool _controlIsLoaded;
        private FormParameterLoader _loader;
        private PropertyDescription _propertyDescription;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterArgs"/> class.
        /// </summary>
        /// <param name="loader">The loader instance</param>
        /// <param name="propertyDescription">The object that sets all the necessary information bound to the Visual Designer control.</param>
        public ParameterArgs( FormParameterLoader loader, PropertyDescription propertyDescription )
        {
            _loader = loader;
            _propertyDescription = propertyDescription;
            // Position is looked up once here, from the binding type and property name.
            PositionId = _loader.Adapter.GetPositionId( loader.DeviceBindingType, _propertyDescription.PropertyName );
        }

        /// <summary>
        /// Gets the position information.
        /// </summary>
        /// <value>
        /// The position information.
        /// </value>
        public PositionIdAttribute PositionId { get; private set; }

        /// <summary>
        /// Adds a UtilityUI.Controls.NumericUpDownExtended control to GUI.
        /// </summary>
        /// <param name="control">Control where the numeric control should be hosted.</param>
        /// <param name="label">Optional label for the mapped control.</param>
        public void LoadNumericUpDown( Control control, Label label )
        {
            LoadControl<NumericUpDownControl>( control, label );
        }

        /// <summary>
        /// Adds a System.Windows.Forms.ComboBox control to GUI.
        /// </summary>
        /// <param name="control">Control where the combo box should be hosted.</param>
        /// <param name="label">Optional label for the map control.</param>
        public void LoadComboBox( Control control, Label label )
        {
            LoadControl<ComboBoxControl>( control, label );
        }

        /// <summary>
        /// Adds a System.Windows.Forms.CheckBox control to GUI.
        /// </summary>
        /// <param name="control">Control where the check box should be hosted.</param>
        public void LoadCheckBox( Control control )
        {
            LoadControl<CheckBoxControl>( control, null );
        }

        /// <summary>
        /// Adds a System.Windows.Forms.TextBox control to GUI.
        /// </summary>
        /// <param name="control">Control where the text box should be hosted.</param>
        /// <param name="label">Optional label for the map control.</param>
        public void LoadTextControl( Control control, Label label )
        {
            LoadControl<TextBoxControl>( control, label );
        }

        /// <summary>
        /// Adds a UtilityUI.Controls.MappingVariableControl control to GUI.
        /// </summary>
        /// <param name="control">Control where the text box should be hosted.</param>
        /// <param name="label">Optional label for the map control.</param>
        public void LoadMappingVariableControl( Control control, Label label )
        {
            LoadControl<MappingVariableControl>( control, label );
        }

        /// <summary>
        /// Adds a UtilityUI.Controls.IPTextBox control to GUI.
        /// </summary>
        /// <param name="control">Control where the text box should be hosted.</param>
        /// <param name="label">Optional label for the map control.</param>
        public void LoadIPTextBox( Control control, Label label )
        {
            LoadControl<IPTextBoxControl>( control, label );
        }

        /// <summary>
        /// Adds a tztb.TZTextBox control to GUI.
        /// </summary>
        /// <param name="control">Control where the text box should be hosted.</param>
        /// <param name="label">Optional label for the map control.</param>
        public void LoadTZTextBox( Control control, Label label )
        {
            LoadControl<TZTextBoxControl>( control, label );
        }

        /// <summary>
        /// Reloads the control value from the parameter list. 
        /// Useful when the description file is loaded or reloaded (after a Device -> Reload Parameter List command).
        /// </summary>
        public void Reload()
        {
            // Controls hidden because their parameter is missing are never reloaded.
            if ( _controlIsLoaded )
            {
                _handleControl.Reload();
            }
        }

        /// <summary>
        /// Sets the input focus to the mapped Visual Designer control.
        /// </summary>
        public void Select()
        {
            _handleControl.Select();
        }

        /// <summary>
        /// After previous call to SuspendValidation, reactivates the validation.
        /// </summary>
        public void ResumeValidation()
        {
            _handleControl.MustValidate = true;
        }

        /// <summary>
        /// Suspends the validation of the control.
        /// To reactivate the validation, call the ResumeValidation method.
        /// </summary>
        public void SuspendValidation()
        {
            _handleControl.MustValidate = false;
        }

        /// <summary>
        /// Validate the control value.
        /// </summary>
        public void Validate()
        {
            _handleControl.Validate();
        }

        /// <summary>
        /// Shows and binds the control only when the device data holds the parameter; otherwise the
        /// control and its label are hidden.
        /// </summary>
        private void LoadControl<T>( Control control, Label label )
          where T : HandleControl
        {
            if ( VerifyParameterExists() )
            {
                ShowOrHideControls( control, label, true );
                try
                {
                    Type controlType = typeof( T );

                    // Each handler constructor checks the control type and the described values
                    // and may throw.
                    if ( controlType == typeof( NumericUpDownControl ) )
                    {
                        _handleControl = new NumericUpDownControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( CheckBoxControl ) )
                    {
                        _handleControl = new CheckBoxControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( ComboBoxControl ) )
                    {
                        _handleControl = new ComboBoxControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( IPTextBoxControl ) )
                    {
                        _handleControl = new IPTextBoxControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( TZTextBoxControl ) )
                    {
                        _handleControl = new TZTextBoxControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( TextBoxControl ) )
                    {
                        _handleControl = new TextBoxControl( _loader, _propertyDescription, control );
                    }
                    else if ( controlType == typeof( MappingVariableControl ) )
                    {
                        _handleControl = new MappingVariableControl( _loader, _propertyDescription, control );
                    }
                }
                catch ( TargetInvocationException visitedException )
                {
                    if ( visitedException.InnerException == null )
                    {
                        throw;
                    }

                    throw visitedException.InnerException;
                }

                _label = label;

                if ( _label != null )
                {
                    LoadLabel();
                }
            }
            else
            {
                ShowOrHideControls( control, label, false );
            }
        }

        private bool VerifyParameterExists()
        {
            return ( ( _loader.Adapter.GetDataElement( _loader.DeviceBindingType, _loader.Editor.GetObjectToRead(), _propertyDescription ) ) != null );
        }

        private void ShowOrHideControls( Control control, Label label, bool visible )
        {
            if ( label != null )
            {
                label.Visible = visible;
            }

            control.Visible = visible;
            // The loaded flag follows visibility, so a hidden control counts as not loaded.
            _controlIsLoaded = visible;
        }

        private void LoadLabel()
        {
            if ( _label != null )
            {
                // The unit, when present, is appended in brackets, e.g. "Speed (rpm)".
                if ( string.IsNullOrEmpty( _propertyDescription.Unit ) )
                {
                    _label.Text = _propertyDescription.VisibleName;
                }
                else
                {
                    _label.Text = _propertyDescription.VisibleName + " (" + _propertyDescription.Unit + ")";
                }
            }
        }
    }
}
