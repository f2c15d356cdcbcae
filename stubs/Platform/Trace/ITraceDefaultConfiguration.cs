// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Trace
{
    public interface ITraceDefaultConfiguration
    {
        PELTELOR.ElreVia.TraceObject.IAppearanceSettings GetDefaultAppearance();

        void SetDefaultAppearance(PELTELOR.ElreVia.TraceObject.IAppearanceSettings settingsDefault);
    }
}
