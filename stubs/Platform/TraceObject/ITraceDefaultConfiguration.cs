// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.TraceObject
{
    public interface ITraceDefaultConfiguration
    {
        IAppearanceSettings GetDefaultAppearance();

        void SetDefaultAppearance(IAppearanceSettings settingsDefault);
    }
}
