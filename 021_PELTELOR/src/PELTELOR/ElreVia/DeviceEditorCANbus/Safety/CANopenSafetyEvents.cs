/*
 * Static hooks for the CANopen safety extension. GenerateSDOs builds the implicit SDOs for a
 * device by comparing configured SRDOs with the EDS defaults: each SRDO gets a full communication
 * configuration, only a checksum write, or nothing, and a configuration-valid write always ends
 * the list. OnSafetyDeviceAdded seeds a new device's connector from its EDS, and
 * OnSafetyDeviceUpdated rechecks the SRDOs already stored there. Both fix timing and COB-ID
 * conflicts against the SRDOs of all devices under the same CANopen manager, stamp the node ID,
 * and store the number of SRDOs with DownloadComSettings. BeforeCompile passes the largest Tx and
 * Rx SRDO counts over the given managers to the library parameters.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    /// <summary>
    /// This class provides implementations for miscellaneous global events occuring inside ElreVia
    /// </summary>
    public class CANopenSafetyEvents
    {
        public static List<ODObject> GenerateSDOs(ImplicitSDOFactory factory, IConnector con)
        {
            IConverterToIEC3 converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.ShowAllElements) as IConverterToIEC3;
            IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();



            ODObject obj = null;
            // Defaults to true, so a connector without host parameter 0 gets every configured SRDO
            // written in full.
            bool bConfigChanged = true;

            IParameter p = con.HostParameterSet.GetParameter(0);
            if (p != null)
            {
                // When this is false and an EDS file exists, SRDOs that match their EDS entry can
                // skip the full configuration writes.
                bConfigChanged = converterFromIEC.GetBoolean(p.Value);
            }

            List<ODObject> lSDOs = new List<ODObject>();

            #region Create implicit SDOs
            SortedList<uint, SRDO> configuredSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromConfig(con));

            #region any srdo configured
            bool AnySRDOConfigured = false;
            foreach (SRDO srdo in configuredSRDOs.Values)
            {
                if (srdo.Enabled)
                {
                    AnySRDOConfigured = true;
                    break;
                }
            }
            // With no enabled SRDO, an empty list is returned, which also omits the checksum and
            // activation writes.
            if (AnySRDOConfigured == false)
                return lSDOs;
            #endregion
            #region get default values from EDS
            EDSFileHelper eds = new EDSFileHelper(con.GetDeviceObject().MetaObject);

            SortedList<uint, SRDO> edsSRDOs = new SortedList<uint, SRDO>();
            // Without an EDS file there are no defaults to compare against, so full mode is forced
            // and edsSRDOs stays empty.
            if (eds.EDSFile == null)
                bConfigChanged = true;
            else
                edsSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromOD(eds.CreateObjectDirectory()));
            #endregion

            SortedList<uint, SRDO> complete = new SortedList<uint, SRDO>();
            SortedList<uint, SRDO> crcOnly = new SortedList<uint, SRDO>();
            if (bConfigChanged == true)
            {
                foreach (SRDO srdo in configuredSRDOs.Values)
                {
                    complete.Add(srdo.CommObjectIndex, srdo);
                    crcOnly.Add(srdo.CommObjectIndex, srdo);
                }
            }
            else
            {
                foreach (SRDO srdo in configuredSRDOs.Values)
                {
                    // use common EDS-settings
                    SRDO edsSRDO = null;
                    edsSRDOs.TryGetValue(srdo.CommObjectIndex, out edsSRDO);
                    if (edsSRDO != null)
                    {
                        // Differs from the EDS entry, so it gets a full configuration plus a CRC
                        // write. If it is equal but only the CRC differs, it gets a CRC write
                        // alone. If it is equal with the same CRC, nothing is written for it.
                        if (!edsSRDO.Equals(srdo))
                        {
                            complete.Add(srdo.CommObjectIndex, srdo);
                            crcOnly.Add(srdo.CommObjectIndex, srdo);
                        }
                        else
                        {
                            if (edsSRDO.CRC != srdo.CRC)
                                crcOnly.Add(srdo.CommObjectIndex, srdo);
                        }
                    }
                    else
                    {
                        // With no EDS counterpart there is no default to rely on, so everything is
                        // written.
                        complete.Add(srdo.CommObjectIndex, srdo);
                        crcOnly.Add(srdo.CommObjectIndex, srdo);
                    }
                }
            }

            foreach (SRDO srdo in edsSRDOs.Values)
            {
                // Such an SRDO is disabled and queued for a CRC write only. Its key is absent from
                // configuredSRDOs, so adding it to crcOnly cannot collide with an existing key.
                if (srdo.Enabled && !configuredSRDOs.ContainsKey(srdo.CommObjectIndex))
                {
                    // the srdo exists in the eds file but ist not configured
                    // we have to tell the safety master to remove this srdo
                    srdo.Enabled = false;
                    configuredSRDOs.Add(srdo.CommObjectIndex, srdo);
                    crcOnly.Add(srdo.CommObjectIndex, srdo);
                }
            }

            // List order is all full configurations first, then all checksums, then the activation
            // write.
            foreach (SRDO srdo in complete.Values)
                lSDOs.AddRange(SRDOHelper.GetSRDOConfigSDOs(factory, srdo));

            foreach (SRDO srdo in crcOnly.Values)
            {
                // Index 0x13FF with subindex equal to the communication index minus 0x1300. For
                // example, 0x1301 gives subindex 1 and the name "Write SRDO1 Checksum".
                obj = factory.CreateImplicitSDO(0x13FF, (ushort)(srdo.CommObjectIndex - 0x1300));
                obj.uiBitSize = 16;
                obj.sName = "Write SRDO{0} Checksum";
                obj.sName = String.Format(obj.sName, srdo.CommObjectIndex - 0x1300);
                // The 16-bit CRC is rendered as an IEC literal of class ANY_BIT.
                obj.sValue = converter.GetInteger(srdo.CRC, TypeClass.ANY_BIT);
                lSDOs.Add(obj);
            }
            // SRDO_ACTIVATE
            obj = factory.CreateImplicitSDO(0x13FE, 0);
            // Added after every configuration and checksum entry, so it is downloaded last.
            obj.uiBitSize = 8;
            obj.sName = "Set Configuration Valid";
            obj.sValue = "16#A5";
            lSDOs.Add(obj);
            #endregion
            return lSDOs;
        }
        /// <summary>
        /// Callback function
        /// </summary>
        public static void OnSafetyDeviceAdded(IMetaObject metaObject)
        {
            IDeviceObject device = CANHelper.GetDeviceObject(metaObject);
            uint nodeID = CANConfigurationManager.GetNodeID(device);
            IConnector connector = CANHelper.GetSafetyRemoteDeviceConnector(device);
            EDSFileHelper eds = new EDSFileHelper(metaObject);

            List<SRDO> edsSRDOs = SRDOHelper.LoadFromOD(eds.CreateObjectDirectory());

            SortedList<System.Guid, List<SRDO>> srdos = SRDOHelper.GetAllSRDOs(CANHelper.GetCanOpenManagerDevice(device));

            // This device's entry is replaced by its EDS SRDOs before the COB-IDs are collected,
            // so the new device's IDs take part in the conflict check.
            srdos[metaObject.ObjectGuid] = edsSRDOs;

            SortedList<uint, List<SRDO>> slSRDOs = SRDOHelper.GetAllSRDOCobIDs(srdos);
            long busTaskCycleTime = CANHelper.GetBusTaskCycleTime(device);

            uint uiTXSRDOCount = 0;
            foreach (SRDO srdo in edsSRDOs)
            {
                if (srdo.Enabled)
                {
                    srdo.FixTimingErrors(busTaskCycleTime);
                    CheckSRDO check = new CheckSRDO(srdo);
                    check.COBIDs = slSRDOs;
                    // COB-IDs are changed only when the check reports a conflict.
                    if (check.CheckCOBID() != null)
                    {
                        srdo.FixCOBIDErrors(slSRDOs);
                    }
                }
                // Counted whether or not the SRDO is enabled.
                if (srdo.DownloadComSettings)
                    uiTXSRDOCount++;
                srdo.NodeID = (byte)nodeID;
                // The CRC is recomputed after the fixes and the node ID are applied, so a newly
                // added device starts without a mismatch.
                srdo.CRC = srdo.CalcCRC();
                srdo.SaveToConfig(connector);
            }
            SRDOHelper.SetConfigSRDOCount(connector, (byte)uiTXSRDOCount);
        }
        /// <summary>
        /// Updates all defined SRDO objects if the node address was changed or a new SRDO is added
        /// Callback function
        /// </summary>
        public static void OnSafetyDeviceUpdated(IMetaObject metaObject)
        {
            IDeviceObject device = CANHelper.GetDeviceObject(metaObject);
            IConnector connector = CANHelper.GetSafetyRemoteDeviceConnector(device);
            uint nodeID = CANConfigurationManager.GetNodeID(device);
            SortedList<System.Guid, List<SRDO>> srdos = SRDOHelper.GetAllSRDOs(CANHelper.GetCanOpenManagerDevice(device));
            SortedList<uint, List<SRDO>> slSRDOs = SRDOHelper.GetAllSRDOCobIDs(srdos);
            long busTaskCycleTime = CANHelper.GetBusTaskCycleTime(device);

            uint uiTXSRDOCount = 0;
            foreach (SRDO srdo in SRDOHelper.LoadFromConfig(connector))
            {
                if (srdo.Enabled)
                {
                    srdo.FixTimingErrors(busTaskCycleTime);
                    CheckSRDO check = new CheckSRDO(srdo);
                    check.COBIDs = slSRDOs;
                    if (check.CheckCOBID() != null)
                    {
                        srdo.FixCOBIDErrors(slSRDOs);
                    }
                }
                if (srdo.DownloadComSettings)
                    uiTXSRDOCount++;
                srdo.NodeID = (byte)nodeID;
                // The stored CRC is left as it was. If the fixes or the node ID change what
                // CalcCRC returns, the CRC page shows a mismatch.
                srdo.SaveToConfig(connector);
            }
            // The count is truncated to a byte.
            SRDOHelper.SetConfigSRDOCount(connector, (byte)uiTXSRDOCount);
        }

        /// <summary>
        /// stores the maximal SRDO count in library parameters to save heap
        /// </summary>
        public static void BeforeCompile(ICollection<System.Guid> lCANopenManager, int ProjectHandle, System.Guid Application)
        {
            // preset 0 for min and max values
            SRDOStatistic maxSRDOStat;
            // Zero is also the result when the collection is empty.
            maxSRDOStat.uiTxSRDOCount = 0;
            maxSRDOStat.uiRxSRDOCount = 0;
            // get max counts
            foreach (System.Guid G in lCANopenManager)
            {
                SRDOStatistic thisSRDOStat = SRDOHelper.GetSRDOStatistics(ProjectHandle, G);
                // Each maximum is taken independently, so the Tx and Rx values can come from
                // different managers.
                maxSRDOStat.uiTxSRDOCount = Math.Max(maxSRDOStat.uiTxSRDOCount, thisSRDOStat.uiTxSRDOCount);
                maxSRDOStat.uiRxSRDOCount = Math.Max(maxSRDOStat.uiRxSRDOCount, thisSRDOStat.uiRxSRDOCount);
            }
            // put it into compiler library parameters
            CompileHelper.SetLibraryParameters(maxSRDOStat, ProjectHandle, Application);
        }
    }
}
