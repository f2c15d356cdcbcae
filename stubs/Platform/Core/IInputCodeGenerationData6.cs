// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData6 : PELTELOR.ElreVia.Core.IInputCodeGenerationData5
    {
        object[] DeclaredVariables { get; }

        PELTELOR.ElreVia.VisualElem.IVariableToDeclare[] DeclaredFbVariables { get; }

        int BasePosition { get; }

        PELTELOR.ElreVia.VisualElem.IElement Element { get; }

        System.Guid OwningObject { get; }

        int ProjectHandle { get; }
    }
}
