/*
 * Decides, for a CANopen slave or module object, whether the given default device identification
 * can serve as its update target. It returns defaultID when any device property of the object has
 * an ID that CANHelper.CompareCANopenDeviceID matches with it, and null otherwise.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    [TypeGuid("{F6124E20-9071-4129-9582-B8654AC9FE84}")]
    class UpdateModuleDeviceIDFactory : DeviceObject.IUpdateDeviceIDProvider
    {
        #region IUpdateDeviceIDProvider Members

        public IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultID)
        {
            try
            {
                IMetaObjectStub spSlaveObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (CANHelper.IsCANopenSlave(spSlaveObject) || CANHelper.IsCANopenModule(spSlaveObject))
                {
                    foreach (IObjectProperty oPC in spSlaveObject.Properties)
                    {
                        if ((oPC is DeviceObject.IDeviceProperty) && CANHelper.CompareCANopenDeviceID(((DeviceObject.IDeviceProperty)oPC).DeviceIdentification.Id, defaultID.Id))
                            return defaultID;
                    }
                }
            }
            catch { }
            // Also reached after any exception, so failures yield null.
            return null;
        }
        #endregion

    }
}
