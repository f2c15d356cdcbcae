// Stand-in for IPAddressControlLib's event arguments of a changed field.
using System;

namespace IPAddressControlLib
{
    public class FieldChangedEventArgs : EventArgs
    {
    }
}
