// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFindReplace
    {
        void Replace(long nPosition, int nLength, string stReplacement);

        SearchableTextBlock[] GetSearchableTextBlocks();
    }
}
