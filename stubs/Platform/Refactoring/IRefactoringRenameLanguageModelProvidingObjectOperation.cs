// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringRenameLanguageModelProvidingObjectOperation
    {
        string NewName { get; }

        object Reason { get; }

        object OldName { get; }

        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObjectStub MetaObjectStub { get; }
    }
}
