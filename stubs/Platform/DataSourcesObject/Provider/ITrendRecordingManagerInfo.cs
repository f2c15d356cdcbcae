// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    public interface ITrendRecordingManagerInfo
    {
        string Application { get; }

        ITrendRecordingInfo[] GetTrendRecordings();
    }
}
