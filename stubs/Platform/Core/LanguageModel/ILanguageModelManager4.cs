// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager4 : ILanguageModelManager3
    {
        ISignature2 GetBaseSignature(ISignature2 signBase);

        ISignature2[] GetAllMethods(ISignature2 m_sig);

        IVariable2[] GetAllVariables(ISignature2 userDefdSignature);

        IEnumerable<ISignature2> GetAllInterfaces(ISignature2 sig);
    }
}
