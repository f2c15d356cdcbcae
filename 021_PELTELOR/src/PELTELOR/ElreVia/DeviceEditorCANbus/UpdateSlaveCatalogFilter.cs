/*
 * Filters the device catalogue offered when updating a device. For a CANopen remote or safe remote
 * slave whose PLC target settings allow only version updates, only descriptions of the same type
 * with a matching CANopen ID stay visible. Facts about the target object are computed once and
 * cached in fields until Match is called with a different stub.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{459C7B6C-08E5-4489-BAFD-A09C05455EDB}")]
    class UpdateSlaveCatalogFilter : IDeviceCatalogueFactory
    {
        /// <summary>
        /// The stub for which the cached fields below were computed.
        /// </summary>
        private IMetaObjectStub targetMos;
        private bool bUpdateVersion;
        private bool bIsCANopenSlave;
        private IDeviceIdentification deviceID;

        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            try
            {
                // Missing input turns the filter off for that entry and keeps it visible.
                if (mos == null || devdesc == null)
                {
                    bDoNotShowDevice = false;
                    return false;
                }
                // Recomputed only when a different stub object arrives; repeated calls for the
                // same target reuse the cached flags.
                if (targetMos == null || targetMos != mos)
                {
                    targetMos = mos;
                    bIsCANopenSlave = false;
                    deviceID = null;
                    IDeviceManagerBuffer nbfrMaster = CANNotification.MasterBuffer;
                    if (nbfrMaster != null && nbfrMaster.DeviceGuids.Count > 0)
                    {
                        // Only objects whose parent is in the CAN master buffer are considered.
                        // After this early return the cached bIsCANopenSlave stays false, so later
                        // calls for the same stub also return false.
                        if (!nbfrMaster.DeviceGuids.Contains(mos.ParentObjectGuid))
                        {
                            bIsCANopenSlave = false;
                            bDoNotShowDevice = false;
                            return false;
                        }

                        IMetaObjectStub plcStub = CANHelper.GetPLCMetaObjStub(mos.ObjectGuid);
                        if (plcStub != null)
                        {
                            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(plcStub.ProjectHandle, plcStub.ObjectGuid);
                            if (info != null && info.IsDevice)
                            {
                                var dev = (info.Object as IDeviceObject5).DeviceIdentificationNoSimulation;
                                ITargetSettings tsInfo = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(dev);
                                // The update-only-version setting comes from the target settings
                                // of the PLC above this object.
                                bUpdateVersion = LocalTargetSettings.UpdateOnlyDeviceVersion.GetBoolValue(tsInfo);
                            }
                        }

                        if (!bUpdateVersion)
                        {
                            bDoNotShowDevice = false;
                            return false;
                        }

                        IDeviceObject devObj = null;
                        devObj = APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ObjectGuid).Object as IDeviceObject;
                        if (devObj != null)
                        {
                            if (devObj.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || devObj.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
                            {
                                deviceID = devObj.DeviceIdentification;
                                bIsCANopenSlave = true;
                            }
                        }
                    }
                }

                // Returns true when the filter applies; a description is hidden when its type
                // differs or CompareCANopenDeviceID rejects its ID.
                if (bIsCANopenSlave && bUpdateVersion)
                {
                    if (deviceID != null && deviceID.Type == devdesc.DeviceIdentification.Type)
                    {
                        bDoNotShowDevice = !CANHelper.CompareCANopenDeviceID(deviceID.Id, devdesc.DeviceIdentification.Id);
                    }
                    else
                    {
                        bDoNotShowDevice = true;
                    }
                    return true;
                }
                else
                {
                    bDoNotShowDevice = false;
                    return false;
                }
            }
            catch
            {
                // Errors leave the device visible and the filter unapplied.
                bDoNotShowDevice = false;
                return false;
            }
        }
    }
}
