// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public interface IFindReplace2 : IFindReplace
    {
        SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);
    }
}
