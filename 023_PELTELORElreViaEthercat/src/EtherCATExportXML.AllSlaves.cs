/*
 * Builds the cyclic part and the slave list of an EtherCAT XML configuration from the slave data
 * in _arrSlaveData. ExportAllSlaves first measures the process image, then groups each slave's
 * cyclic data into frames per task. It emits those frames and then a fixed set of housekeeping
 * commands, all at increasing offsets tracked in iCycleOffset. Last, it writes one slave entry per
 * device, with its process image variables, DC settings and previous port. ConfigCC runs twice:
 * once to add shared-FMMU lengths to the image size, and once to append LRW commands. It is driven
 * by the same scan of FMMU pairs.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Returns the created slave entries keyed by each slave's objectGuid. It fills
        /// config.Slave, config.Cyclic and config.ProcessImage as side effects. It also shifts bit
        /// offsets stored in the slave data, so it mutates _arrSlaveData and the slave process data
        /// objects.
        /// </summary>
        private LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> ExportAllSlaves(IDeviceObject master, EtherCATConfigClass.EtherCATConfigConfig config)
        {
            LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> retDict = new LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave>();
            // The array has one slot per slave, but slots are filled by sl.nIndex rather than by
            // loop position, so every nIndex must be unique and lie in 0..Count-1.
            config.Slave = new EtherCATConfigClass.EtherCATConfigConfigSlave[_arrSlaveData.Count];

            int iInputCnt = 0;
            int iOutputCnt = 0;
            // The maxima hold the end bit (offset plus size) of the furthest input or output, used
            // below to size the image in bytes.
            int iMaxInputBitOffs = 0;
            int iMaxOutputBitOffs = 0;

            for (int i = 0; i < _arrSlaveData.Count; i++)
            {
                EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];

                iInputCnt += sl.Inputs.Count;

                foreach (EthercatInOutput io in sl.Inputs)
                {
                    // Example: an input at bit 12 with size 4 ends at bit 16, which becomes the
                    // new maximum if larger than any seen so far.
                    int iBitOffs = io.iBitOffs + io.iBitSize;
                    if (iBitOffs > iMaxInputBitOffs)
                    {
                        iMaxInputBitOffs = iBitOffs;
                    }
                }

                foreach (EthercatInOutput io in sl.Outputs)
                {
                    int iBitOffs = io.iBitOffs + io.iBitSize;
                    if (iBitOffs > iMaxOutputBitOffs)
                    {
                        iMaxOutputBitOffs = iBitOffs;
                    }
                }

                iOutputCnt += sl.Outputs.Count;
            }

            // The header size is CYC_FRM_OFFSET plus 20 bytes, and 8 more when DC is enabled; it
            // is added in front of the data bytes.
            int iSizeHeader = CYC_FRM_OFFSET;
            iSizeHeader += 20;
            if (_bDCEnable)
            {
                iSizeHeader += (2 * 4);
            }

            int iSizeByteCount = 0;

            // Bits are rounded up to whole bytes. An end bit of 13 gives (13+7)/8 = 2 bytes, plus
            // the header; the larger of the input and output results wins.
            int temp = (iMaxInputBitOffs + 7) / 8 + iSizeHeader;
            if (temp > iSizeByteCount)
            {
                iSizeByteCount = temp;
            }

            temp = (iMaxOutputBitOffs + 7) / 8 + iSizeHeader;
            if (temp > iSizeByteCount)
            {
                iSizeByteCount = temp;
            }

            int dummy = 0;
            // In sizing mode ConfigCC leaves offsets alone and only adds the lengths of shared
            // FMMU regions to iSizeByteCount; dummy absorbs the unused offset argument.
            ConfigCC(false, null, ref dummy, ref iSizeByteCount);

            
            // With no slaves, config.Cyclic and config.ProcessImage are left unset and only the
            // empty slave array remains.
            if (_arrSlaveData.Count > 0)
            {
                EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmd;
                int iCycleOffset = CYC_FRM_OFFSET;
                // Both dictionaries are keyed by task guid. dictCyclic collects merged working
                // frames, and dictCyclicFrames collects the XML frames built from them and from
                // the fixed commands.
                Dictionary<Guid, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>> dictCyclicFrames = new Dictionary<Guid, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>>();
                Dictionary<Guid, List<EthercatCyclicFrame>> dictCyclic = new Dictionary<Guid, List<EthercatCyclicFrame>>();
                System.Collections.Generic.List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> lstCmdState;

                // Three layouts are possible: one entry per task from _dictTasks, one per bus
                // found in the slaves' FMMU maps, or a single entry for _guidBusTask when cycle
                // times are off.
                if (_bUseCycleTimes)
                {
                    if (_bCycleTimesInParams && _bUseCycleTimes)
                    {
                        // The task-parameter layout needs a bus task, because the fixed commands
                        // below are always added under _guidBusTask.
                        if (_guidBusTask == Guid.Empty)
                        {
                            throw new Exception("no bus task specified");
                        }

                        // The bus task is added with the master cycle time when absent, so
                        // dictCyclicFrames always has its key in this layout.
                        if (!_dictTasks.ContainsKey(_guidBusTask))
                        {
                            _dictTasks.Add(_guidBusTask, (int)_lMasterCycleTime);
                        }
                        // config.Cyclic is filled in the same order the keys are added to
                        // dictCyclicFrames; the frame copy at the end depends on that matching
                        // order.
                        config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[_dictTasks.Count];

                        int iCurIndex = 0;

                        foreach (KeyValuePair<Guid, int> kvp in _dictTasks)
                        {
                            config.Cyclic[iCurIndex] = new EtherCATConfigClass.EtherCATConfigConfigCyclic();
                            config.Cyclic[iCurIndex].CycleTimeSpecified = true;
                            config.Cyclic[iCurIndex].CycleTime = kvp.Value;
                            dictCyclic.Add(kvp.Key, new List<EthercatCyclicFrame>());
                            dictCyclicFrames.Add(kvp.Key, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
                            iCurIndex++;
                        }
                    }
                    else
                    {
                        // Buses are gathered from every slave's dictCyclicFmmu keys in first-seen
                        // order, each only once, and the bus task is appended if it is missing and
                        // not empty.
                        List<Guid> lstBuses = new List<Guid>();
                        for (int i = 0; i < _arrSlaveData.Count; i++)
                        {
                            EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                            foreach (Guid g in sl.dictCyclicFmmu.Keys)
                            {
                                if (!lstBuses.Contains(g))
                                {
                                    lstBuses.Add(g);
                                }
                            }
                        }

                        if (_guidBusTask != Guid.Empty && !lstBuses.Contains(_guidBusTask))
                        {
                            lstBuses.Add(_guidBusTask);
                        }

                        config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[lstBuses.Count];

                        int iIndex = 0;

                        foreach (Guid gBus in lstBuses)
                        {
                            config.Cyclic[iIndex] = new EtherCATConfigClass.EtherCATConfigConfigCyclic();
                            long lCycleTime;
                            KindOfTask kotTask;
                            uint uiPriority;
                            // Priority and cycle time are written only when GetTaskCycleTime
                            // succeeds; otherwise the entry exists without them. The priority is
                            // written one higher than the task value, so 0 becomes 1.
                            if (GetTaskCycleTime(gBus, out kotTask, out lCycleTime, out uiPriority))
                            {
                                config.Cyclic[iIndex].PrioritySpecified = true;
                                config.Cyclic[iIndex].Priority = (int)uiPriority + 1;
                                config.Cyclic[iIndex].CycleTimeSpecified = true;
                                config.Cyclic[iIndex].CycleTime = (int)lCycleTime;
                            }
                            dictCyclic.Add(gBus, new List<EthercatCyclicFrame>());
                            dictCyclicFrames.Add(gBus, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
                            iIndex++;
                        }
                    }
                }
                else
                {
                    // Without cycle times there is a single Cyclic entry, and every frame goes
                    // under _guidBusTask, even if that guid is empty.
                    config.Cyclic = new EtherCATConfigClass.EtherCATConfigConfigCyclic[1];
                    config.Cyclic[0] = new EtherCATConfigClass.EtherCATConfigConfigCyclic();
                    dictCyclic.Add(_guidBusTask, new List<EthercatCyclicFrame>());
                    dictCyclicFrames.Add(_guidBusTask, new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame>());
                }

                // Data commands run in OP and SAFEOP. Some housekeeping commands below use a
                // second list that also includes PREOP.
                lstCmdState = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>();
                lstCmdState.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP);
                lstCmdState.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP);

                // The process image is created only if some slave has inputs or outputs; a side
                // with no variables still gets an object with ByteSize 0.
                if (iInputCnt > 0 || iOutputCnt > 0)
                {
                    config.ProcessImage = new EtherCATConfigClass.EtherCATConfigConfigProcessImage();

                    if (iInputCnt > 0)
                    {
                        config.ProcessImage.Inputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageInputs();
                        config.ProcessImage.Inputs.Variable = new EtherCATConfigClass.VariableType[iInputCnt];
                        // Inputs and outputs both get the same byte size, the larger of the two
                        // computed above plus any shared-FMMU bytes.
                        config.ProcessImage.Inputs.ByteSize = iSizeByteCount;
                    }
                    else
                    {
                        config.ProcessImage.Inputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageInputs();
                        config.ProcessImage.Inputs.ByteSize = 0;
                    }

                    if (iOutputCnt > 0)
                    {
                        config.ProcessImage.Outputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageOutputs();
                        config.ProcessImage.Outputs.Variable = new EtherCATConfigClass.VariableType[iOutputCnt];
                        config.ProcessImage.Outputs.ByteSize = iSizeByteCount;
                    }
                    else
                    {
                        config.ProcessImage.Outputs = new EtherCATConfigClass.EtherCATConfigConfigProcessImageOutputs();
                        config.ProcessImage.Outputs.ByteSize = 0;
                    }

                    for (int i = 0; i < _arrSlaveData.Count; i++)
                    {
                        EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                        // dictCurCyclic holds the frame lists for the buses this slave maps to,
                        // but only those that have a Cyclic entry.
                        Dictionary<Guid, List<EthercatCyclicFrame>> dictCurCyclic = new Dictionary<Guid, List<EthercatCyclicFrame>>();
                        foreach (Guid g in sl.dictCyclicFmmu.Keys)
                        {
                            List<EthercatCyclicFrame> lst;
                            if (dictCyclic.TryGetValue(g, out lst))
                            {
                                dictCurCyclic.Add(g, lst);
                            }
                        }

                        // A slave with no FMMU buses, or none that matched, falls back to the bus
                        // task's list if one exists.
                        if (sl.dictCyclicFmmu.Count == 0 || dictCurCyclic.Count == 0)
                        {
                            List<EthercatCyclicFrame> lst;
                            if (dictCyclic.TryGetValue(_guidBusTask, out lst))
                            {
                                dictCurCyclic.Add(_guidBusTask, lst);
                            }
                        }

                        // For the standard export, every input and output bit offset and every
                        // process data BitStart is moved forward by 80 bits. These values are
                        // changed in place, so running this method twice on the same data shifts
                        // them twice.
                        if (!_bCustomENIExport)
                        {
                            if (sl.iInputBitSize > 0)
                            {
                                foreach (EthercatInOutput io in sl.Inputs)
                                {
                                    io.iBitOffs += 80;
                                }

                                // Recv is only shifted when it has entries and the slave has input
                                // variables; Send follows the same rule for outputs.
                                if (sl.processdata.Recv.Length > 0 && sl.Inputs.Count > 0)
                                {
                                    foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataRecv procdata in sl.processdata.Recv)
                                    {
                                        procdata.BitStart += 80;
                                    }
                                }
                            }

                            if (sl.iOutputBitSize > 0)
                            {
                                foreach (EthercatInOutput io in sl.Outputs)
                                {
                                    io.iBitOffs += 80;
                                }

                                if (sl.processdata.Send.Length > 0 && sl.Outputs.Count > 0)
                                {
                                    foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend procdata in sl.processdata.Send)
                                    {
                                        procdata.BitStart += 80;
                                    }
                                }
                            }
                        }

                        
                        // For each bus this slave uses, only the slave's cyclic data listed under
                        // the same guid is merged into that bus's frames.
                        foreach (KeyValuePair<Guid, List<EthercatCyclicFrame>> dictPair in dictCurCyclic)
                        {
                            foreach (KeyValuePair<Guid, List<EthercatCyclicData>> dictPairCyclicCmds in sl.dictCyclicCmds)
                            {
                                if (dictPairCyclicCmds.Key != dictPair.Key)
                                {
                                    continue;
                                }

                                foreach (EthercatCyclicData cycdata in dictPairCyclicCmds.Value)
                                {
                                    // Data with neither inputs nor outputs adds no command and no
                                    // working counter.
                                    if (!cycdata.bHasInputs && !cycdata.bHasOutputs)
                                    {
                                        continue;
                                    }

                                    EthercatCyclicFrame frmcyc = null;

                                    // The loop keeps the last frame of the same command type whose
                                    // end reaches the data's start address. Example: a frame at
                                    // 0x1000 with 8 bytes matches data starting at 0x1008 but not
                                    // at 0x1009.
                                    foreach (EthercatCyclicFrame fr in dictCyclic[dictPairCyclicCmds.Key])
                                    {
                                        if (fr.cmdType == cycdata.cmdType && fr.uiStartAddress + fr.uiByteSize >= cycdata.uiStartAddress)
                                        {
                                            frmcyc = fr;
                                        }
                                    }

                                    // With sync units enabled, data from a slave in a different
                                    // sync unit never joins the found frame and opens a new one.
                                    if (_bUseSyncUnits && frmcyc != null && sl.iSyncUnit != frmcyc.iLastSyncUnit)
                                    {
                                        frmcyc = null;
                                    }

                                    if (frmcyc == null)
                                    {
                                        frmcyc = new EthercatCyclicFrame();
                                        frmcyc.iLastSyncUnit = sl.iSyncUnit;
                                        frmcyc.cmdType = cycdata.cmdType;
                                        dictCyclic[dictPairCyclicCmds.Key].Add(frmcyc);
                                    }

                                    // A start address of 0 means the frame has not been set yet,
                                    // so the first data placed in a new frame sets its start
                                    // address and offset.
                                    if (frmcyc.uiStartAddress == 0)
                                    {
                                        frmcyc.uiStartAddress = cycdata.uiStartAddress;
                                        frmcyc.uiOffset = cycdata.uiStartOffset;
                                    }

                                    uint uiEnd = frmcyc.uiStartAddress + frmcyc.uiByteSize;

                                    // The delta is the data's offset minus the frame's start
                                    // offset, so it is the frame length needed to reach this data.
                                    // Example: frame offset 0 and data offset 12 give 12.
                                    uint uiDelta = cycdata.uiOffset - frmcyc.uiOffset;

                                    // A new frame is opened when the needed length exceeds
                                    // ECAT_MAX_PACKET_SIZE or when the logical addresses leave a
                                    // gap of more than one byte past the frame end.
                                    if (uiDelta > ECAT_MAX_PACKET_SIZE || (uiEnd + 1) < cycdata.uiStartAddress)
                                    {
                                        frmcyc = new EthercatCyclicFrame();
                                        frmcyc.iLastSyncUnit = sl.iSyncUnit;
                                        frmcyc.cmdType = cycdata.cmdType;
                                        dictCyclic[dictPairCyclicCmds.Key].Add(frmcyc);

                                        frmcyc.uiStartAddress = cycdata.uiStartAddress;
                                        frmcyc.uiOffset = cycdata.uiStartOffset;
                                        // The new frame's size is the data's offset minus its own
                                        // start offset, the length of this data alone.
                                        frmcyc.uiByteSize = cycdata.uiOffset - frmcyc.uiOffset;
                                    }
                                    else if (uiDelta > frmcyc.uiByteSize)
                                    {
                                        // Otherwise the frame only grows: a delta of 12 on a frame
                                        // of 8 bytes makes it 12, and a smaller delta leaves it as
                                        // it is.
                                        frmcyc.uiByteSize = uiDelta;
                                    }
                                    
                                    // Each slave adds to the expected working counter: LRD adds 1;
                                    // LRW adds 2 for outputs and 1 for inputs. Example: one
                                    // output-only slave plus one slave with both gives 2 + 3 = 5.
                                    switch (frmcyc.cmdType)
                                    {
                                        case CyclicDataCmdType.CmdTypeLRD:
                                            frmcyc.uiExpectedWorkingCounter++;
                                            break;

                                        case CyclicDataCmdType.CmdTypeLRW:
                                            if (cycdata.bHasOutputs)
                                            {
                                                frmcyc.uiExpectedWorkingCounter += 2;
                                            }
                                            if (cycdata.bHasInputs)
                                            {
                                                frmcyc.uiExpectedWorkingCounter++;
                                            }
                                            break;

                                        case CyclicDataCmdType.CmdTypeLWR:
                                        default:
                                            frmcyc.uiExpectedWorkingCounter++;
                                            break;
                                    }

                                    if (cycdata.liCopyInfos.Count > 0)
                                    {
                                        foreach (EthercatCopyInfo ci in cycdata.liCopyInfos)
                                        {
                                            bool found = false;
                                            foreach (EthercatCopyInfo cf_ci in frmcyc.liCopyInfos)
                                            {
                                                // A stored copy entry's end is its start plus
                                                // bitSize/8 bytes. In the standard export the stored
                                                // offsets carry +10, so 10 is taken off before
                                                // comparing with the raw offsets of ci.
                                                uint uiDstOffset = cf_ci.uiDstOffset + (cf_ci.uiBitSize / 8);
                                                uint uiSrcOffset = cf_ci.uiSrcOffset + (cf_ci.uiBitSize / 8);
                                                if (!_bCustomENIExport)
                                                {
                                                    uiDstOffset -= 10;
                                                    uiSrcOffset -= 10;
                                                }
                                                // Example: stored dst 30 and src 50 with 16 bits end
                                                // at 32 and 52, which become 22 and 42 after the 10
                                                // is removed. A ci at dst 22 and src 42 then extends
                                                // the stored entry's bit size instead of adding one.
                                                if (ci.uiDstOffset == uiDstOffset && ci.uiSrcOffset == uiSrcOffset)
                                                {
                                                    cf_ci.uiBitSize += ci.uiBitSize;
                                                    found = true;
                                                }
                                            }

                                            if (!found)
                                            {
                                                // An unmerged copy entry is stored as a new object,
                                                // so the slave's own entries are not changed. In the
                                                // standard export its offsets get +10, matching the
                                                // 80-bit shift above.
                                                EthercatCopyInfo nci = new EthercatCopyInfo();
                                                nci.uiBitSize = ci.uiBitSize;
                                                nci.uiDstOffset = ci.uiDstOffset;
                                                nci.uiSrcOffset = ci.uiSrcOffset;

                                                if (!_bCustomENIExport)
                                                {
                                                    nci.uiDstOffset += 10;
                                                    nci.uiSrcOffset += 10;
                                                }
                                                frmcyc.liCopyInfos.Add(nci);
                                            }
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }
                    // iTemp tracks the furthest byte end of any emitted data command. That
                    // position is where the fixed commands start afterwards.
                    int iTemp = 0;
                    foreach (KeyValuePair<Guid, List<EthercatCyclicFrame>> dictPair in dictCyclic)
                    {
                        foreach (EthercatCyclicFrame frame in dictPair.Value)
                        {
                            // The frame command type is mapped to the command code; an unknown
                            // type stays CMD_NOP.
                            ECatCommands ecatCmd = ECatCommands.CMD_NOP;
                            switch (frame.cmdType)
                            {
                                case CyclicDataCmdType.CmdTypeLRD:
                                    ecatCmd = ECatCommands.CMD_LRD;
                                    break;

                                case CyclicDataCmdType.CmdTypeLRW:
                                    ecatCmd = ECatCommands.CMD_LRW;
                                    break;

                                case CyclicDataCmdType.CmdTypeLWR:
                                    ecatCmd = ECatCommands.CMD_LWR;
                                    break;
                            }

                            // Each frame's offset is relative to the cyclic start, so
                            // CYC_FRM_OFFSET is added. The same value is passed for both offset
                            // arguments.
                            int iCurCmdOffset = (int)(iCycleOffset + frame.uiOffset);
                            cmd = FillCycleFrameCmd(lstCmdState, ecatCmd, frame.uiStartAddress, (int)frame.uiByteSize, "cyclic cmd", (int)frame.uiExpectedWorkingCounter, iCurCmdOffset, iCurCmdOffset, frame.liCopyInfos);
                            AddCyclicCmd(cmd, dictCyclicFrames[dictPair.Key]);
                            if ((iCurCmdOffset + frame.uiByteSize) > iTemp)
                            {
                                iTemp = iCurCmdOffset + (int)frame.uiByteSize;
                            }
                        }
                    }
                    // iCycleOffset started at CYC_FRM_OFFSET, and iTemp already includes that, so
                    // the fixed commands start at iTemp when any data command was placed.
                    iCycleOffset = Math.Max(iCycleOffset, iTemp);
                }

                //Additional Cyclic commands
                for (int i = 0; i < _arrSlaveData.Count; i++)
                {
                    // Additional commands stored on a slave are always put under the bus task, so
                    // dictCyclicFrames must hold _guidBusTask here or the indexer throws
                    // KeyNotFoundException.
                    EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                    if (sl.liAdditionalCyclicCmds.Count > 0)
                    {
                        foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd addCmd in sl.liAdditionalCyclicCmds)
                        {
                            AddCyclicCmd(addCmd, dictCyclicFrames[_guidBusTask]);
                        }
                    }
                }


                // In fill mode ConfigCC appends an LRW for each shared FMMU region at iCycleOffset
                // and advances it by the region length.
                ConfigCC(true, dictCyclicFrames[_guidBusTask], ref iCycleOffset, ref dummy);

                // These housekeeping commands are also active in PREOP, unlike the data commands.
                List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> lstCmdStatePreOp = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>();
                lstCmdStatePreOp.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP);
                lstCmdStatePreOp.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP);
                lstCmdStatePreOp.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.PREOP);

                //CMD_ALC - BRD slave count
                cmd = FillCycleFrameCmd(lstCmdStatePreOp, ECatCommands.CMD_BRD,
                    0,
                    304,
                    2,
                    "cyclic cmd", _arrSlaveData.Count, iCycleOffset, iCycleOffset);


                // The broadcast read takes 2 bytes at the current offset, and its expected working
                // counter is the number of slaves.
                AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                iCycleOffset += 2;


                // With DC enabled, a 4-byte NOP and an 8-byte ARMW follow, plus an 8-byte APWR in
                // external sync mode. Each one advances iCycleOffset by its size.
                if (_bDCEnable)
                {
                    cmd = FillCycleFrameCmd(lstCmdStatePreOp, ECatCommands.CMD_NOP,
                        0,
                        2304,
                        4,
                        "cyclic cmd", iCycleOffset, iCycleOffset);

                    AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                    iCycleOffset += 4;

                    //DC, ARMW

                    int iAutoIncAddr = 0;
                    // The ARMW goes to the first DC-enabled slave in list order. Negative
                    // auto-increment addresses wrap into 16 bits, so -3 becomes 65533; with no DC
                    // slave it stays 0.
                    for (int i = 0; i < _arrSlaveData.Count; i++)
                    {
                        EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                        if (sl.bDCEnable)
                        {
                            iAutoIncAddr = sl.iAutoIncAddr;
                            if (iAutoIncAddr < 0)
                            {
                                iAutoIncAddr = 0x10000 + iAutoIncAddr; //AutoInc addresses are negative supported, map to positive address format
                            }
                            break;
                        }
                    }

                    cmd = FillCycleFrameCmd(lstCmdStatePreOp, ECatCommands.CMD_ARMW,
                        iAutoIncAddr,
                        2320,
                        8,
                        "cyclic cmd", iCycleOffset, iCycleOffset);

                    AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                    iCycleOffset += 8;

                    if (_bExternalSyncMode)
                    {
                        cmd = FillCycleFrameCmd(lstCmdStatePreOp, ECatCommands.CMD_APWR,
                            iAutoIncAddr,
                            2320,
                            8,
                            "cyclic cmd", iCycleOffset, iCycleOffset);

                        AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                        iCycleOffset += 8;
                    }
                }

                //Mailbox LRD
                if (_iMailboxOffset > 0)
                {
                    // The mailbox read covers _iMailboxOffset bits rounded up to bytes, starting
                    // at the image mailbox address. Its expected working counter is the number of
                    // mailbox FMMU slaves.
                    cmd = FillCycleFrameCmd(lstCmdStatePreOp, ECatCommands.CMD_LRD,
                    _uiImageMailboxStartAddress,
                    (_iMailboxOffset + 7) / 8,
                    "cyclic cmd", _iNumberMailboxFMMUSlaves, iCycleOffset, iCycleOffset, null);

                    AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                }

                //Sync Window Monitoring
                if (_uiSyncWindowMonitoring > 0)
                {
                    // Sync window monitoring adds a 4-byte broadcast read that runs only in OP and
                    // SAFEOP.
                    cmd = FillCycleFrameCmd(lstCmdState, ECatCommands.CMD_BRD,
                    0,
                    2348,
                    4,
                    "cyclic cmd", iCycleOffset, iCycleOffset);

                    AddCyclicCmd(cmd, dictCyclicFrames[_guidBusTask]);
                    iCycleOffset += 4;
                }

                // set Frame.Cyc configuration ..
                {
                    int iCyclicIndex = 0;
                    // Frame lists are copied to config.Cyclic by position, which depends on
                    // dictCyclicFrames enumerating keys in the order they were added.
                    foreach (List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> lstFrame in dictCyclicFrames.Values)
                    {
                        config.Cyclic[iCyclicIndex].Frame = new EtherCATConfigClass.EtherCATConfigConfigCyclicFrame[lstFrame.Count];
                        for (int j = 0; j < lstFrame.Count; j++)
                        {
                            config.Cyclic[iCyclicIndex].Frame[j] = lstFrame[j];
                        }
                        iCyclicIndex++;
                    }
                }
            }

            int iInputProcessImageOffs = 0;
            int iOutputProcessImageOffs = 0;
            int iAddByteOffs = 0;

            // The second pass builds one slave entry per device and places its variables in the
            // process image in list order, so variables follow the order of the slaves in
            // _arrSlaveData.
            for (int i = 0; i < _arrSlaveData.Count; i++)
            {
                EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                config.Slave[sl.nIndex] = new EtherCATConfigClass.EtherCATConfigConfigSlave();
                EtherCATConfigClass.EtherCATConfigConfigSlave slave = config.Slave[sl.nIndex];
                // The returned map points at the same slave object stored in config.Slave, so
                // later changes through either are shared.
                retDict[sl.objectGuid] = config.Slave[sl.nIndex];

                slave.Info = new EtherCATConfigClass.EtherCATConfigConfigSlaveInfo();
                slave.Info.Name = sl.stName;
                slave.Info.VendorId = (int)sl.uiVendorID;
                slave.Info.ProductCode = (int)sl.uiProductCode;
                slave.Info.RevisionNo = (int)sl.uiRevisionNo;
                slave.Info.SerialNo = (int)sl.uiSerialNo;
                slave.Info.PhysAddr = sl.iPhysAddr;

                // The same 16-bit wrap as for the ARMW target: -1 is written as 65535.
                int iSlaveAutoIncAddr = sl.iAutoIncAddr;
                if (iSlaveAutoIncAddr < 0)
                {
                    iSlaveAutoIncAddr = 0x10000 + iSlaveAutoIncAddr;
                }
                slave.Info.AutoIncAddr = iSlaveAutoIncAddr;

                // Identification is written only when a mode is set. The Ado text is "#x" plus at
                // least four upper-case hex digits, so 0x12 becomes "#x0012".
                if (sl.IdentificationMode != ETCConstants.ETC_IDENTIFICATION.None)
                {
                    slave.Info.Identification = new EtherCATConfigClass.EtherCATConfigConfigSlaveInfoIdentification();
                    slave.Info.Identification.Value = sl.uiDeviceIdentication.ToString();
                    switch (sl.IdentificationMode)
                    {
                        case ETCConstants.ETC_IDENTIFICATION.StationAlias:
                            slave.Info.Identification.Ado = "#x0012";
                            break;

                        case ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification:
                            slave.Info.Identification.Ado = "#x0134";
                            break;

                        case ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification:
                            slave.Info.Identification.Ado = "#x" + sl.uiIdentifcationAdo.ToString("X").PadLeft(4, '0');
                            break;
                    }
                }

                slave.Info.Physics = sl.stPhysics;

                if (sl.processdata != null)
                {
                    // The slave's process data object is attached as is, and its Send BitStart
                    // values are then moved by iAddByteOffs.
                    slave.ProcessData = sl.processdata;
                    if (sl.processdata.Send != null)
                    {
                        foreach (EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend procdata in sl.processdata.Send)
                        {
                            procdata.BitStart += iAddByteOffs;
                        }
                    }
                }

                if (sl.mailbox != null)
                {
                    slave.Mailbox = sl.mailbox;
                }

                // Input variables need config.ProcessImage.Inputs.Variable; it exists here because
                // any slave with inputs made iInputCnt positive above.
                if (sl.Inputs.Count > 0)
                {
                    for (int j = 0; j < sl.Inputs.Count; j++)
                    {
                        config.ProcessImage.Inputs.Variable[iInputProcessImageOffs] = new EtherCATConfigClass.VariableType();
                        config.ProcessImage.Inputs.Variable[iInputProcessImageOffs].Name = sl.Inputs[j].stName;
                        config.ProcessImage.Inputs.Variable[iInputProcessImageOffs].DataType = sl.Inputs[j].stDataType;
                        // Bit offsets already include the 80-bit shift of the standard export;
                        // PROCESS_IMAGE_FIRST_BIT_OFFSET is added on top.
                        config.ProcessImage.Inputs.Variable[iInputProcessImageOffs].BitOffs = sl.Inputs[j].iBitOffs + PROCESS_IMAGE_FIRST_BIT_OFFSET;
                        config.ProcessImage.Inputs.Variable[iInputProcessImageOffs].BitSize = sl.Inputs[j].iBitSize;
                        iInputProcessImageOffs++;
                    }
                }

                if (sl.Outputs.Count > 0)
                {
                    for (int j = 0; j < sl.Outputs.Count; j++)
                    {
                        config.ProcessImage.Outputs.Variable[iOutputProcessImageOffs] = new EtherCATConfigClass.VariableType();
                        config.ProcessImage.Outputs.Variable[iOutputProcessImageOffs].Name = sl.Outputs[j].stName;
                        config.ProcessImage.Outputs.Variable[iOutputProcessImageOffs].DataType = sl.Outputs[j].stDataType;
                        // Outputs get iAddByteOffs in addition to the first-bit offset, matching
                        // what was added to the Send BitStart values.
                        config.ProcessImage.Outputs.Variable[iOutputProcessImageOffs].BitOffs = sl.Outputs[j].iBitOffs + iAddByteOffs + PROCESS_IMAGE_FIRST_BIT_OFFSET;
                        config.ProcessImage.Outputs.Variable[iOutputProcessImageOffs].BitSize = sl.Outputs[j].iBitSize;
                        iOutputProcessImageOffs++;
                    }
                }

                // Init commands are copied element by element into a new array of the same length.
                if (sl.initcommands.Count > 0)
                {
                    slave.InitCmds = new EtherCATConfigClass.ECatCmdType[sl.initcommands.Count];
                    for (int j = 0; j < sl.initcommands.Count; j++)
                    {
                        slave.InitCmds[j] = sl.initcommands[j];
                    }
                }

                if (sl.bDCEnable)
                {
                    slave.DC = new EtherCATConfigClass.EtherCATConfigConfigSlaveDC();
                    // Sync0 cycle and shift times are scaled by 1000, while the Sync1 time is
                    // written as already calculated.
                    slave.DC.CycleTime0 = sl.iSync0CycleTime * 1000;
                    slave.DC.CycleTime0Specified = true;
                    slave.DC.CycleTime1 = sl.iCalculatedSync1CycleTime;
                    slave.DC.CycleTime1Specified = true;
                    slave.DC.ShiftTime = sl.iSync0ShiftTime * 1000;
                    slave.DC.ShiftTimeSpecified = true;
                    // Only the first DC slave exported while _bReferenceClockSet is false becomes
                    // the reference clock. The flag is not reset in this method, so it stays set
                    // for later calls.
                    if (!_bReferenceClockSet)
                    {
                        _bReferenceClockSet = true;
                        slave.DC.ReferenceClock = true;
                        slave.DC.ReferenceClockSpecified = true;
                    }
                }

                if (sl.iLastSlave >= 0)
                {
                    int iPrevPhysAddr = -1;
                    EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
                    // The first character of this slave's physics string is compared with the
                    // previous slave's port characters; an empty string makes Substring throw.
                    string stPhys = sl.stPhysics.Substring(0, 1);
                    if (sl.iLastSlave >= 0 && sl.iLastSlave < _arrSlaveData.Count)
                    {
                        EthercatSlaveData slPrev = (EthercatSlaveData)_arrSlaveData[sl.iLastSlave];
                        iPrevPhysAddr = slPrev.iPhysAddr;
                        // An explicit previous port of 2, 3 or 4 maps to B, C or D; any other
                        // value keeps the default B.
                        if (sl.iLastSlavePort >= 0)
                        {
                            switch (sl.iLastSlavePort)
                            {
                                case 2:
                                    prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
                                    break;

                                case 3:
                                    prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.C;
                                    break;

                                case 4:
                                    prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.D;
                                    break;
                            }
                        }
                        else
                        {
                            string stPrevPhysics = slPrev.stPhysics;
                            // Without an explicit port, the previous slave's physics characters
                            // from index 1 on are scanned, and the first one equal to this slave's
                            // first character picks port B, C or D.
                            for (int iPort = 1; iPort < stPrevPhysics.Length; iPort++)
                            {
                                // When this slave's type is "Y", ports whose number (index plus
                                // one) is in the previous slave's liPorts are skipped. Example:
                                // with "YYY" and port 2 listed, index 1 is skipped and index 2
                                // gives C.
                                if (slPrev.liPorts.Contains(iPort + 1) && stPhys == "Y")
                                {
                                    continue;
                                }

                                if (stPrevPhysics.Substring(iPort, 1) == stPhys)
                                {
                                    iPrevPhysAddr = slPrev.iPhysAddr;
                                    switch (iPort)
                                    {
                                        case 1:
                                            prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.B;
                                            break;

                                        case 2:
                                            prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.C;
                                            break;

                                        case 3:
                                            prevPort = EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPortPort.D;
                                            break;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // The physical address is taken as soon as the previous index is in range, so
                    // a previous port, B by default, is written whenever iLastSlave points to a
                    // listed slave.
                    if (iPrevPhysAddr != -1)
                    {
                        slave.PreviousPort = new EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPort[1];
                        slave.PreviousPort[0] = new EtherCATConfigClass.EtherCATConfigConfigSlavePreviousPort();
                        slave.PreviousPort[0].Port = prevPort;
                        slave.PreviousPort[0].Selected = "1";
                        slave.PreviousPort[0].PhysAddr = iPrevPhysAddr;
                        slave.PreviousPort[0].PhysAddrSpecified = true;
                    }
                }
            }

            return retDict;
        }

        /// <summary>
        /// ConfigCC does nothing when _bAutoConfig is set. Otherwise it finds FMMU regions that one
        /// slave uses with access 1 and a later slave uses with access 2 at the same start and
        /// length. bFillCyclicCmd chooses between appending LRW commands at iOffset and only adding
        /// the lengths to iByteSize.
        /// </summary>
        private void ConfigCC(bool bFillCyclicCmd, List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrame> frames, ref int iOffset, ref int iByteSize)
        {
            if (!_bAutoConfig)
            {
                // dwLastPIAdr holds the start of the last region handled in fill mode, so the same
                // region found again right after is skipped. In sizing mode it stays 0, so only a
                // start of 0 is skipped.
                uint dwLastPIAdr = 0;
                
                for (int i = 0; i < _arrSlaveData.Count; i++)
                {
                    EthercatSlaveData sl = (EthercatSlaveData)_arrSlaveData[i];
                    // Only pairs where the access-1 FMMU belongs to an earlier slave than the
                    // access-2 FMMU match, because j always starts after i.
                    for (int j = i + 1; j < _arrSlaveData.Count; j++)
                    {
                        EthercatSlaveData sl_next = (EthercatSlaveData)_arrSlaveData[j];
                        foreach (ETCStructMMUChannel fmmu in sl.liFMMUS)
                        {
                            foreach (ETCStructMMUChannel fmmu_next in sl_next.liFMMUS)
                            {
                                if (fmmu.dwGlobStartAdr == fmmu_next.dwGlobStartAdr && fmmu.uiLength == fmmu_next.uiLength && fmmu.dwGlobStartAdr != dwLastPIAdr && fmmu.byAccess == 1 && fmmu_next.byAccess == 2)
                                {
                                    if (bFillCyclicCmd)
                                    {
                                        List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState> lstCmdState = new List<EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState>();
                                        lstCmdState.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.OP);
                                        lstCmdState.Add(EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmdState.SAFEOP);

                                        EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd cmdLRW = FillCycleFrameCmd(lstCmdState,
                                                    ECatCommands.CMD_LRW,
                                                    fmmu.dwGlobStartAdr, (int)fmmu.uiLength,
                                                    "cyclic cmd", iOffset, iOffset);

                                        // The LRW is left out when frames already hold a command
                                        // with the same code, the same item count, an equal first
                                        // item and an equal Item. The offset still advances by the
                                        // region length either way.
                                        bool add = true;
                                        foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrame f in frames)
                                        {
                                            foreach (EtherCATConfigClass.EtherCATConfigConfigCyclicFrameCmd curCmd in f.Cmd)
                                            {
                                                if (curCmd.Cmd == cmdLRW.Cmd && curCmd.Items.Length == cmdLRW.Items.Length && curCmd.Items.Length > 0 && curCmd.Items[0] == cmdLRW.Items[0] && curCmd.Item.Equals(cmdLRW.Item))
                                                {
                                                    add = false;
                                                    break;
                                                }
                                            }
                                        }
                                        if (add)
                                        {
                                            AddCyclicCmd(cmdLRW, frames);
                                        }

                                        iOffset += (int)fmmu.uiLength;
                                        dwLastPIAdr = fmmu.dwGlobStartAdr;
                                    }
                                    else
                                    {
                                        // In sizing mode each matching pair adds its region length
                                        // in bytes to the process image size.
                                        iByteSize += (int)fmmu.uiLength;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
