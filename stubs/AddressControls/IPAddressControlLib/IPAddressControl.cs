// Stand-in for IPAddressControlLib's IP address control: four decimal fields separated by dots.
using System.Globalization;

namespace IPAddressControlLib
{
    public class IPAddressControl : FlexFieldControlLib.AddressFieldsControl<FieldChangedEventArgs>
    {
        public IPAddressControl()
            : base(4, '.', NumberStyles.Integer, "D")
        {
        }
    }
}
