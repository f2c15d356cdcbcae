// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
    {
        IRefactoringOperation GetOperationFor(ICrossReferenceNode crossReference);

        IRefactoringOperation this[ICrossReferenceNode cr] { get; }

        IDictionary<long, ICrossRefCollection> SplitByPositionId();

        ICrossRefCollection GetUnion(ICrossRefCollection crossRefsLine);
    }
}
