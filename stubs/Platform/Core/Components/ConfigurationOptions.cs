// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public class ConfigurationOptions
    {
        public static IShowPageIec61850ServerAdvancedSettings ShowPageIec61850ServerAdvancedSettings { get; set; }
    }
}
