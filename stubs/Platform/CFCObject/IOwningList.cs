// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.CFCObject
{
    public interface IOwningList
    {
        object Owner { get; }

        int IndexOf(ICFCPage page);
    }
}
