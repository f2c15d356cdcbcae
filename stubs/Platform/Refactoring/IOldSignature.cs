// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IOldSignature
    {
        System.Guid ObjectGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.Operator POUType { get; }

        PELTELOR.ElreVia.NWLObject.IOutputs Outputs { get; }

        PELTELOR.ElreVia.Refactoring.IAllInputs AllInputs { get; }

        PELTELOR.ElreVia.Refactoring.IAll All { get; }

        string LibraryPath { get; }
    }
}
