/*
 * Builds parts of the XML export of a preconfigured EtherCAT master. AddSDOCmd and AddIdnCmd each
 * turn one configured parameter value into a mailbox init command (a CoE SDO write or a QuameVik
 * IDN write) that holds raw little-endian data bytes and one state transition. GetAllSlaveSettings
 * walks the slaves found under the master's parent connector and keeps the shared _iInputOffset
 * and _iOutputOffset byte-aligned at each sub-bus change. It hands each slave to GetSlaveSettings,
 * then links every entry of _arrSlaveData to the index of its last slave. GetTaskCycleTime reads
 * the kind, priority and interval of a task object in the primary project.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{	
	/// <summary>
	/// class to handle export of EtherCAT master (preconfigured bus) to XML for use in
	/// EtherCAT Slave Handler of online reconfiguration
	/// </summary>
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Builds one CoE init command with Ccs fixed to 1. The data length starts at iSize bits
        /// divided by 8, so the typed branch can replace it. A failed typed conversion surfaces as
        /// InvalidOperationException.
        /// </summary>
        private PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd AddSDOCmd(int iIndex, int iSubIndex, int iSize, string stName, string stValue, string stDataType, int iTimeout, string stTransition, bool bCompleteAccess)
        {
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd newCmd = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxCoEInitCmd();
            newCmd.Index = iIndex;
            newCmd.SubIndex = iSubIndex;
            newCmd.Comment = stName;
            newCmd.Timeout = iTimeout;
            newCmd.Ccs = 1;
            // Integer division drops leftover bits: iSize 16 gives 2 bytes, and iSize 12 gives
            // only 1.
            int iSubSize = iSize / 8;
            byte[] arrData = new byte[iSubSize];

            IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // If complete access bit or arrays are set, this is a complete SDO.
            // Value is given in total size, not in Bit size of the subindex, always byte array
            bool bIsArray = stDataType != null && stDataType.ToLowerInvariant().Contains("array");
            // Here the value is a comma-separated list with one byte per item, in order. The list
            // must not have more items than iSubSize, and bytes after the last item stay zero.
            if (bCompleteAccess || bIsArray)
            {
                // CompleteAccessSpecified follows the same flag, so XmlSerializer writes the
                // attribute only when complete access is on. An array without complete access
                // leaves it out.
                newCmd.CompleteAccess = bCompleteAccess;
                newCmd.CompleteAccessSpecified = bCompleteAccess;
                char[] charSeparators = new char[] { ',' };
                string[] stVals = stValue.Split(charSeparators);
                for (int i = 0; i < stVals.Length; i++)
                {
                    ConvertHelper.ConvertToByte(convert, stVals[i], out arrData[i]);
                }
            }
            else if (!string.IsNullOrEmpty(stDataType) && !string.IsNullOrEmpty(stValue))
            {
                // Otherwise this is a single subindex, with exact size. type from sdo file must be specified
                try
                {
                    // A decimal comma becomes a point, so "1,5" is parsed as 1.5.
                    if (stValue.Contains(","))
                    {
                        // only "." separator is allowed in literal values
                        stValue = stValue.Replace(",", ".");
                    }
                    TypeClass literalType = default(TypeClass);
                    Object literalObject = null;
                    // The literal is read into an object first. stDataType is then scanned and
                    // parsed as a type declaration to get the target layout.
                    convert.GetLiteralValue(stValue, out literalObject, out literalType);
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDataType, false, false, false, false);
                    ICompiledType compiledType = (APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2).ParseTypeDeclaration();
                    // The raw bytes come from the parsed type, not from iSize, so arrData takes
                    // the length of that type; if any step throws, the command is not built and
                    // the exception is passed on.
                    arrData = APEnvironment.LanguageModelMgr.ConvertToRaw(literalObject, (IType)compiledType, System.Guid.Empty, ByteOrder.LittleEndian);
                }
                catch (Exception ex)
                {
                    // {0:X4} pads the index to four hex digits, so index 4114 with subindex 0
                    // reads "SDO 0x1012:0".
                    throw new InvalidOperationException(string.Format("SDO 0x{0:X4}:{1} value '{2}' of type '{3}' could not be converted", iIndex, iSubIndex, stValue, stDataType), ex);
                }
            }
            else
            {
                // no type specified. Type is always SINT but value maybe should be > 255
                UInt32 uVal;
                // This branch is reached when the type or the value is missing. The value is split
                // into iSubSize little-endian bytes, so 0x1234 with iSize 16 gives {0x34, 0x12}.
                // Bytes past the fourth end up zero, and if conversion fails all bytes stay zero.
                if (ConvertHelper.ConvertToUInt32(convert, stValue, out uVal))
                {
                    for (int i = 0; i < iSubSize; i++)
                    {
                        arrData[i] = (byte)(uVal & 0xFF);
                        uVal >>= 8;
                    }
                }
            }
            newCmd.Data = arrData;

            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType[] stTransType = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType[1];
            // Any other string, null included, falls through to PS.
            switch (stTransition)
            {
                case "SO": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType.SO; break;
                case "SP": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType.SP; break;
                case "OP": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType.OP; break;
                case "OS": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType.OS; break;
                default: stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.TransitionType.PS; break;
            }
            newCmd.Transition = stTransType;

            return newCmd;
        }

        /// <summary>
        /// Builds one QuameVik write command for drive iDrvNo. The data follows the same
        /// list-or-number scheme as AddSDOCmd but has no typed branch.
        /// </summary>
        private PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmd AddIdnCmd(int iIdn, int iDrvNo, int iSize, string stName, string stValue, int iTimeout, string stTransition, bool bIsList)
        {
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmd newCmd = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmd();
            newCmd.IDN = iIdn;
            newCmd.Comment = stName;
            newCmd.Timeout = iTimeout;
            // OpCode 3 makes the QuameVik command a write.
            newCmd.OpCode = 3;      // Write
            newCmd.DriveNo = iDrvNo;
            newCmd.Elements = 0x40; // Data state
            newCmd.Attribute = 0x00;
            int iSubSize = iSize / 8;
            byte[] arrData = new byte[iSubSize];
            // List values go through the IEC converter one byte per item, and the list must not
            // exceed iSubSize items.
            if (bIsList)
            {
                IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                char[] charSeparators = new char[] { ',' };
                string[] stVals = stValue.Split(charSeparators);
                for (int i = 0; i < stVals.Length; i++)
                {
                    ConvertHelper.ConvertToByte(convert, stVals[i], out arrData[i]);
                }
            }
            else
            {
                UInt64 u64Val = 0;
                // UInt64.TryParse takes plain decimal digits only, so an unparsable text such as
                // an IEC-prefixed literal leaves 0 and gives all-zero bytes. For example, "258"
                // with iSize 16 becomes {0x02, 0x01}.
                UInt64.TryParse(stValue, out u64Val);
                for (int i = 0; i < iSubSize; i++)
                {
                    arrData[i] = (byte)(u64Val & 0xFF);
                    u64Val >>= 8;
                }
            }
            newCmd.Data = arrData;

            // The mapping is the same as in AddSDOCmd but uses this command's own transition enum.
            // Unknown strings again become PS.
            PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition[] stTransType = new PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition[1];
            switch (stTransition)
            {
                case "SO": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition.SO; break;
                case "SP": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition.SP; break;
                case "OP": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition.OP; break;
                case "OS": stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition.OS; break;
                default: stTransType[0] = PELTELOR.ElreVia.Ethercat.EtherCATConfigClass.EtherCATConfigConfigSlaveMailboxQuameVikInitCmdTransition.PS; break;
            }
            newCmd.Transition = stTransType;

            return newCmd;
        }

        /// <summary>
        /// Fills _arrSlaveData through GetSlaveSettings and then sets each entry's iLastSlave. Any
        /// exception ends the walk silently, and entries added before it remain.
        /// </summary>
        private void GetAllSlaveSettings(IDeviceObject master)
        {
            // Find the parent connector of the master
            IConnector conn = null;
            // The loop does not break, so with several parent connectors the last one wins. If
            // none is found, nothing is collected.
            foreach (IConnector conTemp in master.Connectors)
            {
                if (conTemp.ConnectorRole == ConnectorRole.Parent)
                    conn = conTemp;
            }
            if (conn == null)
                return;

            Utilities.LSortedList<long, ETCHelper.SlaveInfo> locSlaveInfos = new Utilities.LSortedList<long, ETCHelper.SlaveInfo>();
            try
            {
                int iCount = 0;
                bool dummy = true;
                // iCount and dummy are passed by reference, but their results are not used
                // afterwards.
                ETCHelper.CollectSlavesRecursively(locSlaveInfos, _bUseSyncUnits, (conn as IIoProvider), null, null, ref iCount, false, ref dummy);
                int iLastSbId = 0;
                foreach (KeyValuePair<long, ETCHelper.SlaveInfo> keyValPair in locSlaveInfos)
                {
                    // The upper 32 bits of the key carry the sub-bus id, and the lower 32 bits go
                    // to GetSlaveSettings. Key 0x0000000200000005 gives sub bus 2 and value 5.
                    int iSubBusId = (int)(keyValPair.Key >> 32);

                    // iLastSbId starts at 0, so slaves on sub bus 0 at the start cause no
                    // alignment. Rounding up to a multiple of 8 turns offset 13 into 16 and leaves
                    // 16 as it is.
                    if (iLastSbId != iSubBusId)
                    {
                        // sub bus is new. Align to byte boundary
                        _iInputOffset = ((_iInputOffset + 7) / 8) * 8;
                        _iOutputOffset = ((_iOutputOffset + 7) / 8) * 8;
                    }

                    int iPortNumber = -1;
                    IIoProvider parent = keyValPair.Value.Parent;
                    // Only the first sub device behind a MODULE_TYPE_PARENT device gets a port
                    // number; all others pass -1. An unparsable port value makes int.TryParse
                    // store 0, not -1.
                    if (parent != null && parent.TypeId == ETCConstants.MODULE_TYPE_PARENT && keyValPair.Value.FirstSubDevice)
                    {
                        // device is first slave behind an EMB device. We want the port number
                        IParameter mbPort = parent.ParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER);
                        if (mbPort != null && !string.IsNullOrEmpty(mbPort.Value))
                        {
                            int.TryParse(mbPort.Value, out iPortNumber);
                        }
                    }

                    GetSlaveSettings(keyValPair.Value.Device, (int)(keyValPair.Key & 0xFFFFFFFF), iSubBusId, iPortNumber);
                                        
                    iLastSbId = iSubBusId;
                }

                // Write parent and last subdevices
                List<Guid> guids = new List<Guid>();
                for (int i = 0; i < _arrSlaveData.Count; ++i)
                {
                    EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                    guids.Add(sl.objectGuid);
                }

                // Second pass: each slave stored in _arrSlaveData gets the position of its
                // LastSlave's entry. The position is -1 when that guid is not in the list, and
                // slaves absent from _arrSlaveData are skipped.
                foreach (KeyValuePair<long, ETCHelper.SlaveInfo> keyValPair in locSlaveInfos)
                {
                    Guid guidParent = Guid.Empty;
                    if (keyValPair.Value.LastSlave != null)
                    {
                        IMetaObject metaParent = keyValPair.Value.LastSlave.GetMetaObject();
                        if (metaParent != null)
                        {
                            guidParent = metaParent.ObjectGuid;
                        }
                    }
                    int iIndx = guids.IndexOf(keyValPair.Value.Device.MetaObject.ObjectGuid);
                    if (iIndx >= 0 && iIndx < _arrSlaveData.Count)
                    {
                        EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[iIndx];
                        // Find parent
                        sl.iLastSlave = guids.IndexOf(guidParent);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Get the cycle time of the task
        /// </summary>
        /// <param name="taskGuid">Guid of the task from which we want the cycle time</param>
        /// <param name="eType">Type of the task (freerun/cyclic)</param>
        /// <param name="lDuration">Cycle time of the task in microseconds</param>
        /// <param name="uiPriority">Task priority</param>
        private static bool GetTaskCycleTime(Guid taskGuid, out PELTELOR.ElreVia.TaskConfig.KindOfTask eType, out long lDuration, out uint uiPriority)
        {
            // These defaults are what callers get whenever false is returned before a task is
            // read.
            lDuration = 0;
            uiPriority = 0;
            eType = PELTELOR.ElreVia.TaskConfig.KindOfTask.Cyclic;
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null)
                return false;

            int handle = proj.Handle;
            IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            TypeClass literalType = default(TypeClass);
            object literalObject = null;

            // Returns true only for a FreeRun or Cyclic task object. eType and uiPriority are
            // already set when a task of another kind leads to false.
            if (APEnvironment.ObjectMgr.ExistsObject(handle, taskGuid))
            {
                IMetaObject metaTask = APEnvironment.ObjectMgr.GetObjectToRead(handle, taskGuid);
                if (metaTask != null && metaTask.Object is PELTELOR.ElreVia.TaskConfig.ITaskObject)
                {
                    PELTELOR.ElreVia.TaskConfig.ITaskObject uniTask = (PELTELOR.ElreVia.TaskConfig.ITaskObject)metaTask.Object;
                    eType = uniTask.KindOf;
                    // A priority that is not numeric leaves uiPriority at 0.
                    UInt32.TryParse(uniTask.Priority, out uiPriority);

                    if (uniTask.KindOf == PELTELOR.ElreVia.TaskConfig.KindOfTask.FreeRun)
                    {
                        // freerun only has a priority (interrupt priority)
                        Int64.TryParse(uniTask.Priority, out lDuration);
                        return true;
                    }
                    else if (uniTask.KindOf == PELTELOR.ElreVia.TaskConfig.KindOfTask.Cyclic)
                    {
                        // cyclic task, parse interval
                        try
                        {
                            // An IEC duration literal with the "t#" prefix is read by GetDuration.
                            // Its result is scaled by 1000 into the microseconds the summary
                            // names.
                            if (uniTask.Interval.ToLowerInvariant().StartsWith("t#"))
                            {
                                lDuration = convert.GetDuration(uniTask.Interval) * 1000; // microseconds
                            }
                            else
                            {
                                // A plain integer interval is scaled by IntervalUnit: "µs" keeps
                                // it and "ms" multiplies it by 1000, so 4 ms gives 4000. Any other
                                // unit keeps the raw number.
                                convert.GetInteger(uniTask.Interval, out literalObject, out literalType);
                                lDuration = Convert.ToInt64(literalObject);
                                if (uniTask.IntervalUnit == "µs")
                                    lDuration *= 1;
                                if (uniTask.IntervalUnit == "ms")
                                    lDuration *= 1000;
                            }
                        }
                        catch { }
                        // Parse errors are swallowed, so a cyclic task with a broken interval
                        // still returns true with lDuration 0.
                        return true;
                    }//else if cyclic
                }
            }

            return false;
        }
    }//class EtherCATExportXML
}//namespace PELTELOR.ElreVia.Ethercat
