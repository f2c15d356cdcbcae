/*
 * Handler that binds a drop-down list to an integer-coded device property whose choices come from
 * the property description's enumeration values. It exchanges the selected Value as an invariant
 * integer string.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;

    internal class ComboBoxControl : HandleControl
    {
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "This constructor is called by the Activator class.")]
        public ComboBoxControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
            : base(loader, propertyDescription, control)
        {
            if (!(this.Control is ComboBox))
            {
                throw new InvalidOperationException("This isn't a " + typeof(ComboBox) + " control.");
            }

            int result;
            // Construction fails with ArgumentException when the description's default value is
            // not an integer, for example "Low" rather than "1".
            if (!int.TryParse(this.PropertyDescription.DefaultValue, out result))
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to " + typeof(int) + ".");
            }

            // DropDownList stops free typing, so only listed entries can be chosen; items display
            // VisibleName and are keyed by Value.
            this.ComboControl.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ComboControl.DisplayMember = "VisibleName";
            this.ComboControl.ValueMember = "Value";
            this.ComboControl.DataSource = this.PropertyDescription.EnumerationValues;
            // Attached after DataSource, so selection changes made while the list is being bound
            // do not call SaveValueFromControl.
            this.ComboControl.SelectedValueChanged += (s, e) => this.SaveValueFromControl();
            this.Validate();
        }

        private ComboBox ComboControl
        {
            get { return (ComboBox)this.Control; }
        }

        /// <summary>
        /// Convert.ToInt32 on a null SelectedValue gives 0, so an empty selection reads as 0. The
        /// setter assigns the value's invariant string form.
        /// </summary>
        private int ComboSelectedValue
        {
            get
            {
                return Convert.ToInt32(this.ComboControl.SelectedValue, CultureInfo.InvariantCulture);
            }

            set
            {
                this.ComboControl.SelectedValue = value.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            int value;
            // A non-integer string clears the selection with index -1; an integer equal to the
            // current value leaves the list untouched.
            if (int.TryParse(parameterValue, out value))
            {
                if (this.ComboSelectedValue != value)
                {
                    this.ComboSelectedValue = value;
                }
            }
            else
            {
                this.ComboControl.SelectedIndex = -1;
            }
        }

        protected override string GetControlValue()
        {
            return this.ComboSelectedValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
