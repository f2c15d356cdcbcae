// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public interface ILogging
    {
        event LogEventHandler EntryAdded;

        event LogCategoryEventHandler EntriesCleared;

        event LogCategoryEventHandler CategoryAdded;

        event LogCategoryEventHandler EntriesChanged;

        ILogCategory[] Categories { get; }

        void GetEntries(ILogCategory category, int nIndex, int numOfEntries, out ILogEntry[] entires, out ILogCategory logCategory);

        int GetNumOfEntries(ILogCategory category);
    }
}
