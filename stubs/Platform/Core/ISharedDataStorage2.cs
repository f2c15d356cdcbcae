// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ISharedDataStorage2 : ISharedDataStorage
    {
        void CompactTables();

        void GetStatistics(out int nTotalStrings, out int nTotalChars, out int nUnusedStrings, out int nUnusedChars, out int nTotalSchemas, out int nUnusedSchemas, out bool bComp);
    }
}
