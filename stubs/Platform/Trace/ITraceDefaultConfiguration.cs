// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace
{
    public interface ITraceDefaultConfiguration
    {
        IAppearanceSettings GetDefaultAppearance();

        void SetDefaultAppearance(IAppearanceSettings settingsDefault);
    }
}
