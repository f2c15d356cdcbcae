// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IOldSignature
    {
        Guid ObjectGuid { get; }

        Operator POUType { get; }

        IOutputs Outputs { get; }

        IAllInputs AllInputs { get; }

        IAll All { get; }

        string LibraryPath { get; }
    }
}
