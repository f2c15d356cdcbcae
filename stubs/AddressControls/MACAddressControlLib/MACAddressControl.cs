// Stand-in for MACAddressControlLib's MAC address control: hexadecimal fields separated by dashes.
using System.Globalization;

namespace MACAddressControlLib
{
    public class MACAddressControl : FlexFieldControlLib.AddressFieldsControl<FlexFieldControlLib.FieldChangedEventArgs>
    {
        public MACAddressControl()
            : base(6, '-', NumberStyles.HexNumber, "X2")
        {
        }
    }
}
