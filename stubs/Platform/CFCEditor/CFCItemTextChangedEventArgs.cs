// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCItemTextChangedEventArgs : EventArgs
    {
    }
}
