// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceSettings
    {
        bool bHorizontalOrder { get; set; }

        uint uiBufferPerVariable { get; set; }

        string stAutoSaveFileName { get; set; }

        int nRefreshDuration { get; set; }
    }
}
