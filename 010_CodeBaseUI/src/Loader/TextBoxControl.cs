/*
 * Binds a plain TextBox to a device parameter. The text is stored and loaded unchanged, and each
 * keystroke is filtered by TypeHelper.VerifyIsValidChar.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Helper;

namespace CodeBaseUI.Loader
{
    internal class TextBoxControl : HandleControl
    {
        [SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This constructor is called by the Activator class." )]
        public TextBoxControl( FormParameterLoader loader, PropertyDescription propertyDescription, Control control )
          : base( loader, propertyDescription, control )
        {
            if ( !( Control is System.Windows.Forms.TextBox ) )
            {
                throw new InvalidOperationException( "This isn't a System.Windows.Forms.TextBox control." );
            }

            // Any nonzero result means the default is not valid for this property, so construction
            // fails.
            if ( TypeHelper.VerifyIsValidValue( PropertyDescription, PropertyDescription.DefaultValue ) != 0 )
            {
                throw new ArgumentException( "The default value defined in the Device Description is not a valid value." );
            }

            TextControl.KeyPress += TextControl_KeyPress;
            // Every text change saves the current text to the parameter.
            TextControl.TextChanged += ( s, e ) => SaveValueFromControl();
            Validate();
        }

        private TextBox TextControl
        {
            get { return (TextBox)Control; }
        }

        protected override void LoadValueToControl( string parameterValue )
        {
            // The text is assigned only when it differs from the parameter value.
            if ( TextControl.Text != parameterValue )
            {
                TextControl.Text = parameterValue;
            }
        }

        protected override string GetControlValue()
        {
            return TextControl.Text;
        }

        private void TextControl_KeyPress( object sender, KeyPressEventArgs e )
        {
            // A character the property rejects is marked handled, so it is not entered.
            if ( !TypeHelper.VerifyIsValidChar( PropertyDescription, e.KeyChar ) )
            {
                e.Handled = true;
            }
        }
    }
}
