// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringReorderVariablesOperation
    {
        IList<object> NewOrder { get; }
    }
}
