/*
 * Stores the settings of an input-box action: the target variable, the input type, the limits, the
 * title, password mode and the dialog position. The parameterless constructor keeps the field
 * defaults: text output variable on, type "Edit" and position NotSet. The other constructor sets
 * seven fields and leaves the conversion, the dialog position and the X/Y position at their
 * defaults. Save and Load copy every field between this object and an InputBoxInputControl in the
 * same order. A field added here must be added to both methods, or it will not survive a round
 * trip through the editor.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input action that opens an input box on the client and writes the entered value to a
    /// variable: the element's text output variable or an explicit one (with its conversion). The
    /// input type, the limits, the title, password input and the dialog position are configured.
    /// </summary>
    [TypeGuid("{6A1C3D2E-8F4B-4E7A-9C5D-2B7E0F1A3C44}")]
    [StorageVersion("3.3.0.0")]
    public class InputBoxInputAction : GenericObject2, IInputAction
    {
        /// <summary>
        /// Defaults to true, so a new action targets the element's text output variable. The
        /// explicit variable fields are kept even when this is true.
        /// </summary>
        [DefaultSerialization("UseTextOutputVariable"), StorageVersion("3.3.0.0")]
        private bool _bUseTextOutputVariable = true;

        [DefaultSerialization("ExplicitVariable"), StorageVersion("3.3.0.0")]
        private string _stExplicitVariable;

        [DefaultSerialization("ExplicitVariableConversion"), StorageVersion("3.3.0.0")]
        private string _stExplicitVariableConversion;

        /// <summary>
        /// The input type is kept as free text. Nothing here checks it against a fixed set of
        /// values.
        /// </summary>
        [DefaultSerialization("InputType"), StorageVersion("3.3.0.0")]
        private string _stType = "Edit";

        /// <summary>
        /// Min and Max are kept as strings and are not parsed or compared in this class, so Min
        /// greater than Max is not rejected here.
        /// </summary>
        [DefaultSerialization("Min"), StorageVersion("3.3.0.0")]
        private string _stMin;

        [DefaultSerialization("Max"), StorageVersion("3.3.0.0")]
        private string _stMax;

        [DefaultSerialization("DialogTitle"), StorageVersion("3.3.0.0")]
        private string _stDialogTitle;

        [DefaultSerialization("PasswordField"), StorageVersion("3.3.0.0")]
        private bool _bPasswordField;

        /// <summary>
        /// PositionX and PositionY are stored separately from this setting. Nothing in this class
        /// checks that they match the chosen DialogPosition.
        /// </summary>
        [DefaultSerialization("DialogPosition"), StorageVersion("3.5.11.0")]
        private DialogPositionSetting _dialogPosition = DialogPositionSetting.NotSet;

        [DefaultSerialization("PositionX"), StorageVersion("3.5.11.0")]
        private string _stPositionX;

        [DefaultSerialization("PositionY"), StorageVersion("3.5.11.0")]
        private string _stPositionY;

        public InputBoxInputAction()
        {
        }

        /// <summary>
        /// The conversion and the dialog position are not parameters, so they stay null and NotSet
        /// until set through their properties or through Save.
        /// </summary>
        public InputBoxInputAction(bool useTextOutputVar, string variable, string inputType, string minValue, string maxValue, string dialogTitle, bool passwordInput)
        {
            _bUseTextOutputVariable = useTextOutputVar;
            _stExplicitVariable = variable;
            _stType = inputType;
            _stMin = minValue;
            _stMax = maxValue;
            _stDialogTitle = dialogTitle;
            _bPasswordField = passwordInput;
        }

        public bool UseTextOutputVariable
        {
            get { return _bUseTextOutputVariable; }
            set { _bUseTextOutputVariable = value; }
        }

        /// <summary>
        /// Unlike the file-transfer action, these setters store null as given, so every string
        /// property here may return null.
        /// </summary>
        public string ExplicitVariable
        {
            get { return _stExplicitVariable; }
            set { _stExplicitVariable = value; }
        }

        public string ExplicitVariableConversion
        {
            get { return _stExplicitVariableConversion; }
            set { _stExplicitVariableConversion = value; }
        }

        public string Type
        {
            get { return _stType; }
            set { _stType = value; }
        }

        public string Min
        {
            get { return _stMin; }
            set { _stMin = value; }
        }

        public string Max
        {
            get { return _stMax; }
            set { _stMax = value; }
        }

        public string DialogTitle
        {
            get { return _stDialogTitle; }
            set { _stDialogTitle = value; }
        }

        public bool PasswordField
        {
            get { return _bPasswordField; }
            set { _bPasswordField = value; }
        }

        public DialogPositionSetting DialogPosition
        {
            get { return _dialogPosition; }
            set { _dialogPosition = value; }
        }

        public string PositionX
        {
            get { return _stPositionX; }
            set { _stPositionX = value; }
        }

        public string PositionY
        {
            get { return _stPositionY; }
            set { _stPositionY = value; }
        }

        public void Save(Control control)
        {
            // The control uses other names for several values. Variable maps to ExplicitVariable,
            // Conversion to ExplicitVariableConversion, InputType to Type, PasswordInput to
            // PasswordField, and DialogPosX/DialogPosY to PositionX/PositionY.
            InputBoxInputControl ctrl = (InputBoxInputControl)control;
            _bUseTextOutputVariable = ctrl.UseTextOutputVariable;
            _stExplicitVariable = ctrl.Variable;
            _stExplicitVariableConversion = ctrl.Conversion;
            _stType = ctrl.InputType;
            _stMin = ctrl.Min;
            _stMax = ctrl.Max;
            _stDialogTitle = ctrl.DialogTitle;
            _bPasswordField = ctrl.PasswordInput;
            _dialogPosition = ctrl.DialogPosition;
            _stPositionX = ctrl.DialogPosX;
            _stPositionY = ctrl.DialogPosY;
        }

        public void Load(Control control, IVisualElem elemToConf)
        {
            // elemToConf is not used. Load mirrors Save field for field, so the control shows
            // exactly what was last saved.
            InputBoxInputControl ctrl = (InputBoxInputControl)control;
            ctrl.UseTextOutputVariable = _bUseTextOutputVariable;
            ctrl.Variable = _stExplicitVariable;
            ctrl.Conversion = _stExplicitVariableConversion;
            ctrl.InputType = _stType;
            ctrl.Min = _stMin;
            ctrl.Max = _stMax;
            ctrl.DialogTitle = _stDialogTitle;
            ctrl.PasswordInput = _bPasswordField;
            ctrl.DialogPosition = _dialogPosition;
            ctrl.DialogPosX = _stPositionX;
            ctrl.DialogPosY = _stPositionY;
        }
    }
}
