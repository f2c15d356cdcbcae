// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.Core
{
    public interface IInputCodeGenerationData6 : IInputCodeGenerationData5
    {
        object[] DeclaredVariables { get; }

        IVariableToDeclare[] DeclaredFbVariables { get; }

        int BasePosition { get; }

        PELTELOR.ElreVia.VisualElem.IElement Element { get; }

        Guid OwningObject { get; }

        int ProjectHandle { get; }
    }
}
