// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Finds where an element of a network stands: the index of the network item that holds it.</summary>
    public interface INWLElementExplorer
    {
        int NetworkItemIndex { get; }

        void Find(long nId, INetwork network);
    }
}
