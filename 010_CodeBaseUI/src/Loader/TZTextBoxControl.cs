/*
 * Binds a tztb.TZTextBox to a time-zone parameter. The constructor checks the control type and
 * requires the default value to pass TypeHelper.VerifyIsValidValue, where zero means valid. It
 * saves on every ValueChanged and then validates. Values go through TypeHelper.ToTimeZone when
 * loaded and FromTimeZone when read back.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Helper;

namespace CodeBaseUI.Loader
{
    internal class TZTextBoxControl : HandleControl
    {
        [ SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This constructor is called by the Activator class." ) ]
        public TZTextBoxControl( FormParameterLoader loader, PropertyDescription propertyDescription, Control control )
          : base( loader, propertyDescription, control )
        {
            if ( !( Control is tztb.TZTextBox ) )
            {
                throw new InvalidOperationException( "This isn't a tztb.TZTextBox control." );
            }

            if ( TypeHelper.VerifyIsValidValue( PropertyDescription, PropertyDescription.DefaultValue ) != 0 )
            {
                throw new ArgumentException( "The default value defined in the Device Description cannot be converted to Time Zone format." );
            }

            TZTextBox.ValueChanged += ( s, e ) => SaveValueFromControl();
            Validate();
        }

        private tztb.TZTextBox TZTextBox
        {
            get { return (tztb.TZTextBox)Control; }
        }

        protected override void LoadValueToControl( string parameterValue )
        {
            string timeZone = TypeHelper.ToTimeZone( parameterValue );

            // The text is assigned only when it differs from the converted time-zone string.
            if ( TZTextBox.Text != timeZone )
            {
                TZTextBox.Text = timeZone;
            }
        }

        protected override string GetControlValue()
        {
            return TypeHelper.FromTimeZone( TZTextBox.Text );
        }
    }
}
