/*
 * Builds parts of an EtherCAT network description: the master section (MAC addresses, optional
 * mailbox-state and EoE blocks, and a fixed list of init commands) and each slave's lists of
 * process-data inputs and outputs with their bit offsets. ExportMasterParameters fills config from
 * the master's connector parameters and also sets the _bAutoConfig and _bCustomENIExport fields,
 * and CollectIoChannels reads _bAutoConfig to choose how offsets are placed. CollectIoChannels is
 * called per connector and keeps running state across calls: the input/output offset fields, the
 * first-set flags and the caller's ref bit sizes. The order of those calls therefore decides the
 * image layout. GetIecBitAdress turns a manually assigned IEC direct address into a bit offset
 * used as a starting point.
 */
using System;
using System.Collections.Generic;



using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

using System.Linq;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
	public partial class EtherCATExportXML
    {
        /// <summary>
        /// Does nothing when master is null, so config.Master then stays as it was. Otherwise it
        /// replaces config.Master entirely, fills its Info, adds the optional MailboxStates and EoE
        /// blocks, and ends by storing the init-command list in config.Master.InitCmds.
        /// </summary>
        void ExportMasterParameters(IDeviceObject master, EtherCATConfigClass.EtherCATConfigConfig config)
        {
            if (master != null)
            {
                config.Master = new EtherCATConfigClass.EtherCATConfigConfigMaster();
                config.Master.Info = new EtherCATConfigClass.EtherCATConfigConfigMasterInfo();
                config.Master.Info.Name = master.MetaObject.Name;

                // The two bytes are stored in this exact order in Info.EtherType.
                config.Master.Info.EtherType = new byte[] { 0xa4, 0x88 }; // MasterSpecific ETHERTYPE address
                // Both addresses are assembled from two 32-bit halves read from connector
                // parameters. They are used only if IsValid is true, and otherwise fall back to
                // all-0xff.
                MacAddress source = new MacAddress();
                MacAddress destination = new MacAddress();

                // Every connector is scanned, and no loop exits early. If several connectors carry
                // the same parameter, the last one visited wins, both for the MAC halves and for
                // the two flag fields.
                foreach (IConnector connector in master.Connectors)
                {
                    // An empty value leaves the half unchanged. Text that does not parse as an
                    // unsigned integer makes TryParse output 0, so that half becomes 0 rather than
                    // keeping a previous value.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADR1))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR1).Value;
                        if (value.Length > 0)
                        {
                            uint res;
                            uint.TryParse(value, out res);
                            source.FirstDWord = res;
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADR2))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADR2).Value;
                        if (value.Length > 0)
                        {
                            uint res;
                            uint.TryParse(value, out res);
                            source.SecondDWord = res;
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST1))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST1).Value;
                        if (value.Length > 0)
                        {
                            uint res;
                            uint.TryParse(value, out res);
                            destination.FirstDWord = res;
                        }
                    }

                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MACADRDEST2))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MACADRDEST2).Value;
                        if (value.Length > 0)
                        {
                            uint res;
                            uint.TryParse(value, out res);
                            destination.SecondDWord = res;
                        }
                    }

                    // Any nonzero integer turns auto-configuration on. Text that does not parse
                    // yields 0 and so switches it off. The field is shared with CollectIoChannels,
                    // where it selects running-offset placement over FMMU-based placement.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG).Value;
                        int iAutoConfig;
                        int.TryParse(value, out iAutoConfig);
                        _bAutoConfig = iAutoConfig != 0;
                    }

                    // bool.TryParse writes false into the field when the text is not "true" or
                    // "false", so an unparsable value clears a flag set by an earlier connector.
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CUSTOMENIEXPORT))
                    {
                        string value = connector.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CUSTOMENIEXPORT).Value;
                        bool.TryParse(value, out _bCustomENIExport);
                    }
                }

                // Fallback example: with no MAC parameters at all, both halves keep their
                // defaults, and whether that counts as valid depends on MacAddress.IsValid. If it
                // does not, Source becomes ff-ff-ff-ff-ff-ff.
                if (source.IsValid)
                {
                    config.Master.Info.Source = source.GetMacAddressArray;
                }
                else
                {
                    config.Master.Info.Source = new byte[6] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                }

                if (destination.IsValid)
                {
                    config.Master.Info.Destination = destination.GetMacAddressArray;
                }
                else
                {
                    config.Master.Info.Destination = new byte[6] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
                }

                // The mailbox-state block is written only if the field counting mailbox FMMU
                // slaves is positive. Its start address is the mailbox image start cast to int, so
                // the field must already be filled before this runs.
                if (_iNumberMailboxFMMUSlaves > 0)
                {
                    config.Master.MailboxStates = new EtherCATConfigClass.EtherCATConfigConfigMasterMailboxStates();
                    config.Master.MailboxStates.StartAddr = (int)_uiImageMailboxStartAddress;
                    config.Master.MailboxStates.Count = _iNumberMailboxFMMUSlaves;
                }

                // The EoE block is added only when _uiEoeCount is greater than 1, so a count of
                // exactly 1 produces no block. MaxPorts takes the count and the other two limits
                // are fixed.
                if (_uiEoeCount > 1)
                {
                    config.Master.EoE = new EtherCATConfigClass.EtherCATConfigConfigMasterEoE();
                    config.Master.EoE.MaxMACs = 0;
                    config.Master.EoE.MaxFrames = 120;
                    config.Master.EoE.MaxPorts = (int)_uiEoeCount;
                }

                // The commands are added in a fixed sequence and copied to the array in the same
                // order. Reordering the Add calls changes the order written to the output.
                List<ECatCmdType> initcmds = new List<ECatCmdType>();
                // All commands below are tied to the IP transition except "clear fmmu", which is
                // also attached to PI, BI, SI and OI.
                List<TransitionType> TransitionIP = new List<TransitionType>() { TransitionType.IP };
                ECatCmdType cmd;
                byte[] cmddata;

                cmddata = new byte[] { 0x00, 0x00 };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BRD, 0x0000, 0x0130, cmddata, "read slave count", ECatCmdTypeRequires.cycle, true, 0);
                initcmds.Add(cmd);

                // The same "read slave count" command is queued a second time with the same
                // arguments and cmddata, so the list holds it twice.
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BRD, 0x0000, 0x0130, cmddata, "read slave count", ECatCmdTypeRequires.cycle, true, 0);
                initcmds.Add(cmd);

                cmddata = new byte[] { 0x04, 0x00 };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0200, cmddata, "enable ECAT IRQ", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                cmddata = new byte[] { 0x00, 0x00 };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0010, cmddata, "clear configured addresses", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                // Eight zero bytes are the payload for the register clear at 0x0300.
                cmddata = new byte[8];
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0300, cmddata, "clear crc register", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                // set FMMU[0-15] RAM
                List<TransitionType> TransitionIP_PI_BI_SI_OI = new List<TransitionType>() { TransitionType.IP, TransitionType.PI, TransitionType.BI, TransitionType.SI, TransitionType.OI };
                // This overload receives an integer where the other calls pass a byte array. The
                // comment above gives the register range it covers.
                cmd = FillEcatCmd(TransitionIP_PI_BI_SI_OI, ECatCommands.CMD_BWR, 0x0000, 0x0600, 0x0100, "clear fmmu", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                // set SM[0-7] RAM
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0800, 0x0100, "clear sm", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0910, 0x0020, "clear dc system time", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                //DC_CYCCFG
                cmddata = new byte[] { 0x00 };
                // cmddata is replaced before each call that uses a payload, so each command
                // receives its own array rather than a later overwrite of a shared one.
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0981, cmddata, "clear dc cycle cfg", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                //DC_DIGITALSPEEDCNT
                cmddata = new byte[] { 0x00, 0x10 };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0930, cmddata, "reset dc speed", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                cmddata = new byte[] { 0x00, 0x0C };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0934, cmddata, "configure dc filter", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                cmddata = new byte[] { 0x00 };
                cmd = FillEcatCmd(TransitionIP, ECatCommands.CMD_BWR, 0x0000, 0x0103, cmddata, "disable second physical address", ECatCmdTypeRequires.cycle, true, 3);
                initcmds.Add(cmd);

                // add init-cmds into config-class
                config.Master.InitCmds = new ECatCmdType[initcmds.Count];
                // This copies element by element into an array sized from the list, so
                // InitCmds.Length equals the number of commands added above.
                for (int i = 0; i < initcmds.Count; i++)
                {
                    config.Master.InitCmds[i] = initcmds[i];
                }
            }
        }

        /// <summary>
        /// Returns 0 when the text is not a single direct I/O token or when the scanner reports an
        /// index overflow. For a BIT address the last two indices are read as byte and bit, so
        /// indices 2 and 3 give 2*8+3 = 19. For larger sizes only the last index is scaled by the
        /// element width: BYTE 4 gives 32, WORD 3 gives 48, DWORD 2 gives 64, LWORD 1 gives 64.
        /// </summary>
        private int GetIecBitAdress(string stIecAddress)
        {
            int iBit = 0;
            // The scanner is created only for this one string. The four false flags are passed as
            // they stand.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIecAddress, false, false, false, false);
            IToken t;
            DirectVariableLocation dirLocation = default(DirectVariableLocation);
            DirectVariableSize dirSize = default(DirectVariableSize);
            int[] indices = null;
            bool overflow = false;
            // Match must return a positive result before GetDirectVariable is called, so arbitrary
            // text never reaches the index lookup.
            if (scanner.Match(TokenType.DIRECT_IO, true, out t) > 0)
            {
                scanner.GetDirectVariable(t, out dirLocation, out dirSize, out indices, out overflow);
                if (!overflow)
                {
                    // Any size not listed in the switch leaves iBit at 0.
                    switch (dirSize)
                    {
                        case DirectVariableSize.BIT:
                            iBit = indices[indices.Length - 2] * 8 + indices[indices.Length - 1];
                            break;
                        case DirectVariableSize.BYTE:
                            iBit = indices[indices.Length - 1] * 8;
                            break;
                        case DirectVariableSize.WORD:
                            iBit = indices[indices.Length - 1] * 16;
                            break;
                        case DirectVariableSize.DWORD:
                            iBit = indices[indices.Length - 1] * 32;
                            break;
                        case DirectVariableSize.LWORD:
                            iBit = indices[indices.Length - 1] * 64;
                            break;
                    }
                }
            }

            return iBit;
        }

        private static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            // Delegates to the language model manager using the object's project handle and GUID.
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// Appends this connector's input and output channels to slavedata.Inputs and
        /// slavedata.Outputs, and records task-to-FMMU assignments in slavedata.dictCyclicFmmu.
        /// iInputBitSize and iOutputBitSize are running bit counts for the slave and are advanced
        /// by every channel, including hidden fill bits. The fields _iInputOffset and
        /// _iOutputOffset can be moved here, which changes the offsets of later calls.
        /// </summary>
        internal void CollectIoChannels(IConnector con, EthercatSlaveData slavedata, ETCStructMMUChannel[] fmmus, bool bUseLrdLrw, ref int iInputBitSize, ref int iOutputBitSize)
        {
            // Both counts stay 0 when the parameters are missing or unparsable. In that case the
            // per-channel loops below do nothing.
            int iNumberInputs = 0;
            int iNumberOutputs = 0;

            string value;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFINPUTS))
            {
                value = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFINPUTS).Value;
                int.TryParse(value, out iNumberInputs);
            }

            if (con.HostParameterSet.Contains(ETCConstants.ETC_MAPNUMBEROFOUTPUTS))
            {
                value = con.HostParameterSet.GetParameter(ETCConstants.ETC_MAPNUMBEROFOUTPUTS).Value;
                int.TryParse(value, out iNumberOutputs);
            }

            // Task data is taken from connector parameters only when cycle times are both used and
            // stored in parameters. The other source is _liTasks, read inside the channel loops
            // under the opposite _bCycleTimesInParams condition.
            if (_bCycleTimesInParams && _bUseCycleTimes)
            {
                if (con.HostParameterSet.Contains(ETCConstants.ETC_BUSTASKGUID))
                {
                    value = con.HostParameterSet.GetParameter(ETCConstants.ETC_BUSTASKGUID).Value;
                    try
                    {
                        if (!String.IsNullOrEmpty(value))
                        {
                            // Single quotes are stripped before parsing. A malformed GUID throws
                            // and is swallowed, so _guidBusTask keeps its previous value.
                            _guidBusTask = new Guid(value.Replace("'", ""));
                        }
                    }
                    catch
                    {
                    }
                }

                if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUTASKLIST))
                {
                    value = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUTASKLIST).Value;
                    // Expected shape after stripping quotes: entries separated by ';', each
                    // "guid,index". Entries without exactly two parts are skipped, and a bad GUID
                    // skips only its own entry.
                    string[] stListFTasks = value.Replace("'", "").Split(new char[] { ';' });
                    if (stListFTasks.Length > 0)
                    {
                        for (int i = 0; i < stListFTasks.Length; i++)
                        {
                            string[] stListTGuidIdx = stListFTasks[i].Split(new char[] { ',' });
                            if (stListTGuidIdx.Length == 2)
                            {
                                try
                                {
                                    Guid tGuid = new Guid(stListTGuidIdx[0]);
                                    int iIdx;
                                    int.TryParse(stListTGuidIdx[1], out iIdx);
                                    // The first index seen for a GUID is kept, and later
                                    // duplicates are ignored, including duplicates from other
                                    // connectors since _dictTasks is a field.
                                    if (!_dictTasks.ContainsKey(tGuid))
                                    {
                                        _dictTasks.Add(tGuid, iIdx);
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                if (con.HostParameterSet.Contains(ETCConstants.ETC_FMMUTASKUSAGE))
                {
                    value = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUTASKUSAGE).Value;
                    // Each entry is "guid,addr[,addr...]". Every address is compared with the
                    // physical start of each FMMU channel, and each match is appended to that
                    // task's list. An unparsable address becomes 0 and still takes part in the
                    // comparison.
                    string[] stListFTasks = value.Replace("'", "").Split(new char[] { ';' });
                    if (stListFTasks.Length > 0)
                    {
                        foreach (var s in stListFTasks)
                        {
                            string[] stListTGuidIdx = s.Split(new char[] { ',' });
                            if (stListTGuidIdx.Length >= 2)
                            {
                                try
                                {
                                    Guid tGuid = new Guid(stListTGuidIdx[0]);
                                    for (int j = 1; j < stListTGuidIdx.Length; j++)
                                    {
                                        uint dwAddress;
                                        uint.TryParse(stListTGuidIdx[j], out dwAddress);

                                        foreach (ETCStructMMUChannel fm in fmmus)
                                        {
                                            if (fm.uiPhysStartAdr == dwAddress)
                                            {
                                                if (!slavedata.dictCyclicFmmu.ContainsKey(tGuid))
                                                {
                                                    slavedata.dictCyclicFmmu.Add(tGuid, new List<ETCStructMMUChannel>());
                                                }

                                                // Nothing here prevents the same channel from being
                                                // added twice for one task if addresses repeat.
                                                slavedata.dictCyclicFmmu[tGuid].Add(fm);
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }

            Dictionary<ETCStructMMUChannel, uint> dictChannelInputBitOffset = new Dictionary<ETCStructMMUChannel, uint>();
            // A modular slave whose connector declares no input or output parameters takes its
            // channels from the XML PDO items instead. RX PDOs become outputs and TX PDOs become
            // inputs, each placed at the current offset plus the running bit size.
            if (iNumberInputs == 0 && iNumberOutputs == 0 && slavedata.bIsModularSlave)
            {
                //add xml PDO mappings to input and output
                foreach (PDOITEM pdo in slavedata.pdoitems)
                {
                    foreach (PDOITEMENTRY entry in pdo.Entry)
                    {
                        switch (pdo.Type)
                        {
                            case PDOTYPE.RX:
                                {
                                    EthercatInOutput addPdoInput = new EthercatInOutput();
                                    // Example: _iOutputOffset 64 and iOutputBitSize 16 put this
                                    // entry at bit 80. The running size then grows by the entry's
                                    // size, so the next entry follows directly with no byte
                                    // alignment on this path.
                                    addPdoInput.iBitOffs = _iOutputOffset + iOutputBitSize;
                                    addPdoInput.stName = con.GetDeviceObject().MetaObject.Name + "." + entry.sName;
                                    addPdoInput.iBitSize = (int)entry.uiSize;
                                    addPdoInput.stDataType = entry.sDataType;
                                    slavedata.Outputs.Add(addPdoInput);
                                    iOutputBitSize += addPdoInput.iBitSize;
                                }
                                break;
                            case PDOTYPE.TX:
                                {
                                    EthercatInOutput addPdoOutput = new EthercatInOutput();
                                    addPdoOutput.iBitOffs = _iInputOffset + iInputBitSize;
                                    addPdoOutput.stName = con.GetDeviceObject().MetaObject.Name + "." + entry.sName;
                                    addPdoOutput.iBitSize = (int)entry.uiSize;
                                    addPdoOutput.stDataType = entry.sDataType;
                                    slavedata.Inputs.Add(addPdoOutput);
                                    iInputBitSize += addPdoOutput.iBitSize;
                                }
                                break;
                        }
                    }
                }
            }

            for (int i = 0; i < iNumberInputs; i++)
            {
                // Input parameters are looked up by ETC_INP plus a 1-based index. A missing index
                // is skipped without advancing iInputBitSize.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_INP + i + 1))
                {
                    IParameter para = con.HostParameterSet.GetParameter(ETCConstants.ETC_INP + i + 1);
                    int iNumberBits = (int)para.GetBitSize();

                    // With per-task messages and cycle times taken from _liTasks, every FMMU input
                    // channel that fully contains this parameter's bit range is added to each task
                    // that uses the parameter.
                    if (_bMessagesPerTask && _bUseCycleTimes && !_bCycleTimesInParams && _liTasks != null)
                    {
                        foreach (IIOTaskUsage usage in _liTasks)
                        {
                            if (usage.Parameter.Id == para.Id)
                            {
                                UInt32 dwPin = 0;
                                foreach (ETCStructMMUChannel fm in fmmus)
                                {
                                    if (fm.byAccess == 1)
                                    {
                                        // Channels whose physical start lies from 0x0800 up to
                                        // 0x08FF are left out of this scan. They also do not
                                        // advance dwPin, so the bit windows of the remaining
                                        // channels are packed back to back.
                                        if (fm.uiPhysStartAdr >= 0x0900 || fm.uiPhysStartAdr < 0x0800)
                                        {
                                            UInt32 dwStart = dwPin + fm.byStartBit;
                                            // Window math example: start bit 0, end bit 7, length
                                            // 2 bytes gives dwEnd = 0 + 8 + 7 - 0 + 1 = 16,
                                            // covering bits 0 to 15. The next channel's window
                                            // then starts at 16 plus its own start bit.
                                            UInt32 dwEnd = dwStart + (fm.uiLength - 1) * 8 + fm.byEndBit - fm.byStartBit + 1;

                                            // The parameter matches only if it fits entirely
                                            // inside the window. A range that crosses two channels
                                            // matches neither.
                                            if (iInputBitSize >= dwStart && iInputBitSize + iNumberBits <= dwEnd)
                                            {
                                                foreach (ITaskInfo task in usage.UsedTasks)
                                                {
                                                    if (!slavedata.dictCyclicFmmu.ContainsKey(task.TaskGuid))
                                                    {
                                                        slavedata.dictCyclicFmmu.Add(task.TaskGuid, new List<ETCStructMMUChannel>());
                                                    }

                                                    slavedata.dictCyclicFmmu[task.TaskGuid].Add(fm);
                                                }
                                            }

                                            dwPin = dwEnd;
                                        }
                                    }
                                }
                            }
                        }
                    }



                    // For the first input only, and only with auto-configuration on, LRW off and a
                    // manual IEC address that is not ignored, the input offset jumps to that
                    // address. For example, %IB4 sets it to bit 32.
                    if (!_bMasterUseLRW && _bAutoConfig && i == 0 && !((IDataElement)para).IoMapping.AutomaticIecAddress && !_bIgnoreManualAdress)
                    {
                        _iInputOffset = GetIecBitAdress(((IDataElement)para).IoMapping.IecAddress);
                    }

                    // _bFirstInputSet is a field, so _iInputStartOffset records the offset of the
                    // first input across all connectors, not per connector.
                    if (!_bFirstInputSet && !_bMasterUseLRW)
                    {
                        _bFirstInputSet = true;
                        _iInputStartOffset = _iInputOffset;
                    }

                    // Byte-multiple channels start on a byte boundary. Both the running size and
                    // the offset are rounded up, so 13 becomes 16, while 16 stays 16.
                    if (iNumberBits % 8 == 0)
                    {
                        iInputBitSize = (iInputBitSize + 7) / 8 * 8;
                        _iInputOffset = (_iInputOffset + 7) / 8 * 8;

                        // When the master uses LRW but this slave does not use LRD/LRW, inputs and
                        // outputs share one position. Both offsets are raised to the larger value,
                        // so input 40 and output 24 both become 40.
                        if (_bMasterUseLRW && !bUseLrdLrw)
                        {
                            if (_iInputOffset > _iOutputOffset)
                            {
                                _iOutputOffset = _iInputOffset;
                            }
                            else
                            {
                                _iInputOffset = _iOutputOffset;
                            }
                        }
                    }

                    // Channels named "---" or with an empty name are fill bits. They are listed
                    // only when _bIncludeFillBitsInENI is set, but their size is always added so
                    // later channels keep their positions.
                    if (_bIncludeFillBitsInENI || (((IDataElement)para).VisibleName != "---" && ((IDataElement)para).VisibleName != ""))
                    {
                        EthercatInOutput addInput = new EthercatInOutput();
                        addInput.stName = slavedata.stName + "." + ((IDataElement)para).VisibleName;

                        // The data type is the element's own base type, or else an array built
                        // from its sub-elements. For example, four BYTE sub-elements give "ARRAY
                        // [0..3] OF BYTE". If neither case applies, stDataType is left at its
                        // default.
                        if (para is IDataElement2 && (para as IDataElement2).HasBaseType)
                        {
                            addInput.stDataType = ((IDataElement)para).BaseType;
                        }
                        else if (((IDataElement)para).HasSubElements && ((IDataElement)para).SubElements.Count > 0 && ((IDataElement)para).SubElements[0] is IDataElement2 && (((IDataElement)para).SubElements[0] as IDataElement2).HasBaseType)
                        {
                            addInput.stDataType = string.Format("ARRAY [0..{0}] OF {1}", ((IDataElement)para).SubElements.Count - 1, ((IDataElement)para).SubElements[0].BaseType);
                        }

                        addInput.iBitSize = iNumberBits;

                        // Without auto-configuration the offset comes from the FMMU channel that
                        // contains the channel's bit range. It is the channel's distance from the
                        // image start in bits, plus its start bit, plus the bits already placed in
                        // that channel by this call.
                        if (!_bAutoConfig)     //calculate the bit offset with the usable bits
                        {
                            UInt32 dwPin = 0;
                            foreach (ETCStructMMUChannel fm in fmmus)
                            {
                                // Only input channels whose global start is at or above the input
                                // image start are counted, and the window position advances only
                                // over those channels.
                                if (fm.byAccess == 1 && fm.dwGlobStartAdr >= _uiImageInStartAddress)
                                {
                                    UInt32 dwStart = dwPin + fm.byStartBit;
                                    UInt32 dwEnd = dwStart + (fm.uiLength - 1) * 8 + fm.byEndBit - fm.byStartBit + 1;
                                    if (iInputBitSize >= dwStart && iInputBitSize + iNumberBits <= dwEnd)
                                    {
                                        UInt32 dwBitOffs = 0;
                                        // dwBitOffs stays 0 for the first hit in a channel. The
                                        // dictionary is local to this call, so the per-channel
                                        // fill restarts for each connector.
                                        dictChannelInputBitOffset.TryGetValue(fm, out dwBitOffs);

                                        // The non-short-circuit | gives the same result as ||
                                        // here. With LRW on and no LRD/LRW for this slave, the
                                        // offset is measured from the output image start, matching
                                        // the shared-offset handling above.
                                        if (!_bMasterUseLRW | bUseLrdLrw)
                                        {
                                            // Example: global start 0x1004, image start 0x1000,
                                            // start bit 0 and 8 bits already used give (4*8) + 0 +
                                            // 8 = 40.
                                            addInput.iBitOffs = (int)(fm.dwGlobStartAdr - _uiImageInStartAddress) * 8 + fm.byStartBit + (int)dwBitOffs;
                                        }
                                        else
                                        {
                                            addInput.iBitOffs = (int)(fm.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + fm.byStartBit + (int)dwBitOffs;
                                        }
                                        dictChannelInputBitOffset[fm] = (uint)(dwBitOffs + iNumberBits);
                                    }
                                    // If no channel window contains the range, iBitOffs keeps its
                                    // default.
                                    dwPin = dwEnd;
                                }
                            }
                        }
                        else
                        {
                            // With auto-configuration the offset is simply the current input
                            // offset plus the running bit size. For example, 32 + 16 gives 48.
                            addInput.iBitOffs = _iInputOffset + iInputBitSize;
                        }

                        iInputBitSize += iNumberBits;
                        slavedata.Inputs.Add(addInput);
                    }
                    else
                    {
                        iInputBitSize += iNumberBits;
                    }
                }
            }

            Dictionary<ETCStructMMUChannel, uint> dictChannelOutputBitOffset = new Dictionary<ETCStructMMUChannel, uint>();
            // Outputs follow the same steps as inputs, with these differences: channels with
            // byAccess 2 are used, no physical-address range is skipped in the task scan, and the
            // placement loop does not filter on the image start address.
            for (int i = 0; i < iNumberOutputs; i++)
            {
                // Output parameters are looked up by ETC_OUT plus a 1-based index. A missing index
                // is skipped without advancing iOutputBitSize.
                if (con.HostParameterSet.Contains(ETCConstants.ETC_OUT + i + 1))
                {
                    IParameter para = con.HostParameterSet.GetParameter(ETCConstants.ETC_OUT + i + 1);
                    int iNumberBits = (int)para.GetBitSize();

                    if (_bMessagesPerTask && _bUseCycleTimes && !_bCycleTimesInParams && _liTasks != null)
                    {
                        foreach (IIOTaskUsage usage in _liTasks)
                        {
                            if (usage.Parameter.Id == para.Id)
                            {
                                UInt32 dwPin = 0;
                                foreach (ETCStructMMUChannel fm in fmmus)
                                {
                                    if (fm.byAccess == 2)
                                    {
                                        UInt32 dwStart = dwPin + fm.byStartBit;
                                        UInt32 dwEnd = dwStart + (fm.uiLength - 1) * 8 + fm.byEndBit - fm.byStartBit + 1;
                                        if (iOutputBitSize >= dwStart && iOutputBitSize + iNumberBits <= dwEnd)
                                        {
                                            foreach (ITaskInfo task in usage.UsedTasks)
                                            {
                                                if (!slavedata.dictCyclicFmmu.ContainsKey(task.TaskGuid))
                                                {
                                                    slavedata.dictCyclicFmmu.Add(task.TaskGuid, new List<ETCStructMMUChannel>());
                                                }

                                                slavedata.dictCyclicFmmu[task.TaskGuid].Add(fm);
                                            }
                                        }

                                        dwPin = dwEnd;
                                    }
                                }
                            }
                        }
                    }

                    // The first output can be moved to its manual IEC address under the same
                    // conditions as the first input. Only _iOutputOffset changes.
                    if (!_bMasterUseLRW && _bAutoConfig && i == 0 && !((IDataElement)para).IoMapping.AutomaticIecAddress && !_bIgnoreManualAdress)
                    {
                        _iOutputOffset = GetIecBitAdress(((IDataElement)para).IoMapping.IecAddress);
                    }

                    if (!_bFirstOutputSet && !_bMasterUseLRW)
                    {
                        _bFirstOutputSet = true;
                        _iOutputStartOffset = _iOutputOffset;
                    }

                    if (iNumberBits % 8 == 0)
                    {
                        iOutputBitSize = (iOutputBitSize + 7) / 8 * 8;
                        _iOutputOffset = (_iOutputOffset + 7) / 8 * 8;

                        // This shares one position the same way as the input path, so placing an
                        // output can also move _iInputOffset forward for later inputs.
                        if (_bMasterUseLRW && !bUseLrdLrw)
                        {
                            if (_iInputOffset > _iOutputOffset)
                            {
                                _iOutputOffset = _iInputOffset;
                            }
                            else
                            {
                                _iInputOffset = _iOutputOffset;
                            }
                        }
                    }

                    if (_bIncludeFillBitsInENI || (((IDataElement)para).VisibleName != "---" && ((IDataElement)para).VisibleName != ""))
                    {
                        EthercatInOutput addOutput = new EthercatInOutput();
                        addOutput.stName = slavedata.stName + "." + ((IDataElement)para).VisibleName;

                        if (para is IDataElement2 && (para as IDataElement2).HasBaseType)
                        {
                            addOutput.stDataType = ((IDataElement)para).BaseType;
                        }
                        else if (((IDataElement)para).HasSubElements && ((IDataElement)para).SubElements.Count > 0 && ((IDataElement)para).SubElements[0] is IDataElement2 && (((IDataElement)para).SubElements[0] as IDataElement2).HasBaseType)
                        {
                            addOutput.stDataType = string.Format("ARRAY [0..{0}] OF {1}", ((IDataElement)para).SubElements.Count - 1, ((IDataElement)para).SubElements[0].BaseType);
                        }

                        addOutput.iBitSize = iNumberBits;

                        if (!_bAutoConfig)     //calculate the bit offset with the usable bits
                        {
                            UInt32 dwPin = 0;
                            foreach (ETCStructMMUChannel fm in fmmus)
                            {
                                if (fm.byAccess == 2)
                                {
                                    UInt32 dwStart = dwPin + fm.byStartBit;
                                    UInt32 dwEnd = dwStart + (fm.uiLength - 1) * 8 + fm.byEndBit - fm.byStartBit + 1;
                                    if (iOutputBitSize >= dwStart && iOutputBitSize + iNumberBits <= dwEnd)
                                    {
                                        UInt32 dwBitOffs = 0;
                                        dictChannelOutputBitOffset.TryGetValue(fm, out dwBitOffs);


                                        // The offset is always measured from the output image
                                        // start. Example: global start 0x2002, image start 0x2000,
                                        // start bit 3 and nothing placed yet give 16 + 3 + 0 = 19.
                                        addOutput.iBitOffs = (int)(fm.dwGlobStartAdr - _uiImageOutStartAddress) * 8 + fm.byStartBit + (int)dwBitOffs;
                                        dictChannelOutputBitOffset[fm] = (uint)(dwBitOffs + iNumberBits);
                                    }
                                    dwPin = dwEnd;
                                }
                            }
                        }
                        else
                        {
                            // Auto-configured placement: current output offset plus the running
                            // output bit size.
                            addOutput.iBitOffs = _iOutputOffset + iOutputBitSize;
                        }

                        iOutputBitSize += iNumberBits;
                        slavedata.Outputs.Add(addOutput);
                    }
                    else
                    {
                        // Hidden fill bits still consume their width, so the next output lands
                        // after them.
                        iOutputBitSize += iNumberBits;
                    }
                }
            }
        }
    }
}
