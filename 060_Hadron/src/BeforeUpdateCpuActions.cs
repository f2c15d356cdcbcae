namespace Hadron
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using Evsatro.Devices.ProjectUpdate;
    using CodeBase.Objects;
    using System;
    using System.Linq;

    /// <summary>
    /// Performs actions on Cpu devices before its project update.
    /// </summary>
    [TypeGuid("c9c14167-04f0-4fed-a235-be31973fdbe4")]
    [SystemInterface("Hadron.BeforeUpdateCpuActions")]
    public class BeforeUpdateCpuActions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BeforeUpdateCpuActions"/> class.
        /// </summary>
        public BeforeUpdateCpuActions()
        {
            // Registration waits until every system instance exists, because the project update
            // component may not be available while this constructor runs.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Fixes the cpu parameters.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object unique identifier.</param>
        private static void FixCpuParameters(int projectHandle, Guid objectGuid)
        {
            DeviceEditor deviceEditor = new DeviceEditor(projectHandle, objectGuid);
            // First throws when no connector has the HX3040 interface, so this action assumes
            // every device it is registered for carries that connector.
            IConnector connector = deviceEditor.GetDeviceToRead().Connectors.Cast<IConnector>().First(SelectConnector);
            int connectorId = connector.ConnectorId;
            FixBoolParameter(deviceEditor, connectorId, 2147484929, "SNTP_SERVICE_ENABLE_DISABLE");
            FixBoolParameter(deviceEditor, connectorId, 2147484933, "IRIGB_SERVICE_ENABLE_DISABLE");
            FixBoolParameter(deviceEditor, connectorId, 2147484934, "SERVICE_ENABLE_DISABLE");
            // Save runs once after all three parameters are written, so they are persisted
            // together.
            deviceEditor.Save(true);
        }

        /// <summary>
        /// Fixes the bool parameters, writing uppercase ignore case.
        /// </summary>
        /// <param name="deviceEditor">The device editor.</param>
        /// <param name="connectorId">The connector id.</param>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="subElementName">Name of the sub element.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private static void FixBoolParameter(DeviceEditor deviceEditor, int connectorId, long parameterId, string subElementName)
        {
            // This parameter is always forced to TRUE, written through the indexer form that
            // passes true; the other two only have their existing text uppercased.
            if (parameterId.Equals(2147484934L))
            {
                string value = true.ToString().ToUpperInvariant();
                deviceEditor[connectorId, parameterId, subElementName, true] = value;
            }
            else
            {
                string previousValue = deviceEditor[connectorId, parameterId, subElementName, false];
                string value = previousValue.ToUpperInvariant();
                // Writes back only when uppercasing changed the text, so a value that is already
                // uppercase leaves the device untouched.
                if (!string.Equals(previousValue, value, StringComparison.Ordinal))
                {
                    deviceEditor[connectorId, parameterId, subElementName, false] = value;
                }
            }
        }

        /// <summary>
        /// Selects the connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>True if this is the correspondent connector</returns>
        private static bool SelectConnector(IConnector connector)
        {
            return connector.Interface.Equals("Pelrito.HX3040", StringComparison.OrdinalIgnoreCase);
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            // Binds FixCpuParameters to one device type, identified by this number and name pair,
            // as a before-update action.
            ProjectUpdate.AddBeforeUpdateDeviceAction(40065, "074B HX3040", FixCpuParameters);
        }
    }
}
