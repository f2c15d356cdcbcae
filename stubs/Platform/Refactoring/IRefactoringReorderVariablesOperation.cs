// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringReorderVariablesOperation : IRefactoringOperation
    {
        IList<IVariable> NewOrder { get; }
    }
}
