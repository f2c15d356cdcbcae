// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Attributes
{
    public interface ITraceAppearanceSettingsDialog : IConfigurationDialog
    {
        void Initialize(object packet, object arg1, int nProjectHandle, object objectGuid, object trendRecordingPlugin);
    }
}
