// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFindReplace2 : PELTELOR.ElreVia.Core.Objects.IFindReplace
    {
        PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength);
    }
}
