// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Reorders or filters the type guids of the diff viewer factories offered for an object type (the first one is taken).</summary>
    public interface ICustomizedEmbeddedDiffViewerFactorySelector
    {
        void EditEmbeddedDiffViewerFactoryList(IList<Guid> factoryGuids, Type objectType, Type[] embeddedObjectTypes);
    }
}
