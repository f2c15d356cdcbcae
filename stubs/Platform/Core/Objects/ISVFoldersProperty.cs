// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The folder an object sits in, for each structured view.</summary>
    public interface ISVFoldersProperty : IObjectProperty
    {
        Guid GetParentObject(Guid structuredViewGuid);
    }
}
