// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Utilities
{
    public interface ILanguageModelManager4 : ILanguageModelManager3
    {
        object GetBaseSignature { get; }

        ISignature2[] GetAllMethods(ISignature2 m_sig);

        IEnumerable<IVariable> GetAllVariables(ISignature2 userDefdSignature);

        IEnumerable<ISignature2> GetAllInterfaces(ISignature2 sig);
    }
}
