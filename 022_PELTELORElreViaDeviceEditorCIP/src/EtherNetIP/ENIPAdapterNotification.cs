/*
 * Keeps local adapter and local module devices in step with their device description data whenever
 * such devices are added, and keeps local adapter devices in step whenever one is updated. Once
 * all system instances exist, OnAllSystemInstancesAvailable subscribes the handlers and builds a
 * device buffer of the installed devices that IsLocalAdapter accepts. Each handler returns at once
 * while that buffer is empty. Otherwise it resolves the object stub, checks the device type, and
 * opens the object for modification. It then loads the data into a model and saves it back into
 * the connector. The finally block hands the object back to the object manager.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    [TypeGuid("{072C7E9D-CCF9-4A49-AD16-E9C8FF24EC39}"), SystemInterface("PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.IENIPAdapterNotification")]
    public class ENIPAdapterNotification : IENIPAdapterNotification, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Static, so every instance shares it; it is null until OnAllSystemInstancesAvailable
        /// runs, and both event handlers read its DeviceGuids count.
        /// </summary>
        private static IDeviceManagerBuffer enipAdapterBuffer;
        /// <summary>
        /// Set by each constructor call, so it refers to the most recently constructed instance.
        /// </summary>
        public static ENIPAdapterNotification Instance;

        public ENIPAdapterNotification()
        {
            Instance = this;
        }
        /// <summary>
        /// The buffer's filter delegate calls IsLocalAdapter for each device description the device
        /// manager offers, so only devices with a parent connector of type 120 end up in it.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            enipAdapterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(delegate(IDeviceManagerInfo info) { return IsLocalAdapter(info); });
            APEnvironment.DeviceMgr.DeviceUpdated +=new DeviceEventHandler(OnDeviceUpdated);
        }

        /// <summary>
        /// Adapter devices take their data from the device description through LoadEDSData, while
        /// module devices take it through the module model's LoadData. In both cases the result is
        /// written back with SaveData.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            bool bModified = false;

            // With no matching device in the buffer, the object is never opened for modification.
            if (enipAdapterBuffer.DeviceGuids.Count == 0)
            {
                // No local adapter devices are available
                return;
            }
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPADAPTER_TYPE))
                {
                    IMetaObject mo = null;

                    try
                    {
                        // The model must load from and save to the same connector object it is
                        // given, so both calls use the connector taken from this modifiable
                        // object.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject device = CIPHelper.GetDeviceObject(mo);
                            if (device != null)
                            {
                                IConnector connector = EtherNetIPHelper.GetLocalAdapterConnector(device);
                                LocalAdapterModel model = new LocalAdapterModel();
                                model.LoadEDSData(connector);
                                model.SaveData(connector);
                                bModified = true;
                            }
                        }
                    }
                    finally
                    {
                        // Runs on success and on exception alike. bModified stays false if the
                        // device could not be resolved or the model threw, so SetObject is told
                        // whether the model step finished.
                        if ((mo != null) && (mo.IsToModify))
                        {
                            APEnvironment.ObjectMgr.SetObject(mo, bModified, null);
                        }
                    }
                }
                else if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPMODUL_TYPE))
                {
                    IMetaObject mo = null;

                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject device = CIPHelper.GetDeviceObject(mo);
                            if (device != null)
                            {
                                IConnector connector = EtherNetIPHelper.GetLocalModuleConnector(device);
                                LocalModuleModel model = new LocalModuleModel();
                                model.LoadData(connector);
                                model.SaveData(connector);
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
        /// Handles only adapter devices, with the same load, save and hand-back sequence as the
        /// adapter branch of OnObjectAdded; module devices are not touched on update.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            bool bModified = false;

            if (enipAdapterBuffer.DeviceGuids.Count == 0)
            {
                // No local adapter devices are available
                return;
            }
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                if (EtherNetIPHelper.IsDeviceTypeOf(mos, CIPConstants.ETHERNETIPADAPTER_TYPE))
                {
                    IMetaObject mo = null;

                    try
                    {
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                        if (mo != null)
                        {
                            IDeviceObject device = CIPHelper.GetDeviceObject(mo);
                            if (device != null)
                            {
                                IConnector connector = EtherNetIPHelper.GetLocalAdapterConnector(device);
                                LocalAdapterModel model = new LocalAdapterModel();
                                model.LoadEDSData(connector);
                                model.SaveData(connector);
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
        /// Exposes the adapter buffer built in OnAllSystemInstancesAvailable, despite the
        /// property's name.
        /// </summary>
        internal static IDeviceManagerBuffer ScannerBuffer
        {
            get { return enipAdapterBuffer; }
        }

        /// <summary>
        /// A device qualifies if at least one connector of type 120 exists with the parent role;
        /// the count alone decides.
        /// </summary>
        private bool IsLocalAdapter(IDeviceManagerInfo deviceInfo)
        {
            return (deviceInfo.FindConnectors(120, ConnectorRole.Parent).Count > 0);
        }


    } //class ENIPAdapterNotification
} //MyNamespace ENIP
