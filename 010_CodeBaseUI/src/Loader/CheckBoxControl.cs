/*
 * Handler that binds a CheckBox to a boolean device property, passing values as "True"/"False"
 * strings through the HandleControl base so that check changes are written to the binding and
 * binding values are shown as check states.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;

    internal class CheckBoxControl : HandleControl
    {
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "This constructor is called by the Activator class.")]
        public CheckBoxControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
            : base(loader, propertyDescription, control)
        {
            // The base constructor has already stored the control and subscribed its Enabled and
            // Visible events before this type check runs.
            if (!(this.Control is CheckBox))
            {
                throw new InvalidOperationException("This isn't a " + typeof(CheckBox) + " control.");
            }

            // For a non-range property the checkbox caption becomes the property's visible name;
            // range properties keep their existing text.
            if (!this.PropertyDescription.IsRangeType)
            {
                this.CheckControl.Text = this.PropertyDescription.VisibleName;
            }

            // Subscribed after the caption is set; from here on every change of check state goes
            // to SaveValueFromControl.
            this.CheckControl.CheckedChanged += (s, e) => this.SaveValueFromControl();
            this.Validate();
        }

        private CheckBox CheckControl
        {
            get { return (CheckBox)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            bool value;
            // bool.TryParse accepts "True" or "false" in any letter case; anything else, such as
            // an empty string, shows the indeterminate state. The Indeterminate test is there
            // because Checked also reads true in that state.
            if (bool.TryParse(parameterValue, out value))
            {
                if (this.CheckControl.Checked != value || this.CheckControl.CheckState == CheckState.Indeterminate)
                {
                    this.CheckControl.Checked = value;
                }
            }
            else
            {
                this.CheckControl.CheckState = CheckState.Indeterminate;
            }
        }

        protected override string GetControlValue()
        {
            // Invariant "True"/"False" matches the base's string form of a bool, so a box that
            // still shows the stored value compares equal and nothing is written.
            return this.CheckControl.Checked.ToString(CultureInfo.InvariantCulture);
        }
    }
}
