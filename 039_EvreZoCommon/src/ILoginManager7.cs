using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Login Manager defines a Service which is responsible for synchronising the drive hardware with the displayed information
    /// within the application.
    /// </summary>
    [ReleasedInterface]
    public interface ILoginManager7 : ILoginManager6
    {
        
        /// <summary>
        /// True when the configuration is locked.
        /// </summary>
        bool ConfigurationLock { get; }
    }
}
