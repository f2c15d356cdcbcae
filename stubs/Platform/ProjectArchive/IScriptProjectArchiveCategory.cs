// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectArchive
{
    public interface IScriptProjectArchiveCategory
    {
        string name { get; }

        Guid guid { get; }

        bool selected_by_default { get; }
    }
}
