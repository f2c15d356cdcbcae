/*
 * Reads per-device trace capabilities from target settings and finds the object at the top of an
 * object's parent chain. Together these let callers ask whether an object sits directly on a
 * trace-capable device.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TraceObject
{
    public struct TargetInfo
    {
        public bool bTraceManager;
        public int iMaxNumberOfApps;

        private TargetInfo(bool bTraceM, int iMaxApps)
        {
            bTraceManager = bTraceM;
            iMaxNumberOfApps = iMaxApps;
        }

        /// <summary>
        /// Looks up the target settings by the device's identification and copies the trace manager
        /// flag and the application limit into a new value. The assert checks the argument only in
        /// debug builds.
        /// </summary>
        public static TargetInfo Get(IDeviceObject dev)
        {
            Debug.Assert(dev != null);
            ITargetSettingsManager mgr = APEnvironment.TargetSettingsMgr;
            ITargetSettings target = mgr.Settings.GetTargetSettingsById(dev.DeviceIdentification);
            return new TargetInfo(LocalTargetSettings.Tracemanager.GetBoolValue(target),
                LocalTargetSettings.MaxNumberOfApps.GetIntValue(target));
        }

        public static IDeviceObject FindRootDevice(IMetaObject mo)
        {
            Debug.Assert(mo != null);
            return FindRootDevice(mo.ProjectHandle, mo.ObjectGuid);
        }

        /// <summary>
        /// Returns null when the object does not exist. Otherwise it climbs parent links until a
        /// stub with an empty parent guid, then returns that top object if it is a device, or null
        /// if it is not.
        /// </summary>
        public static IDeviceObject FindRootDevice(int nProj, Guid gdObj)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProj, gdObj))
                return null;
            IMetaObjectStub pmo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            while (pmo.ParentObjectGuid != Guid.Empty)
                pmo = APEnvironment.ObjectMgr.GetMetaObjectStub(pmo.ProjectHandle, pmo.ParentObjectGuid);
            return APEnvironment.ObjectMgr.GetObjectToRead(
                pmo.ProjectHandle, pmo.ObjectGuid).Object as IDeviceObject;
        }
    }
}
