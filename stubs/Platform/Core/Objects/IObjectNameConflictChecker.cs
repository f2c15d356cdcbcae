// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectNameConflictChecker
    {
        void ChangeBaseName(Guid parentObjectGuid, Guid namespaceGuid, ref string baseName);

        bool CheckNameConflict(int projectHandle, Guid parentObjectGuid, Guid namespaceGuid, IObject obj, string name, out string errorMessage);
    }
}
