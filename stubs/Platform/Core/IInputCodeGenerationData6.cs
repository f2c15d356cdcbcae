// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData6 : IInputCodeGenerationData5
    {

        IVariableToDeclare[] DeclaredFbVariables { get; }
    }
}
