/*
 * Contract for loading a project's device bindings by handle, reporting a formatted error against
 * a binding's property, and verifying a binding with optional message insertion.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.DeviceBinding
{
    public interface IDeviceAdapter
    {
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true);
        void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs);
        bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true);
    }
}
