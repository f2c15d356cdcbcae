using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// The Parameter Default Manager defines a service which provides default parameter values use those of the drives
    /// when loading new drives.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterDefaultsManager
    {
        /// <summary>
        /// Turns the defaults manager on or off.
        /// </summary>
        bool EnableDefaultManager { get; set; }

        /// <summary>
        /// The defaults that are held.
        /// </summary>
        List<IDefault> Defaults { get; }

        /// <summary>
        /// Sets the drive whose defaults are used.
        /// </summary>
        void SetSelectedDrive(IInverterDrive SelectedDrive);
        
        /// <summary>
        /// Use this method to re-read the drive after committing an existing default.
        /// </summary>
        void ReInitialise();
        
    }
}
