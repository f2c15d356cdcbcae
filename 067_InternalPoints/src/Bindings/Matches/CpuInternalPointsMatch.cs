/*
 * Decides which devices get internal points by delegating to a matcher supplied through the
 * engine's OEM customization under the InternalPoints and DeviceMatch keys. The matcher is looked
 * up once per process, on the first call to either method, and shared by every instance through
 * the static Lazy field. If the customization returns null, a built-in matcher is used that
 * matches no device and finds no connector.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using CodeBase.DeviceBinding;

namespace InternalPoints.Bindings.Matches
{
    internal class CpuInternalPointsMatch : IDeviceMatch
    {
        [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "TODO: Fix and remove this when possible.")]
        private static readonly Lazy<IDeviceMatch> _deviceMatch = new Lazy<IDeviceMatch>(() =>
        {
            IOEMCustomization oem = (SystemInstances.Engine as IEngine3).OEMCustomization;
            // The cast requires the stored value to implement IDeviceMatch; a null value falls
            // through to EmptyDeviceMatch.
            IDeviceMatch result = (IDeviceMatch)oem.GetValue("InternalPoints", "DeviceMatch") ?? new EmptyDeviceMatch();
            return result;
        });

        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            return _deviceMatch.Value.FindConnector(connectorCollection);
        }

        public bool IsMatch(IDeviceIdentification deviceIdentification)
        {
            return _deviceMatch.Value.IsMatch(deviceIdentification);
        }

        private class EmptyDeviceMatch : IDeviceMatch
        {
            public IConnector FindConnector(IConnectorCollection connectorCollection)
            {
                return null;
            }

            public bool IsMatch(IDeviceIdentification deviceIdentification)
            {
                return false;
            }
        }
    }
}
