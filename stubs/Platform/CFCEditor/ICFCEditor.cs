// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCEditor
    {
        event System.EventHandler<PELTELOR.ElreVia.CFCObject.CFCItemEventArgs> ItemRemoved;

        event System.EventHandler<PELTELOR.ElreVia.CFCObject.CFCItemEventArgs> ItemAdded;

        event System.EventHandler<PELTELOR.ElreVia.CFCObject.CFCSelectionChangedEventArgs> SelectionChanged;
    }
}
