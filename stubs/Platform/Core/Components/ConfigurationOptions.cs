// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Components
{
    public class ConfigurationOptions
    {
        /// <summary>Whether the IEC 61850 server's editor shows its advanced settings page; off unless set.</summary>
        public static IShowPageIec61850ServerAdvancedSettings ShowPageIec61850ServerAdvancedSettings { get; set; } = new Option();

        private sealed class Option : IShowPageIec61850ServerAdvancedSettings
        {
            public bool Value { get; set; }
        }
    }
}
