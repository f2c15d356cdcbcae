/*
 * Binds a NumericUpDownExtended to a range-type device parameter. The constructor checks the
 * control and the property, then converts the minimum, maximum and default strings to decimal with
 * TypeHelper. It sets up the control, links ValueChanged to SaveValueFromControl and validates.
 * LoadValueToControl and GetControlValue convert between parameter strings and the control's
 * decimal Value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CodeBase.DeviceBinding;
using CodeBase.Helper;
using UtilityUI.Controls;

namespace CodeBaseUI.Loader
{
    internal class NumericUpDownControl : HandleControl
    {
        private decimal _defaultValue;

        [SuppressMessage( "Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "This constructor is called by the Activator class." )]
        public NumericUpDownControl( FormParameterLoader loader, PropertyDescription propertyDescription, Control control )
          : base( loader, propertyDescription, control )
        {
            // Control has already been set by the base constructor, so the type can be checked
            // here.
            if ( !( Control is NumericUpDownExtended ) )
            {
                throw new InvalidOperationException( "This isn't a UtilityUI.Controls.NumericUpDownExtended control." );
            }

            if ( !PropertyDescription.IsRangeType )
            {
                throw new InvalidOperationException( "This isn't a property of range type." );
            }

            decimal min;
            decimal max;

            if ( !TypeHelper.ConvertStringToDecimal( PropertyDescription.BaseType, PropertyDescription.MinValue, out min ) )
            {
                throw new ArgumentException( "The minimum value defined in the Device Description cannot be converted to System.Decimal." );
            }

            if ( !TypeHelper.ConvertStringToDecimal( PropertyDescription.BaseType, PropertyDescription.MaxValue, out max ) )
            {
                throw new ArgumentException( "The maximum value defined in the Device Description cannot be converted to System.Decimal." );
            }

            // The converted default is kept in a field, because LoadValueToControl falls back to
            // it.
            if ( !TypeHelper.ConvertStringToDecimal( PropertyDescription.BaseType, PropertyDescription.DefaultValue, out _defaultValue ) )
            {
                throw new ArgumentException( "The default value defined in the Device Description cannot be converted to System.Decimal." );
            }

            // The decimal places come from the default string: "2.50" has the dot at 1 and length
            // 4, giving 4 - 1 - 1 = 2; "10" has no dot, giving 0.
            string defaultValueString = PropertyDescription.DefaultValue;
            int pos = defaultValueString.IndexOf( ".", StringComparison.OrdinalIgnoreCase );
            int decimalPlaces = ( pos > -1 )
              ? defaultValueString.Length - pos - 1
              : 0;

            NumericControl.DecimalPlaces = decimalPlaces;
            NumericControl.Minimum = min;
            NumericControl.Maximum = max;
            // Value is set only after Minimum and Maximum, so the default is checked against the
            // configured range.
            NumericControl.Value = _defaultValue;
            NumericControl.SetParameterName( PropertyDescription.VisibleName );

            // Any change to Value, whether typed by the user or set in code, raises ValueChanged
            // and triggers a save.
            NumericControl.ValueChanged += ( s, e ) => SaveValueFromControl();
            NumericControl.KeyPress += OnKeyPress;

            Validate();
        }

        private NumericUpDownExtended NumericControl
        {
            get { return (NumericUpDownExtended)Control; }
        }

        [ SuppressMessage( "StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible" ) ]
        protected override void LoadValueToControl( string parameterValue )
        {
            decimal value;

            if ( TypeHelper.ConvertStringToDecimal( PropertyDescription.BaseType, parameterValue, out value ) )
            {
                // Skipping an equal value avoids changing the range and raising ValueChanged for
                // no change.
                if ( NumericControl.Value != value )
                {
                    // The range is widened instead of rejecting the value. Example: with range
                    // 0..100, a value of 150 raises Maximum to 150 before Value is set.
                    if ( value < NumericControl.Minimum )
                    {
                        NumericControl.Minimum = value;
                    }

                    if ( value > NumericControl.Maximum )
                    {
                        NumericControl.Maximum = value;
                    }

                    NumericControl.Value = value;
                }
            }
            else
            {
                // A parameter string that cannot be converted shows the default value instead.
                NumericControl.Value = _defaultValue;
            }
        }

        protected override string GetControlValue()
        {
            // Invariant culture always writes '.' as the decimal separator, the same character
            // counted when the decimal places were worked out.
            return NumericControl.Value.ToString( System.Globalization.CultureInfo.InvariantCulture );
        }

        [SuppressMessage( "Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible." )]
        private void OnKeyPress( object sender, KeyPressEventArgs e )
        {
            // Comma keystrokes are thrown away before the control sees them.
            if ( e.KeyChar.ToString( System.Globalization.CultureInfo.InvariantCulture ).Equals( "," ) )
            {
                e.Handled = true;
            }
        }
    }
}
