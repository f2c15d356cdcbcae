/*
 * Checks the primary project for devices behind the same Ethernet connector that listen on the
 * same protocol and port, and records an error for each clash. It takes device-binding types from
 * the shared listen store, loads the project's bindings through a DeviceAdapter, and asks each
 * binding that implements IListenVerifier for its listen ports. Each port is tied to a connector
 * by walking up the object's parent chain to an explicit connector on the Ethernet interface. The
 * first device to claim a connector, port and protocol combination is kept, and every later claim
 * produces a compilation error.
 */
namespace Protocols
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.Messages;
    using Protocols.Verifiers;

    [TypeGuid("{CB40EE70-A2D9-42a1-819B-B82A82072758}")]
    [SystemInterface("Protocols.ProjectConstraintsVerifier")]
    public class ProjectConstraintsVerifier : BaseProjectConstraintsVerifier
    {
        private string _ethernetInterfaceName;
        private string _serialInterfaceName;

        private string SerialInterfaceName
        {
            get
            {
                if (this._serialInterfaceName == null)
                {
                    IEngine3 engine = SystemInstances.Engine as IEngine3;
                    object value = engine.OEMCustomization.GetValue("Connectors", "SerialInterfaceName");
                    this._serialInterfaceName = (value != null) ? value.ToString() : string.Empty;
                }

                return this._serialInterfaceName;
            }
        }

        /// <summary>
        /// Read once from the OEM customization and cached; a missing value becomes an empty
        /// string, which is not null, so later reads reuse it instead of querying again.
        /// </summary>
        private string EthernetInterfaceName
        {
            get
            {
                if (this._ethernetInterfaceName == null)
                {
                    IEngine3 engine = SystemInstances.Engine as IEngine3;
                    object value = engine.OEMCustomization.GetValue("Connectors", "EthernetInterfaceName");
                    this._ethernetInterfaceName = (value != null) ? value.ToString() : string.Empty;
                }

                return this._ethernetInterfaceName;
            }
        }

        protected override void Verifier()
        {
            int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;

            this.VerifyPortListen(projectHandle);
        }

        private void VerifyPortListen(int projectHandle)
        {
            IStoreListenDeviceBinding storeListenDeviceBinding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();
            DeviceAdapter deviceAdapter = new DeviceAdapter();
            foreach (Type type in storeListenDeviceBinding.GetTypes())
            {
                deviceAdapter.AddDeviceBindType(type);
            }

            IEnumerable<IDeviceBinding> deviceBindings = deviceAdapter.LoadDevices(projectHandle, true, true);
            this.DeviceBindingVerifier(deviceBindings);
        }

        private void DeviceBindingVerifier(IEnumerable<IDeviceBinding> deviceBindings)
        {
            // Holds the first device seen for each connector, port and protocol combination; the
            // lookup is a linear Find, so checking n ports costs on the order of n squared
            // comparisons.
            List<Listen> listenDescriptions = new List<Listen>();
            foreach (var deviceBinding in deviceBindings)
            {
                var listenVerifier = deviceBinding as IListenVerifier;
                if (listenVerifier == null)
                {
                    continue;
                }

                foreach (var listenDescription in listenVerifier.GetListenPorts())
                {
                    string protocolName = listenDescription.Protocol;
                    int portNumber = listenDescription.Port;
                    // A device with no matching Ethernet connector in its parent chain gets a null
                    // id, and its ports are skipped, so they are never checked for clashes.
                    string connectorId = this.GetConnectorId(deviceBinding.MetaObject.ProjectHandle, deviceBinding.MetaObject.ObjectGuid);

                    if (connectorId != null)
                    {
                        Listen storeListen = listenDescriptions.Find(device => device.ConnectorId == connectorId
                                                                               && device.PortNumber == portNumber
                                                                               && device.ProtocolName == protocolName);

                        // Example: device A and then device B both listen on protocol P, port 502,
                        // under the same connector; A is recorded here, and B falls through to the
                        // error that names A as the current owner.
                        if (storeListen == null)
                        {
                            listenDescriptions.Add(new Listen { PortNumber = portNumber, ProtocolName = protocolName, ConnectorId = connectorId, DeviceName = deviceBinding.MetaObject.Name });
                            continue;
                        }

                        // The error is attached to the later device, at the listen entry's
                        // position.
                        Message message = new Message(
                            deviceBinding.MetaObject.ProjectHandle,
                            deviceBinding.MetaObject.ObjectGuid,
                            string.Format(CultureInfo.InvariantCulture, Strings.PortListen_PortAlreadyUsed, protocolName, portNumber, storeListen.DeviceName),
                            PELTELOR.ElreVia.Core.Messages.Severity.Error,
                            false,
                            listenDescription.PositionId,
                            0,
                            0);

                        CompilationMessageStore.AddMessage(message);
                    }
                }
            }
        }

        /// <summary>
        /// Recurses from the object to its parents. At the first explicit connector whose interface
        /// matches, it returns that connector's object GUID as text; connectors on other interfaces
        /// are passed over. It returns null once the id no longer names an existing object.
        /// </summary>
        private string GetConnectorId(int projectHandle, Guid objectGuid)
        {
            if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObject device = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
                IExplicitConnector explicitConnector = device.Object as IExplicitConnector;

                if (explicitConnector != null && explicitConnector.Interface == this.EthernetInterfaceName)
                {
                    return explicitConnector.MetaObject.ObjectGuid.ToString();
                }

                return this.GetConnectorId(device.ProjectHandle, device.ParentObjectGuid);
            }

            return null;
        }

        /// <summary>
        /// One recorded listen claim; DeviceName is kept only so the error can name the first
        /// owner.
        /// </summary>
        private class Listen
        {
            public int PortNumber { get; set; }

            public string ProtocolName { get; set; }

            public string ConnectorId { get; set; }

            public string DeviceName { get; set; }
        }
    }
}
