// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IOldSignature
    {
        Guid ObjectGuid { get; }

        Operator POUType { get; }

        IVariable[] Outputs { get; }

        IVariable[] AllInputs { get; }

        IVariable[] All { get; }

        string LibraryPath { get; }
    }
}
