/*
 * Runs the CAN bus configuration check for one CANopen manager and fills the result tables.
 * CheckErrors first resets every table. It then gathers the manager and each sub-device that has a
 * remote connector, together with their node ids. On the way, CheckPDOCobIDs records out-of-range
 * and shared COB-IDs in per-direction tables that span all devices, so collisions between devices
 * are found. Finally it matches node ids, runs the safety check and calls UpdateErrorsList last,
 * so that call sees only this run's results.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CheckCANbusSettings
    {
        /// <summary>
        /// Checks the devices of a CANopen manager's bus as the specification asks: node ids used
        /// by two devices, PDO COB-IDs outside the PDO range and transmit PDOs that share a
        /// COB-ID; then the SRDO CRCs of the safe devices. The results fill the node id table, the
        /// doubled and wrong id tables and the error list.
        /// </summary>
        public void CheckErrors(IDeviceObject masterdevice, CheckSpecification cs)
        {
            _dtNodeIDInfo = new Dictionary<uint, NodeIDInfo>();
            _dtTPDOByCOBID = new Dictionary<uint, PDO>();
            _dtRPDOByCOBID = new Dictionary<uint, PDO>();
            _dtHeartbeatProducer = new Dictionary<uint, HeartbeatProducingParameter>();
            _dtHeartbeatConsumer = new Dictionary<uint, List<HeartbeatConsumingParameter>>();
            _features = new CANFeatures();
            _htBaudrates.Clear();
            _htDoubledID.Clear();
            _htDoubleCobID.Clear();
            _htWrongCobID.Clear();
            _lAllDoubleId.Clear();
            _htMultipleConsumers.Clear();
            _liTimingErrors.Clear();
            _liGenericErrors.Clear();
            _liInfoMessages.Clear();
            // With no manager or no meta object, UpdateErrorsList still runs, on the tables just
            // cleared.
            if (masterdevice == null || masterdevice.MetaObject == null)
            {
                UpdateErrorsList();
                return;
            }

            List<NodeIDInfo> liDevices = new List<NodeIDInfo>();
            // The manager goes in first, so when it shares a node id it is always the device
            // reported as the first owner.
            liDevices.Add(new NodeIDInfo { uiNodeID = ReadManagerNodeID(masterdevice), eDeviceType = CANopenDeviceType.CANOPEN_MANAGER, metadevice = masterdevice.MetaObject });
            foreach (Guid guidSub in masterdevice.MetaObject.SubObjectGuids)
            {
                IDeviceObject slave = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(masterdevice.MetaObject.ProjectHandle, guidSub));
                if (slave == null || slave.GetRemoteDeviceConnector() == null)
                    continue;
                liDevices.Add(new NodeIDInfo { uiNodeID = CANConfigurationManager.GetNodeID(slave), eDeviceType = CANopenDeviceType.CANOPEN_REMOTEDEVICE, metadevice = slave.MetaObject });
                // Disabled devices still take part in the node id check, but their PDOs are not
                // checked.
                if (cs.bCOBIDCheck && !slave.Disable)
                {
                    CheckPDOCobIDs(slave, false, _dtTPDOByCOBID);
                    CheckPDOCobIDs(slave, true, _dtRPDOByCOBID);
                }
            }

            // The first device with a node id claims it; later ones are duplicates, reported only
            // when the specification asks for the node id check.
            foreach (NodeIDInfo info in liDevices)
            {
                NodeIDInfo first;
                if (!_dtNodeIDInfo.TryGetValue(info.uiNodeID, out first))
                {
                    _dtNodeIDInfo.Add(info.uiNodeID, info);
                }
                else if (cs.bNodeIDCheck)
                {
                    _lAllDoubleId[first.metadevice.Name] = info.uiNodeID;
                    _lAllDoubleId[info.metadevice.Name] = info.uiNodeID;
                    // Keyed by node id: with three devices on id 5, the entry is overwritten and
                    // names the first owner and the last one.
                    _htDoubledID[info.uiNodeID] = new CANErrors(CANErrors.CANErrorType.NODEID, info.metadevice.ObjectGuid,
                        info.uiNodeID.ToString(), first.metadevice.Name + ", " + info.metadevice.Name);
                }
            }

            _safetycheck.Check(masterdevice);
            _liGenericErrors.AddRange(_safetycheck.CRCErrors);
            UpdateErrorsList();
        }

        /// <summary>
        /// Gives 0 when the manager has no CAN manager connector, when the connector lacks the node
        /// id parameter, or when its value does not parse as an unsigned number.
        /// </summary>
        private static uint ReadManagerNodeID(IDeviceObject manager)
        {
            IConnector connector = manager.GetCANManagerConnector();
            uint uiNodeID = 0;
            if (connector != null && connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                uint.TryParse(connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value, out uiNodeID);
            return uiNodeID;
        }

        /// <summary>
        /// Notes the enabled PDOs of one direction of a device: a COB-ID outside the PDO range is
        /// wrong; two transmit PDOs with one COB-ID are doubled.
        /// </summary>
        private void CheckPDOCobIDs(IDeviceObject slave, bool bReceivePDO, Dictionary<uint, PDO> dtByCOBID)
        {
            PDOHelper helper = new PDOHelper(bReceivePDO, slave, new EDSFileHelper(slave.MetaObject));
            helper.LoadPDOFromConfig();
            foreach (PDO pdo in helper.GetPDOParameter)
            {
                if (!pdo.Enabled)
                    continue;
                // Clears the two top bits for the table key, so 0x80000181 and 0x181 collide; the
                // range check below still sees the raw value.
                uint uiCobID = pdo.pdodata.uiCobID & 0x3FFFFFFF;
                if (!CobIDHelper.CheckPDOCobID(pdo.pdodata.uiCobID))
                {
                    PDOCOBIDError wrong = new PDOCOBIDError(PDOCOBIDError.PDOCOBIDErrorType.INVALID_COBID, slave.MetaObject.ObjectGuid);
                    wrong.lAffectedPDOs.Add(pdo);
                    // An out-of-range PDO is keyed by device name and PDO index and never enters
                    // the COB-ID table, so it cannot also be reported as doubled.
                    _htWrongCobID[slave.MetaObject.Name + "/" + pdo.uiPDOIndex] = wrong;
                    continue;
                }
                PDO other;
                if (!dtByCOBID.TryGetValue(uiCobID, out other))
                {
                    dtByCOBID.Add(uiCobID, pdo);
                }
                else if (!bReceivePDO)
                {
                    // The Hashtable indexer gives null for a new COB-ID. The first collision
                    // creates the error holding the earlier PDO, and each later PDO is appended,
                    // so three transmit PDOs on 0x181 give one error holding all three.
                    PDOCOBIDError doubled = _htDoubleCobID[uiCobID] as PDOCOBIDError;
                    if (doubled == null)
                    {
                        doubled = new PDOCOBIDError(PDOCOBIDError.PDOCOBIDErrorType.DUPLICATE_COBID, slave.MetaObject.ObjectGuid);
                        doubled.lAffectedPDOs.Add(other);
                        _htDoubleCobID[uiCobID] = doubled;
                    }
                    doubled.lAffectedPDOs.Add(pdo);
                }
            }
        }
    }
}
