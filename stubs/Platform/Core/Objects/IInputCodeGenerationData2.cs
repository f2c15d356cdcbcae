// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInputCodeGenerationData2 : IInputCodeGenerationData
    {
        ISpecialVariables SpecialVariables { get; }

        IVariableToDeclare[] DeclaredVariables { get; }
    }
}
