/*
 * Handler that binds a SingleLineMappingVariableControl to a device property, passing its text
 * through unchanged in both directions.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;
    using UtilityUI.Controls;

    internal class MappingVariableControl : HandleControl
    {
        public MappingVariableControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
            : base(loader, propertyDescription, control)
        {
            if (!(this.Control is SingleLineMappingVariableControl))
            {
                throw new InvalidOperationException("This isn't a " + nameof(SingleLineMappingVariableControl) + " control.");
            }

            // Each ValueChanged sends the raw text to SaveValueFromControl, where the base
            // converts it to the property type.
            this.MappingVariable.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        private SingleLineMappingVariableControl MappingVariable
        {
            get { return (SingleLineMappingVariableControl)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            // Assigns only when the text differs, so an unchanged value does not rewrite the
            // control.
            if (this.MappingVariable.Text != parameterValue)
            {
                this.MappingVariable.Text = parameterValue;
            }
        }

        protected override string GetControlValue()
        {
            return this.MappingVariable.Text;
        }
    }
}
