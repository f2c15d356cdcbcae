using System.Linq;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.DeviceBinding;

namespace Hadron.DeviceMatches
{
    /// <summary>
    /// Device match implementation to load CPU device binding objects.
    /// </summary>
    internal class CpuDeviceMatch : IDeviceMatch
    {
        /// <summary>
        /// Verify if a connection is a Hadron HMI Cpu.
        /// </summary>
        /// <param name="deviceIdentification">A device identification.</param>
        /// <returns>True, if the device identification represents a Hadron HMI Cpu.</returns>
        public bool IsMatch(IDeviceIdentification deviceIdentification)
        {
            // Matches only the exact device id; a module identification with the same id is
            // rejected, so only the CPU device itself binds.
            return (deviceIdentification.Id == "074B HX3040") && !(deviceIdentification is IModuleIdentification);
        }

        /// <summary>
        /// This method finds the connector of a Hadron HMI Cpu.
        /// </summary>
        /// <param name="connectorCollection">Connector collection.</param>
        /// <returns>The connector object or null if the connector is not found.</returns>
        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            // The first connector whose interface matches exactly is returned; later matches are
            // ignored, and null means the device has no such connector.
            foreach (var connector in connectorCollection.Cast<IConnector>())
            {
                if (connector.Interface == "Pelrito.HX3040")
                {
                    return connector;
                }
            }

            return null;
        }
    }
}
