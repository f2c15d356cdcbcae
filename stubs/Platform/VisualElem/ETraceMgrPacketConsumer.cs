// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public enum ETraceMgrPacketConsumer
    {
        eVisuAndConfigDialog,
        eTrendConfigDialog,
        TrendRecordingManager,
        TrendRecording,
        Unknown,
        Trend,
        TREND_FB,
        TrendRecordingPlugin,
        VisualizationManager,
        TrendRecorder,
        TraceRecorder,
        TREND_MGR,
        TraceMgr,
        OPCServer
    }
}
