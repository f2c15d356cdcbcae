// Stand-in for FlexFieldControlLib's event arguments of a changed field.
using System;

namespace FlexFieldControlLib
{
    public class FieldChangedEventArgs : EventArgs
    {
    }
}
