// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputCodeGenerationData2 : PELTELOR.ElreVia.VisualElem.IInputCodeGenerationData
    {
        PELTELOR.ElreVia.Core.Objects.ISpecialVariables SpecialVariables { get; }

        PELTELOR.ElreVia.VisualElem.IVariableToDeclare[] DeclaredVariables { get; }
    }
}
