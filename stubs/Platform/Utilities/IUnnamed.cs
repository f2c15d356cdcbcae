// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IUnnamed
    {
        object WhenObservedExpressionIsUsed_Less { get; }

        object WhenObservedExpressionIsUsed_LessOrEqual { get; }

        object WhenObservedExpressionIsUsed_Equal { get; }

        object WhenObservedExpressionIsUsed_GreaterOrEqual { get; }

        object WhenObservedExpressionIsUsed_Greater { get; }

        object WhenObservedExpressionIsUsed_Exists { get; }

        object FileLimit_StorageSize { get; }

        object FileLimit_CountRecords { get; }
    }
}
