// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IAutomaticRefactoringHelper
    {
        AutomaticRefactoringQueryResult TryQueryAndPerformRenameOfObject(Guid configContext_Navigator, int projectHandle, Guid objectGuid, string newName);
    }
}
