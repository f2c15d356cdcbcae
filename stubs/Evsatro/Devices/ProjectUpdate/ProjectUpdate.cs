// Stand-in for the drive maker's Evsatro.Devices library: the project update's register of the
// actions that run on a device of a given type and id before the device is updated.
using System;
using System.Collections.Generic;

namespace Evsatro.Devices.ProjectUpdate
{
    public static class ProjectUpdate
    {
        private static readonly Dictionary<Tuple<int, string>, Action<int, Guid>> BeforeUpdateDeviceActions = new Dictionary<Tuple<int, string>, Action<int, Guid>>();

        /// <summary>Registers the action for the devices of the type and id; a later one for the same device replaces it.</summary>
        public static void AddBeforeUpdateDeviceAction(int deviceType, string deviceId, Action<int, Guid> action)
        {
            BeforeUpdateDeviceActions[Tuple.Create(deviceType, deviceId)] = action;
        }
    }
}
