// Stand-in for the platform's CFC object (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>A list of items, owned by an implementation object or an element.</summary>
    public interface ICFCItemList : IList<ICFCItem>
    {
        object Owner { get; }

        /// <summary>The index of the item with the id, or -1.</summary>
        int IndexOf(long id);

        /// <summary>Removes the item with the id; false where there is none.</summary>
        bool Remove(long id);
    }
}
