// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface ILogging
    {
        event PELTELOR.ElreVia.Logging.LogEventHandler EntryAdded;

        event PELTELOR.ElreVia.Logging.LogCategoryEventHandler EntriesCleared;

        event PELTELOR.ElreVia.Logging.LogCategoryEventHandler CategoryAdded;

        event PELTELOR.ElreVia.Logging.LogCategoryEventHandler EntriesChanged;

        PELTELOR.ElreVia.Logging.ILogCategory[] Categories { get; }

        void GetEntries(PELTELOR.ElreVia.Logging.ILogCategory category, int nIndex, int numOfEntries, out PELTELOR.ElreVia.Logging.ILogEntry[] entires, out PELTELOR.ElreVia.Logging.ILogCategory logCategory);

        int GetNumOfEntries(PELTELOR.ElreVia.Logging.ILogCategory category);
    }
}
