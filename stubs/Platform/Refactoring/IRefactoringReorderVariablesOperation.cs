// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Refactoring
{
    public interface IRefactoringReorderVariablesOperation
    {
        System.Collections.Generic.IList<object> NewOrder { get; }
    }
}
