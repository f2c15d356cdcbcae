/*
 * Keeps remote adapter instances and scanner configuration in step with device changes in a
 * project. Once all system instances exist, OnAllSystemInstancesAvailable subscribes to the object
 * manager's add, modify and removing events and to the device manager's updating and updated
 * events. It also builds a buffer of devices that IsScanner accepts. For target devices, adding or
 * updating creates an instance in the assigned scanner's required library, modifying updates that
 * instance, and removing deletes it. Before an update, some adapter parameters are stripped.
 * Scanner devices get their config version set when added and their configuration updated after an
 * update, with a parameter stripped beforehand. Most paths catch and drop every exception, so a
 * failure leaves the project as it was and the event carries on.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    [TypeGuid("{F0C65DF5-BFC5-4208-8E51-A650AB4EF672}"), SystemInterface("PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.IENIPScannerNotification")]
    public class ENIPScannerNotification : IENIPScannerNotification, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static and shared across instances; null until OnAllSystemInstancesAvailable runs.
        /// Outside this file it is reachable only through ScannerBuffer.
        /// </summary>
        private static IDeviceManagerBuffer enipScannerBuffer;
        /// <summary>
        /// Device events come in pairs: DeviceUpdating runs before a device update and
        /// DeviceUpdated after it, so parameters removed in the first handler are gone before the
        /// second one runs.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(OnObjectRemoving);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            enipScannerBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(delegate(IDeviceManagerInfo info) { return IsScanner(info); });
            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
            APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);
        }
        internal static IDeviceManagerBuffer ScannerBuffer
        {
            get { return enipScannerBuffer; }
        }

        /// <summary>
        /// A device counts as a scanner when it has at least one connector of type 120's neighbour
        /// kind, type 100, in the parent role.
        /// </summary>
        private bool IsScanner(IDeviceManagerInfo deviceInfo)
        {
            return (deviceInfo.FindConnectors(100, ConnectorRole.Parent).Count > 0);
        }

        /// <summary>
        /// After a device update, a type 101 device gets its instance rebuilt. A type 100 device
        /// has its configuration updated unless it is a ELREVIA scanner.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // The stub is checked before any object is opened, so objects that are not devices are
            // never read or modified here.
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPTARGET_TYPE))
                {
                    // The remote adapter is updated
                    // Create an instance for this adapter
                    CreateRemoteAdapterInstance(mos);
                }
                else if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPSCANNER_TYPE))
                {
                    bool bModified = false;
                    IMetaObject mo = null;

                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject device = CIPHelper.GetDeviceObject(mo);
                            // Scanners for which IsELREVIAScanner is true are opened but not
                            // changed, so bModified stays false for them.
                            if ((device != null) && (!EtherNetIPHelper.IsELREVIAScanner(device)))
                            {
                                // bModified becomes true only when UpdateConfiguration reports a
                                // change; it is then passed to SetObject in the finally block.
                                if (ENIPConfigVersionManager.UpdateConfiguration(device))
                                {
                                    bModified = true;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if ((mo != null) && (mo.IsToModify))
                        {
                            APEnvironment.ObjectMgr.SetObject(mo, bModified, null);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Runs before the update is applied and never cancels it; it only removes parameters from
        /// the device's current state.
        /// </summary>
        private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPTARGET_TYPE))
                {
                    // For a target device, the stub overload removes the adapter's host parameters
                    // in the vendor-code to vendor-name range.
                    DeleteParameterToUpdate(mos);
                }
                else if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPSCANNER_TYPE))
                {
                    try
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            // The cast to IDeviceObject10 yields null for devices that do not
                            // implement it, and those are skipped. Exceptions are caught and
                            // dropped so the update still goes ahead.
                            IDeviceObject10 device = CIPHelper.GetDeviceObject(mo) as IDeviceObject10;
                            if (device != null)
                            {
                                DeleteParameterToUpdate(device);
                            }
                            
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// A newly added type 100 device gets its required config version set. ELREVIA scanners
        /// are left unchanged.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Read by the finally block of the scanner branch; the target branch never modifies
            // the object, so the flag matters only there.
            bool bModified = false;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPTARGET_TYPE))
                {
                    // The remote adapter is added
                    // Create an instance for this adapter
                    CreateRemoteAdapterInstance(mos);
                }
                else if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPSCANNER_TYPE))
                {
                    // The scanner is added, set the config version
                    bModified = false;
                    IMetaObject mo = null;

                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject device = CIPHelper.GetDeviceObject(mo);
                            if ((device != null) && (!EtherNetIPHelper.IsELREVIAScanner(device)))
                            {
                                // The version written is the one GetRequiredConfigVersion computes
                                // for this device. bModified is set only if SetVersion reports
                                // that it changed something.
                                if (ENIPConfigVersionManager.SetVersion(device, ENIPConfigVersionManager.GetRequiredConfigVersion(device)))
                                    bModified = true;
                            }
                        }
                    }
                    finally
                    {
                        if ((mo != null) && (mo.IsToModify))
                        {
                            APEnvironment.ObjectMgr.SetObject(mo, bModified, null);
                        }
                    }

                }

            }
        }
        /// <summary>
        /// Runs while the object still exists, which lets DeleteRemoteAdapterInstance read the
        /// device and find its assigned scanner. Only target devices are handled, and the removal
        /// is never cancelled.
        /// </summary>
        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPTARGET_TYPE))
                {
                    // The remote adapter is removed
                    // Delete the instance of this adapter
                    DeleteRemoteAdapterInstance(mos);
                }
            }

        }

        /// <summary>
        /// Any exception, including one from a device that cannot be read, is caught and dropped,
        /// so a failed instance update never interrupts the modification.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            try
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                {
                    if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPTARGET_TYPE))
                    {
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject remoteAdapter = CIPHelper.GetDeviceObject(mo);
                            // The instance is updated only when both the adapter and its assigned
                            // scanner connector are found.
                            IConnector9 controller = EtherNetIPHelper.GetAssignedScanner(remoteAdapter);
                            if ((remoteAdapter != null) && (controller != null))
                            {
                                // Update the instance for this remote adapter
                                RemoteAdapterInstance.UpdateInstance(remoteAdapter, controller);
                            }
                        }

                    }
                }
            }
            catch
            {
            }


        }


        /// <summary>
        /// The scanner's host parameter for the remote adapter instance holds three sub-elements:
        /// the namespace, the instance type and the type guid, in that order. Together with the
        /// scanner's required library, these are passed to RemoteAdapterInstance.CreateNewInstance.
        /// </summary>
        private void CreateRemoteAdapterInstance(IMetaObjectStub mos)
        {
            try
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                if (mo != null)
                {
                    IDeviceObject remoteAdapter = CIPHelper.GetDeviceObject(mo);
                    if (remoteAdapter != null)
                    {
                        IConnector9 controller = EtherNetIPHelper.GetAssignedScanner(remoteAdapter);
                        // Nothing is created unless the scanner has driver info with a
                        // required-library list.
                        if ((controller.DriverInfo != null) && (controller.DriverInfo.RequiredLibs != null))
                        {
                            // Create an instance for this modul
                            if (controller.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE))
                            {
                                // Get the description about the Target objects
                                IParameter param = controller.HostParameterSet.GetParameter(CIPConstants.ETHERNETIPSCANNER_REMOTEADAPTERINSTANCE);
                                string stNameSpace = "";
                                string stInstanceType = "";
                                string stTypeGuid = "";
                                IRequiredLib reqLib = null;
                                // All three sub-elements must be present. With fewer, the strings
                                // stay empty and no instance is created.
                                if ((param.SubElements.Count > 0) && (param.SubElements.Count > 1) && (param.SubElements.Count > 2))
                                {
                                    stNameSpace = param.SubElements[0].Value;
                                    stInstanceType = param.SubElements[1].Value;
                                    stTypeGuid = param.SubElements[2].Value;
                                    // If no required library is found, nothing is created.
                                    reqLib = EtherNetIPHelper.GetRequiredLib(controller);
                                    if (reqLib != null)
                                    {
                                        RemoteAdapterInstance.CreateNewInstance(remoteAdapter, reqLib, stNameSpace, stInstanceType, stTypeGuid);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The instance is identified by the object's name from the stub, together with the adapter
        /// device and the scanner's required library.
        /// </summary>
        private void DeleteRemoteAdapterInstance(IMetaObjectStub mos)
        {
            try
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                if (mo != null)
                {
                    IDeviceObject remoteAdapter = CIPHelper.GetDeviceObject(mo);
                    if (remoteAdapter != null)
                    {
                        IConnector9 controller = EtherNetIPHelper.GetAssignedScanner(remoteAdapter);
                        if ((controller != null) && (controller.DriverInfo != null) && (controller.DriverInfo.RequiredLibs != null))
                        {
                            IRequiredLib reqLib = EtherNetIPHelper.GetRequiredLib(controller);
                            if (reqLib != null)
                            {
                                RemoteAdapterInstance.DeleteInstance(remoteAdapter, reqLib, mos.Name);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Strips the adapter connector's host parameters whose ids lie between the vendor-code and
        /// vendor-name constants, inclusive. The keying parameter in that range is kept. Devices
        /// that do not implement IDeviceObject10, or that have no adapter connector, are left
        /// unchanged.
        /// </summary>
        private void DeleteParameterToUpdate(IMetaObjectStub mos)
        {
            try
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                if (mo != null)
                {
                    IDeviceObject10 device = CIPHelper.GetDeviceObject(mo) as IDeviceObject10;
                    if (device != null)
                    {
                        IConnector10 adapter = EtherNetIPHelper.GetAdapterConnector(device);
                        if (adapter != null)
                        {
                            // Both bounds are included. Ids not present in the parameter set are
                            // skipped, so gaps in the range are harmless.
                            for (int i = CIPConstants.ETHERNETIP_VENDCODE; i <= CIPConstants.ETHERNETIP_VENDORNAME; i++)
                            {
                                if (adapter.HostParameterSet.Contains(i) && (i != CIPConstants.ETHERNETIP_KEYING))
                                {
                                    adapter.HostParameterSet.RemoveParameter(i);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Used for scanner devices: it removes only the supported-functions host parameter, and
        /// only when it is present on the scanner connector. Null devices and any exception are
        /// ignored.
        /// </summary>
        private void DeleteParameterToUpdate(IDeviceObject device)
        {
            if (device != null)
            {
                try
                {
                    IConnector10 scanner = EtherNetIPHelper.GetScannerConnector(device);
                    if ((scanner != null) && scanner.HostParameterSet.Contains(CIPConstants.ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS))
                    {
                        scanner.HostParameterSet.RemoveParameter(CIPConstants.ETHERNETIPSCANNER_SUPPORTED_FUNCTIONS);
                    }
                }
                catch
                {
                }
            }
        }
    } //class ENIPScannerNotification

        
}//namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
