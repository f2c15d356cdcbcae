/*
 * Adjusts CANopen timing parameters of devices so they fit a given cycle time. The public
 * FixTimings groups the timing errors found by a CANbus settings check by device and fixes each
 * device in turn, inside one undo compound action. For each device, the object is taken from an
 * open device editor when that editor's copy is modifiable; otherwise it is checked out from the
 * object manager and handed back at the end. Each kind of error calls an AutoSet helper that reads
 * the parameter, rounds it to a multiple of the cycle time with GetMatchingTime and writes it
 * back.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class TimingCorrector
    {
        public static void FixTimings(CheckCANbusSettings check, long lCycleTime)
        {
            var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Grouping lets each device be opened for modification once, however many errors it
            // has.
            Dictionary<Guid, List<TimingError>> dtErrorsByDevice = new Dictionary<Guid, List<TimingError>>();
            foreach (TimingError error in check.liTimingErrors)
            {
                List<TimingError> errors;
                if (!dtErrorsByDevice.TryGetValue(error.ObjectGuid, out errors))
                {
                    errors = new List<TimingError>();
                    dtErrorsByDevice.Add(error.ObjectGuid, errors);
                }
                errors.Add(error);
            }

            var mgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
            try
            {
                // All device changes form one undo step; EndCompoundAction sits in finally so the
                // action is closed even if an exception leaves the loop.
                mgr.BeginCompoundAction(Strings.FixTimings);
                foreach (KeyValuePair<Guid, List<TimingError>> kvpErrorsOfDevice in dtErrorsByDevice)
                    FixTimings(kvpErrorsOfDevice.Key, kvpErrorsOfDevice.Value, check, lCycleTime);
            }
            finally
            {
                mgr.EndCompoundAction();
            }
        }

        private static void FixTimings(Guid deviceguid, List<TimingError> lTimingErrors, CheckCANbusSettings check, long lCycleTime)
        {
            IMetaObject device = null;
            bool bOk = true;
            bool bIsOpenedInEditor = false;

            try
            {
                var nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                IDeviceObject deviceToModify = null;
                // Only the first device editor frame found is looked at; if its device object is
                // not modifiable, the editor is ignored and the object is checked out below
                // instead.
                var editors = APEnvironment.Engine.EditorManager.GetEditors(nProjectHandle, deviceguid);
                if (editors != null)
                {
                    foreach (IEditor editor in editors)
                    {
                        IDeviceEditorFrame deviceEditor = editor as IDeviceEditorFrame;
                        if (deviceEditor != null)
                        {
                            deviceToModify = deviceEditor.GetDeviceObject(false);
                            if (!deviceToModify.MetaObject.IsToModify)
                            {
                                deviceToModify = null;
                                break;
                            }
                            else
                                bIsOpenedInEditor = true;
                            break;
                        }
                    }
                }
                if (deviceToModify == null)
                {
                    // Setting device marks the object as checked out by this method, which makes
                    // the finally block hand it back.
                    device = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, deviceguid);
                    deviceToModify = CANHelper.GetDeviceObject(device);
                }

                // Each flag makes its fix run at most once per device, since one fix rewrites the
                // whole parameter however many errors of that kind were reported.
                bool bChangedHeartbeatTime = false;
                bool bChangedNodeguardingTime = false;
                bool bChangedConsumerHeartbeatTime = false;
                bool bChangedTIMECycleTime = false;
                bool bChangedSyncTime = false;

                IConnector cSafeRemoteConnector = CANHelper.GetSafetyRemoteDeviceConnector(deviceToModify);

                foreach (TimingError error in lTimingErrors)
                {
                    switch (error.ErrorType)
                    {
                        case TimingError.TimingErrorType.HEARTBEAT:
                            if (!bChangedHeartbeatTime)
                            {
                                AutoSetHeartbeatTime(deviceToModify, lCycleTime);
                                bChangedHeartbeatTime = true;
                            }
                            break;
                        case TimingError.TimingErrorType.HEARTBEAT_CONSUMING:
                            if (!bChangedConsumerHeartbeatTime)
                            {
                                AutoSetHeartbeatConsumingTime(deviceToModify, check.HeartbeatProducer, lCycleTime);
                                bChangedConsumerHeartbeatTime = true;
                            }
                            break;
                        case TimingError.TimingErrorType.NODEGUARDING:
                            if (!bChangedNodeguardingTime)
                            {
                                AutoSetNodeguardingTime(deviceToModify, lCycleTime);
                                bChangedNodeguardingTime = true;
                            }
                            break;
                        case TimingError.TimingErrorType.TIME:
                            if (!bChangedTIMECycleTime)
                            {
                                AutoSetTIMECycleTime(deviceToModify, lCycleTime);
                                bChangedTIMECycleTime = true;
                            }
                            break;
                        case TimingError.TimingErrorType.SYNC_TIME:
                            if (!bChangedSyncTime)
                            {
                                AutoSetSyncTime(deviceToModify, lCycleTime);
                                bChangedSyncTime = true;
                            }
                            break;
                        // SRDO errors carry their own SRDO and are fixed one by one. They are
                        // fixed only when the device has a safety remote connector to store the
                        // corrected communication settings in.
                        case TimingError.TimingErrorType.SRDO:
                            SRDOTimingError srdoError = error as SRDOTimingError;
                            if (cSafeRemoteConnector != null && srdoError != null && srdoError.SRDO != null)
                            {
                                srdoError.SRDO.FixTimingErrors(lCycleTime);
                                srdoError.SRDO.SaveCommSettingsToConfig(cSafeRemoteConnector);
                            }
                            break;
                    }
                }
            }
            catch
            {
                // Any failure is swallowed; fixes already applied stay on the object and the
                // remaining errors of this device are skipped.
                bOk = false;
            }
            finally
            {
                // An object opened in an editor is left to that editor; one checked out here is
                // returned with bOk, which is false after a failure.
                if (device != null && device.IsToModify && !bIsOpenedInEditor)
                    APEnvironment.ObjectMgr.SetObject(device, bOk, null);
            }
        }

        /// <summary>
        /// The sync cycle time is rounded with no unit conversion, unlike the heartbeat, guard and
        /// TIME values below.
        /// </summary>
        private static void AutoSetSyncTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager canConfigManager = new CANConfigurationManager();
            SyncParameter syncParam;
            canConfigManager.ReadSyncParameter(deviceToModify, out syncParam);
            syncParam.uiSyncCycleTime = (uint)GetMatchingTime(syncParam.uiSyncCycleTime, lCycleTime);
            canConfigManager.SetSyncParameter(deviceToModify, syncParam);
        }

        private static void AutoSetHeartbeatTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager canConfigManager = new CANConfigurationManager();
            HeartbeatProducingParameter heartbeat;
            canConfigManager.ReadHeartbeatProducingParameter(deviceToModify, out heartbeat);
            heartbeat.uiProducerTime *= 1000; // Convert ms -> us
            // Example with lCycleTime 20000: 150 ms becomes 150000, which lies midway between
            // 140000 and 160000, so it rounds up to 160000 and is stored as 160 ms.
            heartbeat.uiProducerTime = (uint)GetMatchingTime(heartbeat.uiProducerTime, lCycleTime);
            // The division truncates, so a cycle time that is not a whole number of milliseconds
            // loses the remainder: with lCycleTime 1500, 151 ms rounds to 151500 and is stored as
            // 151.
            heartbeat.uiProducerTime /= 1000; // Convert us -> ms
            canConfigManager.SetHeartbeatProducerTime(deviceToModify, heartbeat.uiProducerTime);
        }

        private static void AutoSetNodeguardingTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager canConfigManager = new CANConfigurationManager();
            NodeguardingParameter nodeguard = new NodeguardingParameter();
            canConfigManager.ReadNodeguardingParameter(deviceToModify, out nodeguard);
            // Same millisecond-to-microsecond round trip as the heartbeat, done in one expression.
            nodeguard.uiGuardTime = (uint)(GetMatchingTime((long)(nodeguard.uiGuardTime * 1000), lCycleTime)) / 1000;
            canConfigManager.SetNodeguardingParameter(deviceToModify, nodeguard);
        }

        private static void AutoSetTIMECycleTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager canConfigManager = new CANConfigurationManager();
            uint uiTIMECycleTime = 0;
            canConfigManager.ReadTIMEProducerTime(deviceToModify, out uiTIMECycleTime);
            // Same conversion round trip for the TIME producer interval.
            uiTIMECycleTime = (uint)GetMatchingTime((long)(uiTIMECycleTime * 1000), lCycleTime) / 1000;
            canConfigManager.SetTIMEProducerTime(deviceToModify, uiTIMECycleTime);
        }

        /// <summary>
        /// Rewrites the consumer heartbeat list. Entries with node ID 0 are dropped from the
        /// written list. For each other node whose producer appears in dtHeartbeatProducer, a
        /// consumer time not above the producer time is raised to CAN_HEARTBEATRATIO_DEFAULT
        /// percent of the producer time, truncated by the integer division. Consumer times are not
        /// rounded to the cycle time.
        /// </summary>
        private static void AutoSetHeartbeatConsumingTime(IDeviceObject deviceToModify, Dictionary<uint, HeartbeatProducingParameter> dtHeartbeatProducer, long lCycleTime)
        {
            CANConfigurationManager canConfigManager = new CANConfigurationManager();
            List<HeartbeatConsumingParameter> liHeartbeatConsuming;
            List<HeartbeatConsumingParameter> liNewHeartbeatConsuming = new List<HeartbeatConsumingParameter>();
            canConfigManager.ReadHeartbeatConsumingParameter(deviceToModify, out liHeartbeatConsuming);
            foreach (HeartbeatConsumingParameter oldParam in liHeartbeatConsuming)
            {
                HeartbeatProducingParameter hbProdPara;
                uint nodeId = oldParam.uiNodeID;
                if (nodeId != 0)
                {
                    HeartbeatConsumingParameter newParam = oldParam;
                    if (dtHeartbeatProducer.TryGetValue(nodeId, out hbProdPara) &&
                        oldParam.uiNodeID == hbProdPara.uiNodeID &&
                        oldParam.uiConsumingTime <= hbProdPara.uiProducerTime)
                    {
                        newParam.uiConsumingTime = (CANConstants.CAN_HEARTBEATRATIO_DEFAULT * hbProdPara.uiProducerTime) / 100;
                    }
                    liNewHeartbeatConsuming.Add(newParam);
                }
            }
            canConfigManager.SetHeartbeatConsumingParameter(deviceToModify, liNewHeartbeatConsuming);
        }


        /// <summary>
        /// Uses long.MaxValue as the limit, so only the nearest-multiple rounding applies.
        /// </summary>
        public static long GetMatchingTime(long lTime, long lCycleTime)
        {
            return GetMatchingTime(lTime, lCycleTime, long.MaxValue);
        }

        /// <summary>
        /// Rounds lTime to the nearest multiple of lCycleTime, with ties going up and zero passed
        /// over while the larger multiple fits. Examples with lCycleTime 10: 31 gives 30, 35 gives
        /// 40, and 5 gives 10 because small is 0. If the preferred multiple exceeds lMax, the other
        /// one is returned; a cycle time of 0 returns lTime unchanged.
        /// </summary>
        public static long GetMatchingTime(long lTime, long lCycleTime, long lMax)
        {
            if (lCycleTime != 0)
            {
                long fac = (lTime / lCycleTime);
                long small = fac * lCycleTime;
                long big = (fac + 1) * lCycleTime;
                if (small == 0 || (lTime - small >= big - lTime))
                {
                    if (big > lMax)
                        return small;
                    else
                        return big;
                }
                else
                {
                    if (small > lMax)
                        return big;
                    else
                        return small;
                }

            }
            else
            {
                return lTime;
            }
        }

    }
}
