using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Parameter Default Manager defines a service which provides default parameter values use those of the drives
    /// when loading new drives.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManager2 : IParameterDefaultsManager1
    {
        /// <summary>
        /// Controls whether automatic defaults are queried.
        /// </summary>
        bool QueryAutoDefaults { get; set; }
    }
}
