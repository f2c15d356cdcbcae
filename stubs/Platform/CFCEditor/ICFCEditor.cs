// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCEditor
    {
        event EventHandler<CFCItemEventArgs> ItemRemoved;

        event EventHandler<CFCItemEventArgs> ItemAdded;

        event EventHandler<CFCSelectionChangedEventArgs> SelectionChanged;
    }
}
