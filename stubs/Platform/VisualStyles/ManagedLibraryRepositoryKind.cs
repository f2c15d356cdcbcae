// Stand-in for the platform: another name its callers use for the repository kinds of the library
// manager (ERepositoryType): the repository of the objects (libraries) is the system's.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualStyles
{
    public static class ManagedLibraryRepositoryKind
    {
        public static readonly ERepositoryType Object = ERepositoryType.System;
    }
}
