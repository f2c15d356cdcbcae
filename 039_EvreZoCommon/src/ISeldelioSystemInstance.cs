using PELTELOR.ElreVia.Core.Components;
using EvreZo.Common;

namespace EvreZo.Common
{
    /// <summary>
    /// Interface to the main functions of the components.
    /// </summary>
    [ReleasedInterface]
    public interface ISeldelioSystemInstance
    {
        /// <summary>
        /// Gets the AC30 common calculations object.
        /// </summary>
        /// <returns>The <see cref="IAC30Common" /> object.</returns>
        IAC30Common GetAC30Common();

        /// <summary>
        /// Gets the number of devices in the current project.
        /// </summary>
        /// <returns>The number of devices as an int.</returns>
        int GetNumberOfDevices();

        /// <summary>
        /// Locks for multiple device change.
        /// </summary>
        void LockDevices();

        /// <summary>
        /// Unlocks this instance.
        /// </summary>
        void UnlockDevices();

        /// <summary>
        /// Allows external access to the dummy value of the singleton.
        /// </summary>
        /// <returns>The dummy value (boolean).</returns>
        bool GetDummyValue();
    }
}
