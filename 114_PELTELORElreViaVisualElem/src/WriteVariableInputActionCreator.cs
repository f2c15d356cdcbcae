/*
 * Collects the settings for a write-variable input box and builds an InputBoxInputAction from
 * them. The properties only store values. CreateInputAction reads the current values, so every
 * call yields a new action with the state at that moment. By default the text output variable is
 * used, the input type is "Edit", password input is off, and variable, limits and title are null.
 */
using System;

using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;

namespace PELTELOR.ElreVia.VisualElem
{
    internal class WriteVariableInputActionCreator : IWriteVariableInputActionCreator
    {
        #region fields
        private string _variable;
        private string _minValue;
        private string _maxValue;
        private string _dialogTitle;
        /// <summary>
        /// "Edit" is the default input type and the fallback when null or empty is assigned.
        /// </summary>
        private string _inputType = "Edit";

        private bool _passwordInput = false;
        /// <summary>
        /// Starts as true, so the text output variable is used unless a caller turns it off.
        /// </summary>
        private bool _useTextOutputVar = true;
        #endregion

        #region IWriteVariableInputActionCreator Member
        public string Variable
        {
            get
            {
                return _variable;
            }

            set
            {
                _variable = value;
            }
        }

        public string InputType
        {
            get
            {
                return _inputType;
            }
            set
            {
                // For example, assigning "" or null stores "Edit", while any other string is kept
                // unchanged.
                if (String.IsNullOrEmpty(value))
                    _inputType = "Edit";
                else
                    _inputType = value;
            }
        }

        public string MinimumValue
        {
            get
            {
                return _minValue;
            }

            set
            {
                _minValue = value;
            }
        }

        public string MaximumValue
        {
            get
            {
                return _maxValue;
            }

            set
            {
                _maxValue = value;
            }
        }

        public string DialogTitle
        {
            get
            {
                return _dialogTitle;
            }

            set
            {
                _dialogTitle = value;
            }
        }

        public bool PasswordInput
        {
            get
            {
                return _passwordInput;
            }

            set
            {
                _passwordInput = value;
            }
        }

        public bool UseTextoutputVariable
        {
            get
            {
                return _useTextOutputVar;
            }

            set
            {
                _useTextOutputVar = value;
            }
        }

        #endregion

        #region IInputActionCreator Member

        /// <summary>
        /// Arguments go in constructor order: text output flag, variable, input type, minimum,
        /// maximum, title and password flag.
        /// </summary>
        public IInputAction CreateInputAction()
        {
            return new InputBoxInputAction(_useTextOutputVar, _variable, _inputType, _minValue, _maxValue, _dialogTitle, _passwordInput);
        }

        #endregion
    }
}
