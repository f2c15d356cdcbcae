/*
 * Declares match kinds numbered 0 to 2 (comment, partial, exact) and the outcomes of comparing two
 * matches' quality. These come as two identically numbered pairs of enums.
 */
namespace PELTELOR.ElreVia.LibManEditor
{
    internal enum FullTextSearchMatchType : int
    {
        Comment = 0,
        Partial = 1,
        Exact = 2
    }

    internal enum FullTextSearchQualityComparison : int
    {
        Different = 0,
        Better = 1,
        Worse = 2,
        Equal = 3
    }

    internal enum MatchType : int
    {
        Comment = 0,
        Partial = 1,
        Exact = 2
    }

    internal enum QualityComparison : int
    {
        Different = 0,
        Better = 1,
        Worse = 2,
        Equal = 3
    }
}
