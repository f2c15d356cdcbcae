// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IVariableDeclaration
    {
        List<PELTELOR.ElreVia.Composer.IVar> Variables { get; }
    }
}
