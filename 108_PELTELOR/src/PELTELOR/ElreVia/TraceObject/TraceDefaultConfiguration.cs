using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>
    /// The look a new trace starts with: a default appearance until one is set; both ways a copy
    /// is handed on, so changing it afterwards changes no other trace.
    /// </summary>
    [TypeGuid("{50BE7D3B-4043-48D9-9020-CEDB72F03468}")]
    public class TraceDefaultConfiguration : ITraceDefaultConfiguration
    {
        private static AppearanceSettings s_default;

        public IAppearanceSettings GetDefaultAppearance()
        {
            if (s_default == null)
                return new AppearanceSettings(AxisSettings.CreateDefault(true), AxisSettings.CreateDefault(false), new DiagramSettings());
            return (IAppearanceSettings)s_default.Clone();
        }

        public void SetDefaultAppearance(IAppearanceSettings settingsDefault)
        {
            s_default = new AppearanceSettings(settingsDefault.TimeAxis, settingsDefault.YAxisCommon, settingsDefault.Diagram);
            s_default = (AppearanceSettings)s_default.Clone();
        }
    }
}
