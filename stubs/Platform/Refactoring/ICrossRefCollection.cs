// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface ICrossRefCollection : System.Collections.Generic.IEnumerable<object>
    {
        PELTELOR.ElreVia.Core.Online.IRefactoringOperation GetOperationFor(PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode crossReference);

        object this[PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode cr] { get; }

        System.Collections.Generic.IDictionary<long, PELTELOR.ElreVia.Refactoring.ICrossRefCollection> SplitByPositionId();

        PELTELOR.ElreVia.Refactoring.ICrossRefCollection GetUnion(PELTELOR.ElreVia.Refactoring.ICrossRefCollection crossRefsLine);
    }
}
