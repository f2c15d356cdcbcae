// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameLanguageModelProvidingObjectOperation
    {
        string NewName { get; }

        object Reason { get; }

        object OldName { get; }

        Guid ObjectGuid { get; }

        IMetaObjectStub MetaObjectStub { get; }
    }
}
