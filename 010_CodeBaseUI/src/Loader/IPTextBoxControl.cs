/*
 * Handler that binds an IPTextBox to a device property holding an IP address, converting between
 * the stored string and the box's text with TypeHelper.
 */
namespace CodeBaseUI.Loader
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using CodeBase.DeviceBinding;
    using CodeBase.Helper;
    using global::iptb;

    internal class IPTextBoxControl : HandleControl
    {
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1811:AvoidUncalledPrivateCode",
            Justification = "This constructor is called by the Activator class.")]
        public IPTextBoxControl(FormParameterLoader loader, PropertyDescription propertyDescription, Control control)
            : base(loader, propertyDescription, control)
        {
            if (!(this.Control is IPTextBox))
            {
                throw new InvalidOperationException("This isn't a " + typeof(IPTextBox) + " control.");
            }

            // Construction fails with ArgumentException unless TypeHelper.IsIPAddress accepts the
            // description's default value.
            if (!TypeHelper.IsIPAddress(this.PropertyDescription.DefaultValue))
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to " + typeof(System.Net.IPAddress) + ".");
            }

            // The initial text is set before ValueChanged is hooked, so it is not written to the
            // binding.
            this.IPControl.Text = "0.0.0.0";
            this.IPControl.ValueChanged += (s, e) => this.SaveValueFromControl();
            this.Validate();
        }

        private IPTextBox IPControl
        {
            get { return (IPTextBox)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            // The text is replaced only when the converted value differs, which avoids a redundant
            // change; a value that IsIPAddress rejects empties the box.
            if (TypeHelper.IsIPAddress(parameterValue))
            {
                var parsedText = TypeHelper.ToIPAddress(parameterValue);

                if (this.IPControl.Text != parsedText)
                {
                    this.IPControl.Text = parsedText;
                }
            }
            else
            {
                this.IPControl.Text = string.Empty;
            }
        }

        protected override string GetControlValue()
        {
            // TypeHelper.FromIPAddress turns the box text back into the stored string form, and
            // SaveValueFromControl compares that form ordinally with the property's current
            // string.
            return TypeHelper.FromIPAddress(this.IPControl.Text);
        }
    }
}
