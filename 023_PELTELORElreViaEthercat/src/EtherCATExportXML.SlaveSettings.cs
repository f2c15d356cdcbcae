/*
 * Turns one configured slave device into an EthercatSlaveData record and appends it to
 * _arrSlaveData. GetSlaveSettings reads the slave's host parameters, PDOs, sync managers and
 * FMMUs. It then builds the process-data, mailbox and protocol sections, the ordered init commands
 * with their transitions, the FMMU mappings into the master's process image and the cyclic
 * commands per bus task. It shares running state with the rest of the class: input, output and
 * mailbox bit offsets, the mailbox image base, the DC flag, the EoE counter and a cache of file
 * helpers. Each call advances those offsets, so call order fixes where each slave lands in the
 * image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Ethercat.EtherCATConfigClass;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
	{
		/// <summary>
		/// iSlaveIndex drives the auto-config addresses, and iSyncUnit and iPort are stored as
		/// given. The results are the record added to _arrSlaveData and changes to class fields. A
		/// device with a namespace that is missing from the repository throws before any of these
		/// happen.
		/// </summary>
		internal void GetSlaveSettings(IDeviceObject slave, int iSlaveIndex, int iSyncUnit, int iPort)
        {
            // A null slave adds no record and leaves every class field unchanged.
            if (slave != null)
            {
                if (slave.Namespace != Guid.Empty)
                {
                    // Devices with a namespace must be installed in the repository. Otherwise the
                    // export stops with an exception before any data is collected.
                    if (APEnvironment.DeviceRepository.GetDevice(slave.DeviceIdentification) == null)
                    {
                        throw new ApplicationException(Ethercat.Strings.ErrorExportNotInstalledDevDesc);
                    }
                }

                // data collects everything for this slave. Both exits further down, the early one
                // for a disabled slave and the normal end, add it to _arrSlaveData.
                EthercatSlaveData data = new EthercatSlaveData();
                data.nIndex = iSlaveIndex;

                foreach (IConnector connector in slave.Connectors)
                {
                    if (connector.ConnectorRole == ConnectorRole.Child)
                    {
                        uint start, end;
                        (connector as IIoProvider).GetModuleAddress(out start, out end);
                        // If there are several child connectors, the last one determines
                        // uiInstance.
                        data.uiInstance = end;
                    }
                }

                // data.iLastSlavePort keeps the caller's port here. The later loop reuses iPort
                // for parsed port numbers, which does not change this field.
                data.objectGuid = slave.MetaObject.ObjectGuid;
                data.stName = slave.MetaObject.Name;
                data.iSyncUnit = iSyncUnit;
                data.iLastSlavePort = iPort;
                // Default transition timeouts. Each one is replaced only when its parameter
                // exists, and a failed parse sets it to 0.
                int iSDOtimeout = 0, iINIT2PREOP = 10000, iPREOP2SAFEOP = 3000, iSAFEOP2OP = 5000, iOP2SAFEOP = 200;
                // Each watchdog value has a flag that records whether its parameter exists. The
                // flag, not the value, decides whether a register write is produced near the end,
                // so a present but unparsable value still writes 0.
                bool bRegReadErrors = false;
                int iRegReadErrors = 0;
                bool bRegInvalidFrames = false;
                int iRegInvalidFrames = 0;
                bool bRegFwdError = false;
                int iRegFwdError = 0;
                // These three flags steer the generated CoE commands. Assign rewrites each sync
                // manager's PDO list, config rewrites the entries of changeable PDOs, and complete
                // writes each object in one command instead of subindex by subindex.
                bool bPDOassign = false;
                bool bPDOconfig = false;
                bool bComplete = false;
                // Each check flag adds an EEPROM read request and compare pair to the init
                // commands. byRev picks one of six revision comparison modes, and any other value
                // adds nothing even though the check is on.
                bool bCheckVendor = false;
                bool bCheckProduct = false;
                bool bCheckRev = false;
                byte byRev = 0;
                // Read from ETC_USELRDLWR. When true, the LRW handling is bypassed for this slave:
                // offsets are not equalised, outputs use the output image start, and cyclic
                // commands are LRD or LWR.
                bool bIgnoreVirtual = false;
                // PDOlist receives the PDOs loaded from the slave connector and becomes
                // data.pdoitems. It stays empty for a disabled slave.
                LoadSavePDOData pdoData = new LoadSavePDOData();
                ArrayList PDOlist = new ArrayList();
                // Both stay null unless an enabled slave reports at least one sync manager or
                // FMMU, and every later section that reads them checks for null first.
                ETCStructSyncChannel[] smInfo = null;
                ETCStructMMUChannel[] fmmuInfo = null;
                // Bit sizes of this slave's inputs and outputs. They are passed by ref into
                // CollectIoChannels, and for modular slaves the FMMU loop overwrites them again.
                int iInputBitSize = 0;
                int iOutputBitSize = 0;
                // These snapshots of the class-wide offsets are moved forward by this slave's
                // sizes and written back at the end. The FMMU loop in between also advances the
                // class fields directly, and the write-back overrides that.
                int iInputOffset = _iInputOffset;
                int iOutputOffset = _iOutputOffset;
                // EoE settings. The IP address and subnet mask start as null and are copied into
                // the frame only when set. The gateway and DNS server start as four zero bytes,
                // which the EoE block treats as not configured.
                bool bUseEoE = false;
                MacAddress stMacAddress = new MacAddress();
                bool bEoEports = false;
                byte[] aIPAddress = null;
                byte[] aSubnetMask = null;
                byte[] aDefaultGateway = new byte[4];
                byte[] aDNSServer = new byte[4];
                string stDNSName = string.Empty;
                // Per-module bit sizes for modular slaves. They stay null when their parameters
                // are missing, and then the list-based collection is skipped.
                LList<uint> llInputOffsets = null;
                LList<uint> llOutputOffsets = null;
                // One converter is fetched per call and used for every IEC value parsed below.
                PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC converterFromIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // Every connector is visited. A port number is collected from any connector that
                // has one, so data.liPorts can hold several entries.
                foreach (IConnector connector in slave.Connectors)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_PORTNUMBER))
                    {
                        IParameter portParameter = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER);
                        if (portParameter != null && string.IsNullOrEmpty(portParameter.Value) == false)
                        {
                            // iPort is a parameter here and is overwritten by each port number
                            // parsed. A failed parse sets it to 0, and that 0 is still added.
                            Int32.TryParse(portParameter.Value, out iPort);
                            data.liPorts.Add(iPort);
                        }
                    }

                    // All other values come only from slave-type connectors. With several such
                    // connectors, a later one overwrites values parsed from an earlier one, while
                    // data.liFMMUS is appended to.
                    if (connector.ModuleType == (ETCConstants.SLAVE_TYPE))
                    {
                        // Connectors of the slave type that carry no host parameters are skipped
                        // entirely, including PDO loading.
                        if (connector.HostParameterSet.Count == 0)
                            continue;
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_VENDORIDSLAVE))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_VENDORIDSLAVE).Value;
                            // ConvertToUInt32 sets its out value to 0 before parsing, so an
                            // unparsable vendor ID leaves data.uiVendorID at 0 rather than at an
                            // earlier value. The product code, serial and revision reads below
                            // behave the same way.
                            ConvertHelper.ConvertToUInt32(converterFromIEC, value, out data.uiVendorID);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKVENDORID))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_CHECKVENDORID).Value;
                            // bool.TryParse accepts True or False in any letter case and yields
                            // false for anything else, including "1". The other plain bool
                            // parameters follow this rule. Only the DC, sync and modular flags
                            // also accept "1".
                            bool.TryParse(value, out bCheckVendor);
                        }

                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PRODUCTCODESLAVE).Value;
                            ConvertHelper.ConvertToUInt32(converterFromIEC, value, out data.uiProductCode);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKPRODUCTID))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_CHECKPRODUCTID).Value;
                            bool.TryParse(value, out bCheckProduct);
                        }
                        // The revision check is switched on merely by the parameter being present.
                        // Its value selects the comparison mode, and an unparsable value gives
                        // mode 0.
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_CHECKREVISIONNBR))
                        {
                            bCheckRev = true;
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_CHECKREVISIONNBR).Value;
                            byte.TryParse(value, out byRev);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_SERIALOFSLAVE))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_SERIALOFSLAVE).Value;
                            ConvertHelper.ConvertToUInt32(converterFromIEC, value, out data.uiSerialNo);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_REVNUMBEROFSLAVE).Value;
                            ConvertHelper.ConvertToUInt32(converterFromIEC, value, out data.uiRevisionNo);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_AUTOINCPARAADR))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_AUTOINCPARAADR).Value;
                            uint iValue;
                            // Parsed unsigned and cast to int, so text such as "-3" fails and
                            // gives 0, and a value above int.MaxValue becomes negative.
                            // Auto-config later replaces this value in any case.
                            uint.TryParse(value, out iValue);
                            data.iAutoIncAddr = (int)iValue;
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PHYSADRPARAADR).Value;
                            Int32.TryParse(value, out data.iPhysAddr);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_USELRDLWR))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_USELRDLWR).Value;
                            bool.TryParse(value, out bIgnoreVirtual);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_SDOTIMEOUT))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_SDOTIMEOUT).Value;
                            // The SDO timeout defaults to 0 and is passed to every CoE and
                            // QuameVik init command built below.
                            Int32.TryParse(value, out iSDOtimeout);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PDOASSIGN))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOASSIGN).Value;
                            bool.TryParse(value, out bPDOassign);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PDOCONFIG))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PDOCONFIG).Value;
                            bool.TryParse(value, out bPDOconfig);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_COMPLETEACCESS))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_COMPLETEACCESS).Value;
                            bool.TryParse(value, out bComplete);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_INITPREOPTIMEOUT))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_INITPREOPTIMEOUT).Value;
                            // Used as the timeout of the INIT check on INIT to PREOP and INIT to
                            // BOOT, and of the PREOP and BOOT state checks.
                            Int32.TryParse(value, out iINIT2PREOP);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_PREOPOPTIMEOUT))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_PREOPOPTIMEOUT).Value;
                            // Used for the PREOP to SAFEOP state check and also for the SAFEOP to
                            // OP check.
                            Int32.TryParse(value, out iPREOP2SAFEOP);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_BACKTOINITTIMEOUT))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_BACKTOINITTIMEOUT).Value;
                            // Despite the variable name, this value is the timeout of the checks
                            // that wait for INIT. The BOOT to INIT check doubles it.
                            Int32.TryParse(value, out iSAFEOP2OP);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_BACKTOSAFEOPTIMEOUT))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_BACKTOSAFEOPTIMEOUT).Value;
                            // Used only for the OP to SAFEOP state check.
                            Int32.TryParse(value, out iOP2SAFEOP);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0400))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_WATCHDOG_REG0400).Value;
                            // Unlike the timeouts, the watchdog values are read through the IEC
                            // converter. A failed conversion leaves 0 from ConvertToInt32's reset.
                            ConvertHelper.ConvertToInt32(converterFromIEC, value, out iRegReadErrors);
                            bRegReadErrors = true;
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0410))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_WATCHDOG_REG0410).Value;
                            ConvertHelper.ConvertToInt32(converterFromIEC, value, out iRegInvalidFrames);
                            bRegInvalidFrames = true;
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_WATCHDOG_REG0420))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_WATCHDOG_REG0420).Value;
                            ConvertHelper.ConvertToInt32(converterFromIEC, value, out iRegFwdError);
                            bRegFwdError = true;
                        }

                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_ENABLE))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_ENABLE).Value;
                            // DC and sync enables accept either "true"/"false" or "1". Anything
                            // else is false.
                            if (!bool.TryParse(value, out data.bDCEnable))
                            {
                                data.bDCEnable = (value == "1") ? true : false;
                            }
                            if (data.bDCEnable)
                            {
                                // Distributed clocks are flagged for the whole export as soon as
                                // any slave enables them. This flag is never cleared here.
                                _bDCEnable = true;
                            }
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_ENABLE_SYNC0))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_ENABLE_SYNC0).Value;
                            if (!bool.TryParse(value, out data.bSync0Enable))
                            {
                                data.bSync0Enable = (value == "1") ? true : false;
                            }
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_ENABLE_SYNC1))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_ENABLE_SYNC1).Value;
                            if (!bool.TryParse(value, out data.bSync1Enable))
                            {
                                data.bSync1Enable = (value == "1") ? true : false;
                            }
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0CYCLETIME))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_SYNC0CYCLETIME).Value;
                            // An unparsable Sync0 cycle gives 0, and the DC calculation then skips
                            // the Sync1 period and writes a zero cycle time.
                            Int32.TryParse(value, out data.iSync0CycleTime);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC0SHIFTTIME))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_SYNC0SHIFTTIME).Value;
                            uint iValue;
                            // Shift times are parsed unsigned and cast to int, so negative text
                            // gives 0 and very large values wrap negative.
                            UInt32.TryParse(value, out iValue);
                            data.iSync0ShiftTime = (int)iValue;
                        }
                        // This condition only works because ETC_ENABLE_SYNC1 is parsed earlier in
                        // the same pass. Moving it below this block would read a stale
                        // bSync1Enable.
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1CYCLETIME) && data.bSync1Enable == true)
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_SYNC1CYCLETIME).Value;
                            Int32.TryParse(value, out data.iSync1CycleTime);
                        }
                        else
                        {
                            // When Sync1 is disabled, or no Sync1 cycle is configured, the Sync1
                            // cycle copies Sync0. In the DC calculation below this gives a ratio
                            // of 1, so the Sync1 period term is 0 and only the shift remains.
                            data.iSync1CycleTime = data.iSync0CycleTime;
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_DC_SYNC1SHIFTTIME))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_SYNC1SHIFTTIME).Value;
                            uint iValue;
                            UInt32.TryParse(value, out iValue);
                            data.iSync1ShiftTime = (int)iValue;
                        }
                        if(connector.HostParameterSet.Contains(ETCConstants.ETC_DC_CYCLICUNITCONTROL))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_DC_CYCLICUNITCONTROL).Value;
                            // byte.TryParse yields 0 for anything outside 0..255, so the cyclic
                            // unit control byte written later is then 0.
                            byte.TryParse(value, out data.byCyclicUnitControl);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_EEPROMBOOTSTRAP))
                        {
                            string value = connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_EEPROMBOOTSTRAP).Value;
                            // Kept as raw bytes. The mailbox bootstrap section and the bootstrap
                            // sync manager writes use it only when it has at least 8 bytes.
                            data.byEEprom = PrmDataUtil.ConvertStringToArray(value, 0);
                        }
                        // The literal parameter id 1001 marks a modular slave and is read as a
                        // bool or as "1".
                        if (connector.HostParameterSet.Contains(1001L))
                        {
                            string value = connector.HostParameterSet.GetParameter(1001L).Value;
                            if (bool.TryParse(value, out data.bIsModularSlave) == false)
                            {
                                data.bIsModularSlave = (value == "1") ? true : false;
                            }
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_MDPINPUTSOFFSET))
                        {
                            // ConvertStringArray drops entries that fail to parse, so later
                            // entries move to lower indices in the module loop below.
                            llInputOffsets = ConvertHelper.ConvertStringArray(connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_MDPINPUTSOFFSET).Value);
                        }
                        if (connector.HostParameterSet.Contains(ETCConstants.ETC_MDPOUTPUTSOFFSET))
                        {
                            llOutputOffsets = ConvertHelper.ConvertStringArray(connector.HostParameterSet.GetParameter((long)ETCConstants.ETC_MDPOUTPUTSOFFSET).Value);
                        }

                        // A disabled slave skips PDO, sync manager, FMMU and mailbox parameter
                        // loading, so every later section sees null or empty inputs for it.
                        if (slave.Disable == false)
                        {
                            // The same PDOlist instance is passed for every enabled slave-type
                            // connector and assigned to data.pdoitems.
                            pdoData.LoadDataFromConfig(PDOlist, connector);
                            data.pdoitems = PDOlist;


                            // smInfo is replaced for each connector that has sync managers, so
                            // only the last one is used. fmmuInfo also keeps only the last
                            // connector's array, but data.liFMMUS gathers all of them, and the
                            // FMMU clear commands at the end iterate over data.liFMMUS.
                            if (SyncManager.GetNumberofSyncManagers(connector) > 0)
                            {
                                smInfo = SyncManager.GetSyncManagersFromDevice(connector);
                            }
                            if (FMMU.GetNumberofFMMUs(connector) > 0)
                            {
                                fmmuInfo = FMMU.GetFMMUsFromDevice(connector);
                                data.liFMMUS.AddRange(fmmuInfo);
                            }

                            // Before mapping, both running offsets are raised to the larger one,
                            // so under LRW this slave's inputs and outputs start at the same
                            // logical bit.
                            if(_bAutoConfig && _bMasterUseLRW && bIgnoreVirtual == false)
                            {
                                if(_iInputOffset > _iOutputOffset)
                                {
                                    _iOutputOffset = _iInputOffset;
                                }
                                else
                                {
                                    _iInputOffset = _iOutputOffset;
                                }
                               
                            }
                            // With the newer modular configuration, bit sizes come from the
                            // per-module offset lists. Entry 0 belongs to the slave itself, and
                            // entries 1 and above belong to the modules in child order. A module
                            // without a matching list entry still advances the index, so later
                            // modules keep their positions.
                            if (_bNewMDPConfig && data.bIsModularSlave)
                            {
                                // Entry 0 is used only when both lists exist and are non-empty.
                                // Otherwise the slave's own channels are not collected, but
                                // modules still are when their entries exist.
                                if (llInputOffsets != null && llOutputOffsets != null && llInputOffsets.Count > 0 && llOutputOffsets.Count > 0)
                                {
                                    iInputBitSize = (int)llInputOffsets[0];
                                    iOutputBitSize = (int)llOutputOffsets[0];
                                    // CollectIoChannels gets the sizes by ref, together with the
                                    // FMMUs and the LRW bypass flag, and may change them.
                                    CollectIoChannels(connector, data, fmmuInfo, bIgnoreVirtual, ref iInputBitSize, ref iOutputBitSize);
                                }
                                int lIndex = 1;
                                // Only grandchildren that hang below a MODULE_TYPE_PARENT child
                                // and are typed MODULE_TYPE count as modules. Other children
                                // neither collect channels nor advance lIndex.
                                foreach (IIoProvider ioProvider in  (connector as IIoProvider).Children)
                                {
                                    if (ioProvider.TypeId == ETCConstants.MODULE_TYPE_PARENT)
                                    {
                                        foreach (IIoProvider module in ioProvider.Children)
                                        {
                                            if (module.TypeId == ETCConstants.MODULE_TYPE)
                                            {
                                                if (llInputOffsets != null && llOutputOffsets != null && llInputOffsets.Count > lIndex && llOutputOffsets.Count > lIndex)
                                                {
                                                    iInputBitSize = (int)llInputOffsets[lIndex];
                                                    iOutputBitSize = (int)llOutputOffsets[lIndex];
                                                    CollectIoChannels(module as IConnector, data, fmmuInfo, bIgnoreVirtual, ref iInputBitSize, ref iOutputBitSize);
                                                }
                                                lIndex++;
                                            }
                                        }
                                    }
                                }
                                // After collecting channels, the bit sizes are recomputed from the
                                // FMMU windows, which replaces the list values for the sizes
                                // stored on the slave.
                                if (fmmuInfo != null)
                                {
                                    iInputBitSize = 0;
                                    iOutputBitSize = 0;
                                    foreach (ETCStructMMUChannel f in fmmuInfo)
                                    {
                                        // Only process-data FMMUs are counted here. The
                                        // mailbox-state range 0x800..0x8FF is skipped, and the
                                        // FMMU loop further down uses the same split.
                                        if (f.uiPhysStartAdr >= 0x900 || f.uiPhysStartAdr < 0x800)
                                        {
                                            // Same bit-length formula as the FMMU setup below.
                                            // Windows in 0x800..0x8FF are left out because they
                                            // carry mailbox state, not process data.
                                            UInt32 iLength = (UInt32)(((f.uiLength - 1) * 8) + ((f.byEndBit - f.byStartBit) + 1));
                                            // Access 2 counts as output and 1 as input, the same
                                            // mapping the FMMU setup below uses for slave outputs
                                            // and inputs.
                                            if (f.byAccess == 2)
                                            {
                                                iOutputBitSize += (int)iLength;
                                            }
                                            if (f.byAccess == 1)
                                            {
                                                iInputBitSize += (int)iLength;
                                            }
                                        }
                                    }
                                    data.iInputBitSize = iInputBitSize;
                                    data.iOutputBitSize = iOutputBitSize;
                                    // Local end offsets: the class-wide start plus this slave's
                                    // size, written back to the class fields at the end. When
                                    // fmmuInfo is null in this branch, the data sizes stay unset
                                    // and the offsets keep their snapshot values, so the slave
                                    // takes no image space.
                                    iInputOffset = _iInputOffset + iInputBitSize;
                                    iOutputOffset = _iOutputOffset + iOutputBitSize;
                                }
                            }
                            else
                            {
                                // For a non-modular slave the output size starts from zero. Input
                                // size is not reset here, but it is still at its initial 0 at this
                                // point.
                                if (!data.bIsModularSlave)
                                {
                                    iOutputBitSize = 0;
                                }
                                // Channels of the whole slave are collected in one call, starting
                                // from the current sizes.
                                CollectIoChannels(connector, data, fmmuInfo, bIgnoreVirtual, ref iInputBitSize, ref iOutputBitSize);
                                data.iInputBitSize = iInputBitSize;
                                data.iOutputBitSize = iOutputBitSize;
                                iInputOffset = _iInputOffset + iInputBitSize;
                                iOutputOffset = _iOutputOffset + iOutputBitSize;
                            }

                            IParameter par = null;
                            // EoE is off unless its parameter exists and parses as true. When it
                            // is off, no address parameter is read and bEoEports stays false, so
                            // no EoE init command is built.
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_ENABLED))
                            {
                                par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_ENABLED);
                                if (string.IsNullOrEmpty(par.Value) == false)
                                    bool.TryParse(par.Value, out bUseEoE);
                            }

                            if (bUseEoE)
                            {
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_VIRTUALMACID))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_VIRTUALMACID);
                                    // The MAC text is converted to 6 bytes and stored in
                                    // stMacAddress. An empty value leaves the MacAddress as
                                    // constructed, and that is still copied into the frame.
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        stMacAddress.SetMacAddress(PrmDataUtil.ConvertStringToArray(par.Value, 6));
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPPORTENABLED))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPPORTENABLED);
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        bool.TryParse(par.Value, out bEoEports);
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_IPADDRESS))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_IPADDRESS);
                                    // IP address, subnet mask, gateway and DNS server are each
                                    // converted to 4 bytes. The first two replace null, and the
                                    // last two replace their zero-filled defaults.
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        aIPAddress = PrmDataUtil.ConvertStringToArray(par.Value, 4);
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_SUBNETMASK))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_SUBNETMASK);
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        aSubnetMask = PrmDataUtil.ConvertStringToArray(par.Value, 4);
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DEFAULTGATEWAY))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DEFAULTGATEWAY);
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        aDefaultGateway = PrmDataUtil.ConvertStringToArray(par.Value, 4);
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSSERVER))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSSERVER);
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        aDNSServer = PrmDataUtil.ConvertStringToArray(par.Value, 4);
                                }
                                if (connector.HostParameterSet.Contains(ETCConstants.ETC_EOE_DNSNAME))
                                {
                                    par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_EOE_DNSNAME);
                                    // Single quotes are removed from the DNS name. The name is
                                    // later copied byte by byte, one byte per character.
                                    if (string.IsNullOrEmpty(par.Value) == false)
                                        stDNSName = par.Value.Replace("'", "");
                                }
                            }

                            // An optional slave that keeps the plain identification mode has a
                            // mode chosen from its device description later on.
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_OPTIONAL))
                            {
                                par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_OPTIONAL);
                                if (string.IsNullOrEmpty(par.Value) == false)
                                    bool.TryParse(par.Value, out data.bIsOptional);
                            }
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
                            {
                                // The station alias is stored as the device identification value.
                                // Text outside the UInt16 range gives 0.
                                par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS);
                                if (string.IsNullOrEmpty(par.Value) == false)
                                    UInt16.TryParse(par.Value, out data.uiDeviceIdentication);
                            }
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_DEVICEIDENTMODE))
                            {
                                par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DEVICEIDENTMODE);
                                if (string.IsNullOrEmpty(par.Value) == false)
                                {
                                    byte iValue;
                                    // The parsed byte is cast straight to the enum, so a number
                                    // without a named member is kept as that number. An empty
                                    // value leaves the mode unchanged.
                                    byte.TryParse(par.Value, out iValue);
                                    data.IdentificationMode = (ETCConstants.ETC_IDENTIFICATION)iValue;
                                }
                            }
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_DEVICEIDENTADO))
                            {
                                par = connector.HostParameterSet.GetParameter(ETCConstants.ETC_DEVICEIDENTADO);
                                if (string.IsNullOrEmpty(par.Value) == false)
                                    UInt16.TryParse(par.Value, out data.uiIdentifcationAdo);
                            }
                            if (connector.HostParameterSet.Contains(ETCConstants.ETC_FSOE_COPYDATA))
                            {
                                IParameter par1 = connector.HostParameterSet.GetParameter(ETCConstants.ETC_FSOE_COPYDATA);
                                if (par1 != null)
                                {
                                    // Each FQuameVik copy entry must have all five named sub-elements.
                                    // A missing one makes the indexer fail, and an unparsable
                                    // value gives 0.
                                    for (int iCnt = 0; iCnt < par1.SubElements.Count; iCnt++)
                                    {
                                        CopyFQuameVikData cpData = new CopyFQuameVikData();
                                        IDataElement sd = par1.SubElements[iCnt];
                                        uint.TryParse(sd.SubElements["SrcInstance"].Value, out cpData.uiSrcInstance);
                                        uint.TryParse(sd.SubElements["DstInstance"].Value, out cpData.uiDstInstance);
                                        uint.TryParse(sd.SubElements["SrcOffset"].Value, out cpData.uiSrcOffset);
                                        uint.TryParse(sd.SubElements["DstOffset"].Value, out cpData.uiDstOffset);
                                        uint.TryParse(sd.SubElements["Length"].Value, out cpData.uiByteLength);
                                        data.liCopyData.Add(cpData);
                                    }
                                }
                            }
                        }
                    }
                }

                if (_bAutoConfig)
                {
                    // Auto-config overrides any configured addresses: the physical address is 1001
                    // plus the index, and the auto-increment address is the negated index. This
                    // runs after parameter parsing so that it wins.
                    data.iPhysAddr = 1001 + iSlaveIndex;
                    // Example: index 2 gives physical address 1003 and auto-increment address -2,
                    // which the init commands later send as 0xFFFE.
                    data.iAutoIncAddr = iSlaveIndex * -1;
                }
                // A disabled slave is listed with only its identity and address data. No PDOs,
                // mailbox or init commands are produced for it.
                if (slave.Disable)
                {
                    _arrSlaveData.Add(data);
                    return;
                }

                // input and output record whether any TX or RX PDO exists. They decide whether
                // processdata is created and, at the end, whether the Recv and Send arrays are
                // built.
                bool input = false;
                bool output = false;
                // RX PDOs are outputs of the master and TX PDOs are its inputs. Process data is
                // only created when at least one PDO exists.
                foreach (PDOITEM item in PDOlist)
                {
                    if (item.Type == PDOTYPE.RX)
                    {
                        output = true;
                    }
                    if (item.Type == PDOTYPE.TX)
                    {
                        input = true;
                    }
                }
                if (output || input)
                {
                    data.processdata = new EtherCATConfigConfigSlaveProcessData();
                }
                // iPdoSM counts every sync manager, including mailbox ones. Sm0 to Sm3 therefore
                // keep their hardware numbers, and a PDO's iSm is compared against that number.
                // Managers beyond the fourth are not stored.
                int iPdoSM = 0;
                #region SyncManager and PDOs
                if (smInfo != null)
                {
                    foreach (ETCStructSyncChannel item in smInfo)
                    {
                        bool bSet = false;
                        // A fresh settings object per sync manager. It is kept only if the manager
                        // becomes a process-data entry.
                        SyncManagerSettings slaveSM = new SyncManagerSettings();
                        // Only sync managers with control flags set and of type 0 or 1 become
                        // process-data entries.
                        if (item.byFlagCtrl > 0)
                        {
                            if (item.byType == 0)
                            {
                                bSet = true;
                                slaveSM.Type = SyncManagerSettingsType.Inputs;
                            }
                            if (item.byType == 1)
                            {
                                bSet = true;
                                slaveSM.Type = SyncManagerSettingsType.Outputs;
                            }
                        }
                        if (bSet)
                        {
                            // A manager's PDO list holds the indices of all PDOs whose iSm equals
                            // its hardware number. Example: SM2 with PDOs 0x1600 and 0x1601
                            // assigned gives Pdo [0x1600, 0x1601].
                            slaveSM.Enable = true;
                            ArrayList alData = new ArrayList();
                            foreach (PDOITEM pdoItem in PDOlist)
                            {
                                if (pdoItem.iSm == iPdoSM)
                                {
                                    alData.Add((int)pdoItem.uiIndex);
                                }
                            }
                            int[] aPdoIndex = new int[alData.Count];
                            for (int iCnt = 0;iCnt < alData.Count;iCnt++)
                            {
                                aPdoIndex[iCnt] = (int)alData[iCnt];
                            }
                            slaveSM.Pdo = aPdoIndex;

                            // Start address and control byte are taken from the sync manager as
                            // they are. DefaultSize is marked as specified only for a non-zero
                            // length.
                            slaveSM.StartAddress = (int)item.uiPhysStartAdr;
                            slaveSM.ControlByte = item.byFlagTypeDir;
                            slaveSM.VirtualSpecified = (item.byVirtual == 1) ? true : false;
                            slaveSM.Virtual = (item.byVirtual == 1) ? true : false;
                            if (item.uiLength > 0)
                            {
                                slaveSM.DefaultSize = (int)item.uiLength;
                                slaveSM.DefaultSizeSpecified = true;
                            }

                            // When no PDO exists, processdata is null and the settings built above
                            // are discarded.
                            if (data.processdata != null)
                            {
                                switch (iPdoSM)
                                {
                                    case 0:
                                        data.processdata.Sm0 = slaveSM;
                                        break;
                                    case 1:
                                        data.processdata.Sm1 = slaveSM;
                                        break;
                                    case 2:
                                        data.processdata.Sm2 = slaveSM;
                                        break;
                                    case 3:
                                        data.processdata.Sm3 = slaveSM;
                                        break;
                                }
                            }
                        }
                        iPdoSM++;
                    }
                }
                if (data.processdata != null)
                {
                    // The arrays are sized for all PDOs, but PDOs with no sync manager (iSm -1)
                    // are skipped, so trailing slots stay null.
                    data.processdata.Items = new PdoType[PDOlist.Count];
                    data.processdata.ItemsElementName = new ItemsChoiceType1[PDOlist.Count];
                    NameType[] pdoNamearr = new NameType[PDOlist.Count];
                    int iPdo = 0;
                    // iPdo advances only for exported PDOs, so these fill the arrays from index 0
                    // without gaps.
                    foreach (PDOITEM item in PDOlist)
                    {
                        if (item.iSm != -1)
                        {
                            PdoType pdo = new PdoType();
                            data.processdata.Items[iPdo] = pdo;
                            // RxPdo is the default, so any PDO type other than TX is exported as
                            // RxPdo.
                            data.processdata.ItemsElementName[iPdo] = ItemsChoiceType1.RxPdo;
                            if (item.Type == PDOTYPE.RX)
                            {
                                data.processdata.ItemsElementName[iPdo] = ItemsChoiceType1.RxPdo;
                            }
                            if (item.Type == PDOTYPE.TX)
                            {
                                data.processdata.ItemsElementName[iPdo] = ItemsChoiceType1.TxPdo;
                            }

                            pdoNamearr[iPdo] = new NameType();
                            pdoNamearr[iPdo].Value = item.sName;
                            pdo.Name = new NameType[] { pdoNamearr[iPdo] };
                            PdoTypeIndex pdoindex = new PdoTypeIndex();
                            // Indices are written in the "#x" hexadecimal form, for example 0x1600
                            // becomes "#x1600".
                            pdoindex.Value = "#x" + item.uiIndex.ToString("x");
                            pdo.Index = pdoindex;
                            pdo.Fixed = item.bFixed;
                            // Each Specified flag equals its value, so a false Fixed, Mandatory or
                            // Virtual is not marked as specified, while Sm is always marked.
                            pdo.FixedSpecified = item.bFixed;
                            pdo.Mandatory = item.bMandatory;
                            pdo.MandatorySpecified = item.bMandatory;
                            pdo.Virtual = item.bVirtual;
                            pdo.VirtualSpecified = item.bVirtual;
                            pdo.Sm = item.iSm;
                            pdo.SmSpecified = true;
                            // Excluded PDO indices are written as plain decimal text, unlike the
                            // "#x" hex form of the PDO index.
                            if (item.Exclude.Count > 0)
                            {
                                pdo.Exclude = new PdoTypeExclude[item.Exclude.Count];
                                int iExcl = 0;
                                foreach (uint excl in item.Exclude)
                                {
                                    pdo.Exclude[iExcl] = new PdoTypeExclude();
                                    pdo.Exclude[iExcl].Value = excl.ToString();
                                    iExcl++;
                                }
                            }

                            //entries of Pdo
                            int iPdoEntry = 0;
                            // Every entry is exported, padding gaps included, so the entry array
                            // has no null slots.
                            pdo.Entry = new PdoTypeEntry[item.Entry.Count];
                            NameType[] pdoentryNamearr = new NameType[item.Entry.Count];
                            foreach (PDOITEMENTRY entryItem in item.Entry)
                            {
                                PdoTypeEntry entry = new PdoTypeEntry();
                                pdo.Entry[iPdoEntry] = entry;
                                pdoentryNamearr[iPdoEntry] = new NameType();
                                pdoentryNamearr[iPdoEntry].Value = entryItem.sName;
                                EntryTypeDataType dataType = new EntryTypeDataType();
                                dataType.Value = entryItem.sDataType;
                                entry.Name = new NameType[] { pdoentryNamearr[iPdoEntry] };
                                // BitLen comes from the entry size, and SubIndex is written as
                                // decimal text.
                                entry.BitLen = (int)entryItem.uiSize;
                                entry.Index = new EntryTypeIndex();
                                entry.Index.Value = "#x" + entryItem.uiIndex.ToString("x");
                                entry.SubIndex = entryItem.usSubIndex.ToString();
                                // Entries with both index and subindex 0 are padding gaps and get
                                // no data type.
                                if (entryItem.usSubIndex != 0 || entryItem.uiIndex != 0)
                                {
                                    entry.DataType = dataType;
                                }
                                iPdoEntry++;
                            }

                            iPdo++;
                        }
                    }
                }
                #endregion
                //MailboxChannelCmds

                bool bMailBoxCyclic = false;
                // bMailBoxCyclic is settled before the mailbox sync managers are read, because it
                // chooses between polling and status-bit mode for the receive mailbox.
                if (fmmuInfo != null)
                {
                    foreach (ETCStructMMUChannel f in fmmuInfo)
                    {
                        // Any FMMU mapped onto the 0x800..0x8FF sync manager range is taken to
                        // serve the mailbox status, and that switches mailbox receive to
                        // status-bit mode.
                        if (f.uiPhysStartAdr >= 0x800 && f.uiPhysStartAdr < 0x900)
                        {
                            bMailBoxCyclic = true;
                        }
                    }
                }
                iPdoSM = 0;

                if (smInfo != null)
                {
                    // Type 2 sync managers fill Recv and type 3 fill Send, and either one creates
                    // the mailbox on demand. With several managers of one type the last one wins.
                    // A slave with neither keeps mailbox null, which later blocks CoE, QuameVik,
                    // bootstrap and protocol export.
                    foreach (ETCStructSyncChannel item in smInfo)
                    {
                        if (item.byType == 2)
                        {
                            if (data.mailbox == null)
                            {
                                data.mailbox = new EtherCATConfigConfigSlaveMailbox();
                            }
                            data.mailbox.Recv = new MailboxRecvInfoType();
                            data.mailbox.Recv.Length = (int)item.uiLength;
                            data.mailbox.Recv.Start = (int)item.uiPhysStartAdr;
                            if (!bMailBoxCyclic)
                            {
                                data.mailbox.Recv.PollTime = 50;
                                data.mailbox.Recv.PollTimeSpecified = true;
                            }
                            else
                            {
                                // A cyclic mailbox-state FMMU replaces polling: the receive
                                // mailbox reports a status bit address instead of a 50 ms poll
                                // time. _iMailboxOffset is the value before this slave's FMMU loop
                                // runs, and that loop may overwrite it without auto-config.
                                data.mailbox.Recv.StatusBitAddr = _iMailboxOffset;
                                data.mailbox.Recv.StatusBitAddrSpecified = true;
                            }
                        }
                        if (item.byType == 3)
                        {
                            if (data.mailbox == null)
                            {
                                data.mailbox = new EtherCATConfigConfigSlaveMailbox();
                            }
                            data.mailbox.Send = new MailboxSendInfoType();
                            data.mailbox.Send.Length = (int)item.uiLength;
                            data.mailbox.Send.Start = (int)item.uiPhysStartAdr;
                        }
                    }
                }
                // The EEPROM bootstrap value needs at least 8 bytes: send start, send length,
                // receive start and receive length as little-endian 16-bit words. Example: bytes
                // 00 10 80 00 gives start 0x1000 and length 0x80.
                if (data.mailbox != null && data.byEEprom != null && data.byEEprom.Length >= 8)
                {
                    data.mailbox.BootStrap = new EtherCATConfigConfigSlaveMailboxBootStrap();
                    data.mailbox.BootStrap.Send = new MailboxSendInfoType();
                    data.mailbox.BootStrap.Send.Start = (data.byEEprom[0] + (data.byEEprom[1] * 256));
                    data.mailbox.BootStrap.Send.Length = (data.byEEprom[2] + (data.byEEprom[3] * 256));
                    data.mailbox.BootStrap.Recv = new MailboxRecvInfoType();
                    data.mailbox.BootStrap.Recv.Start = (data.byEEprom[4] + (data.byEEprom[5] * 256));
                    data.mailbox.BootStrap.Recv.Length = (data.byEEprom[6] + (data.byEEprom[7] * 256));
                }

                XMLFileHelper helper;
                // One file helper is cached per device identification. Slaves with the same
                // identification reuse it, and only the device reference is swapped.
                if (!_dictHelper.TryGetValue(slave.DeviceIdentification, out helper))
                {
                    helper = new XMLFileHelper(slave);
                    _dictHelper[slave.DeviceIdentification] = helper;
                }
                else
                {
                    helper.Device = slave;
                }
                #region CANopen
                if (helper != null)
                {
                    // An optional slave left in plain mode gets an identification method derived
                    // from the device description. The choices are tried in order: explicit
                    // register, then ADO, then station alias.
                    if(data.bIsOptional && data.IdentificationMode == ETCConstants.ETC_IDENTIFICATION.Plain)
                    {
                        if (helper.HasIdentificationReg134)
                        {
                            data.IdentificationMode = ETCConstants.ETC_IDENTIFICATION.ExplicitDeviceIdentification;
                        }
                        else if (!string.IsNullOrEmpty(helper.IdentificationAdo))
                        {
                            data.IdentificationMode = ETCConstants.ETC_IDENTIFICATION.AdoDeviceIdentification;
                        }
                        else
                        {
                            data.IdentificationMode = ETCConstants.ETC_IDENTIFICATION.StationAlias;
                        }
                    }
                    string stPhysics = helper.DevicePhysics.ToUpperInvariant();
                    data.stPhysics = stPhysics;

                    // CoE commands need a mailbox. Without one, the slave gets no CoE protocol
                    // entry even if the device supports it.
                    if (helper.HasCanOpen() && data.mailbox != null)
                    {
                        helper.CreateObjectDirectoryFromXML();
                        helper.LoadSDOFromConfig();
                        // The configured SDOs are loaded into the helper first and become the
                        // first CoE init commands, in list order. All generated assignment and
                        // mapping commands are appended after them.
                        ArrayList alSDOitems = helper.GetSDOList;
                        ArrayList alSDOcmds = new ArrayList();
                        int iCntSm = 0;
                        for (int iCnt = 0; iCnt < alSDOitems.Count; iCnt++)
                        {
                            SDOITEM thisItem = (SDOITEM)alSDOitems[iCnt];
                            // Each configured SDO keeps its own index, subindex, size, value, data
                            // type, transition and complete-access flag. The timeout is always the
                            // slave's SDO timeout.
                            EtherCATConfigConfigSlaveMailboxCoEInitCmd newCmd =
                                AddSDOCmd((int)thisItem.uiIndex, thisItem.usSubIndex, (int)thisItem.uiSize,
                                    thisItem.sName, thisItem.sValue, thisItem.sDataType, iSDOtimeout, thisItem.sTransition,
                                    thisItem.bCompleteAccess);
                            alSDOcmds.Add(newCmd);
                        }

                        // PDO commands are generated when assignment or mapping is enabled and
                        // sync managers exist. With neither flag, the CoE list holds only
                        // configured SDOs.
                        if ((bPDOassign | bPDOconfig) && smInfo != null)
                        {
                            foreach (ETCStructSyncChannel smItem in smInfo)
                            {
                                // Type 0 managers hold slave inputs and are matched to TX PDOs,
                                // and type 1 managers hold outputs and are matched to RX PDOs.
                                // Other types produce no commands but still count in iCntSm.
                                bool bIo = false;
                                PDOTYPE pdType = PDOTYPE.RX;
                                if (smItem.byType == 0)
                                {
                                    bIo = true;
                                    pdType = PDOTYPE.TX;
                                }
                                if (smItem.byType == 1)
                                {
                                    bIo = true;
                                    pdType = PDOTYPE.RX;
                                }
                                if (bIo)
                                {
                                    string stName = string.Empty;
                                    EtherCATConfigConfigSlaveMailboxCoEInitCmd newObjCmd;
                                    // The PDO assignment object for a sync manager is 0x1C10 plus
                                    // its number, for example 0x1C12 for SM2. iCntSm counts every
                                    // sync manager, so the hardware numbering holds.
                                    int iPdoObjIndex = 0x1C10 + iCntSm;
                                    // A process-data manager with length 0 only has its assignment
                                    // cleared, and only when assignment is on.
                                    if (smItem.uiLength > 0)
                                    {
                                        List<byte> ltData = new List<byte>();
                                        if (bPDOassign)
                                        {
                                            // Without complete access, the assignment count is set
                                            // to 0 first, then each entry is written, and the
                                            // count is written last. Changing the order would
                                            // write entries while the assignment is still active.
                                            if (!bComplete)
                                            {
                                                //write count of pdos
                                                stName = string.Format("clear sm pdos (0x{0})", iPdoObjIndex.ToString("x"));
                                                newObjCmd = AddSDOCmd(iPdoObjIndex, 0, 8, stName, "0",
                                                    "USINT", iSDOtimeout, string.Empty, false);
                                                alSDOcmds.Add(newObjCmd);
                                            }
                                        }
                                        int iSmPdoCount = 0;
                                        foreach (PDOITEM pItem in PDOlist)
                                        {
                                            // A PDO belongs to this manager when its direction
                                            // matches and its iSm equals the manager's number.
                                            // PDOs without a manager (iSm -1) are never assigned.
                                            if (pdType == pItem.Type)
                                            {
                                                if (pItem.iSm > -1 && iCntSm == pItem.iSm)
                                                {
                                                    // iSmPdoCount numbers the assigned PDOs from 1 and
                                                    // serves as the subindex of each assignment entry.
                                                    iSmPdoCount++;
                                                    // Fixed PDOs keep their mapping. Only changeable
                                                    // PDOs are rewritten when PDO config is on.
                                                    if (!pItem.bFixed && bPDOconfig) //rewrite entries in PDO object
                                                    {
                                                        if (bComplete) //complete access
                                                        {
                                                            List<byte> ltEntries = new List<byte>();
                                                            foreach (PDOITEMENTRY itemEntry in pItem.Entry)
                                                            {
                                                                // One mapping entry packs index, subindex and bit
                                                                // length: 0x6000, sub 1, 16 bits gives 0x60000110.
                                                                // The bytes are taken in the platform's byte order,
                                                                // which is little-endian on typical .NET targets.
                                                                byte[] aContent = System.BitConverter.GetBytes(((itemEntry.uiIndex << 16) | (uint)(itemEntry.usSubIndex << 8) | (uint)(itemEntry.uiSize)));
                                                                ltEntries.AddRange(aContent);
                                                            }

                                                            int iBytelength = 0;
                                                            // The gathered 4-byte mapping entries are turned
                                                            // into complete-access text, and the returned byte
                                                            // length becomes the command's size.
                                                            string stContent = ETCHelper.GetCompleteAccessData(ltEntries, 4, out iBytelength);

                                                            stName = string.Format("set pdo mapping (0x{0})", pItem.uiIndex.ToString("x"));
                                                            newObjCmd = AddSDOCmd((int)pItem.uiIndex, 0, iBytelength,
                                                                stName, stContent, "USINT", iSDOtimeout, string.Empty, bComplete);
                                                            alSDOcmds.Add(newObjCmd);

                                                        }
                                                        else
                                                        {
                                                            //write count of entries first
                                                            stName = string.Format("clear pdo mapping (0x{0})", pItem.uiIndex.ToString("x"));
                                                            // Mapping is rewritten in three steps: clear the
                                                            // entry count, write each entry at subindexes 1 to
                                                            // n, then write n. Example: PDO 0x1A00 with two
                                                            // entries gives 0x1a00:0 = 0, then 0x1a00:1 and
                                                            // 0x1a00:2, then 0x1a00:0 = 2.
                                                            newObjCmd = AddSDOCmd((int)pItem.uiIndex, 0, 8, stName, "0",
                                                                "USINT", iSDOtimeout, string.Empty, false);
                                                            alSDOcmds.Add(newObjCmd);
                                                            int iPdoEntries = 0;
                                                            foreach (PDOITEMENTRY itemEntry in pItem.Entry)
                                                            {
                                                                iPdoEntries++;
                                                                stName = string.Format("download pdo mapping 0x{0}:{1}", pItem.uiIndex.ToString("x"), iPdoEntries);
                                                                uint uiEntryValue;
                                                                uiEntryValue = (itemEntry.uiIndex << 16) | (uint)(itemEntry.usSubIndex << 8) | (uint)(itemEntry.uiSize);
                                                                // Example: entry 0x6000, subindex 1, 16 bits packs
                                                                // to 0x60000110, sent as the decimal text
                                                                // 1610613008.
                                                                newObjCmd = AddSDOCmd((int)pItem.uiIndex, iPdoEntries, 32, stName, uiEntryValue.ToString(),
                                                                    "UDINT", iSDOtimeout, string.Empty, false);
                                                                alSDOcmds.Add(newObjCmd);
                                                            }

                                                            stName = string.Format("download pdo mapping 0x{0} count", pItem.uiIndex.ToString("x"));
                                                            newObjCmd = AddSDOCmd((int)pItem.uiIndex, 0, 8, stName, iPdoEntries.ToString(),
                                                                "USINT", iSDOtimeout, string.Empty, false);
                                                            alSDOcmds.Add(newObjCmd);
                                                        }
                                                    }
                                                    
                                                    
                                                    if (bPDOassign) //write PDO index
                                                    {
                                                        if (bComplete) //complete access
                                                        {
                                                            // With complete access, the PDO indices are gathered
                                                            // as 16-bit values and written in one command after
                                                            // the loop.
                                                            byte[] aIndex = System.BitConverter.GetBytes((UInt16)pItem.uiIndex);
                                                            // Example: PDO 0x1A00 adds 00 1A on a little-endian
                                                            // platform.
                                                            ltData.Add(aIndex[0]);
                                                            ltData.Add(aIndex[1]);
                                                        }
                                                        else
                                                        {
                                                            // Example: the second PDO assigned to SM3 becomes
                                                            // subindex 2 of 0x1c13.
                                                            stName = string.Format("download pdo 0x{0}:{1} index", iPdoObjIndex.ToString("x"), iSmPdoCount);
                                                            newObjCmd = AddSDOCmd(iPdoObjIndex, iSmPdoCount, 16, stName, pItem.uiIndex.ToString(),
                                                                "UINT", iSDOtimeout, string.Empty, false);
                                                            alSDOcmds.Add(newObjCmd);
                                                        }
                                                    }
                                                    
                                                }
                                            }
                                        }
                                        // Complete access writes all gathered indices in one
                                        // command at subindex 0. Otherwise the PDO count is
                                        // written last, after the entries.
                                        if (bPDOassign)
                                        {
                                            //show pdo assignment count:
                                            if (bComplete)
                                            {
                                                int iBytelength = 0;
                                                string stContent = ETCHelper.GetCompleteAccessData(ltData, 2, out iBytelength);


                                                stName = string.Format("download pdo 0x{0} content", iPdoObjIndex.ToString("x"));
                                                newObjCmd = AddSDOCmd(iPdoObjIndex, 0, iBytelength, stName, stContent,
                                                    "USINT", iSDOtimeout, string.Empty, bComplete);
                                                alSDOcmds.Add(newObjCmd);

                                            }
                                            else
                                            {
                                                // Example: two PDOs assigned to the manager give the
                                                // count 2 at subindex 0 of its assignment object.
                                                stName = string.Format("download pdo 0x{0} count", iPdoObjIndex.ToString("x"));
                                                newObjCmd = AddSDOCmd(iPdoObjIndex, 0, 8, stName, iSmPdoCount.ToString(),
                                                    "USINT", iSDOtimeout, string.Empty, false);
                                                alSDOcmds.Add(newObjCmd);
                                            }
                                        }
                                    }
                                    else if (bPDOassign)
                                    {
                                        //clear SM assignment
                                        stName = string.Format("clear sm pdos (0x{0})", iPdoObjIndex.ToString("x"));
                                        newObjCmd = AddSDOCmd(iPdoObjIndex, 0, 8, stName, "0",
                                            "USINT", iSDOtimeout, string.Empty, false);
                                        alSDOcmds.Add(newObjCmd);
                                    }
                                }
                                iCntSm++;
                            }
                        }
                        // CoE is listed whenever the device supports it and a mailbox exists, even
                        // when no init command was built.
                        data.liProtocols.Add(EtherCATConfigConfigSlaveMailboxProtocol.CoE);
                        if (alSDOcmds.Count > 0)
                        {
                            EtherCATConfigConfigSlaveMailboxCoE coEAccess = new EtherCATConfigConfigSlaveMailboxCoE();
                            data.mailbox.CoE = coEAccess;
                            coEAccess.InitCmds = new EtherCATConfigConfigSlaveMailboxCoEInitCmd[alSDOcmds.Count];
                            for (int iCnt = 0; iCnt < alSDOcmds.Count; iCnt++)
                            {
                                coEAccess.InitCmds[iCnt] = (EtherCATConfigConfigSlaveMailboxCoEInitCmd)alSDOcmds[iCnt];
                            }

                        }
                    }

                    #endregion
                    #region QuameVik
                    // QuameVik handling needs device support and a mailbox. The configured IDN
                    // items are loaded from the configuration before the generated lists are
                    // built.
                    if (helper.HasSercos() && data.mailbox != null)
                    {
                        helper.LoadIDNFromConfig();
                        ArrayList alIDNitems = helper.GetIDNList;
                        ArrayList alIDNcmds = new ArrayList();
                        int iCntSm = 0;
                        // One flag per parameter set 0..7, so the telegram type command is emitted
                        // at most once per set across all sync managers.
                        bool[] aParamSetConfigured = new bool[8];
                        // IDN lists are generated only when PDO config is on. Otherwise the
                        // QuameVik list holds only the configured IDNs.
                        if (bPDOconfig && smInfo != null)
                        {
                            foreach (ETCStructSyncChannel smItem in smInfo)
                            {
                                EtherCATConfigConfigSlaveMailboxQuameVikInitCmd newObjCmd;
                                bool bIo = false;
                                PDOTYPE pdType = PDOTYPE.RX;
                                // Unlike the CoE path, process-data managers with length 0 are
                                // skipped here.
                                if (smItem.byType == 0)
                                {
                                    if (smItem.uiLength > 0)
                                    {
                                        bIo = true;
                                        pdType = PDOTYPE.TX;
                                    }
                                }
                                if (smItem.byType == 1)
                                {
                                    if (smItem.uiLength > 0)
                                    {
                                        bIo = true;
                                        pdType = PDOTYPE.RX;
                                    }
                                }
                                if (bIo)
                                {
                                    string stName = string.Empty;
                                    // PDOs are matched by direction and by having a sync manager.
                                    // Each PDO gets its own builder and count, and a PDO with no
                                    // qualifying entries produces nothing.
                                    foreach (PDOITEM pItem in PDOlist)
                                    {
                                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                        int i = 0;
                                        if (pdType == pItem.Type)
                                        {
                                            if (pItem.iSm > -1)
                                            {
                                                foreach (PDOITEMENTRY itemEntry in pItem.Entry)
                                                {
                                                    // Entries with index 134 and 135 are left out of the
                                                    // IDN list.
                                                    if (itemEntry.uiIndex != 135 && itemEntry.uiIndex != 134)
                                                    {
                                                        i++;
                                                        if (sb.Length > 0)
                                                        {
                                                            sb.Append(',');
                                                        }
                                                        // Each IDN is written as low byte then high byte, in
                                                        // decimal text, comma separated.
                                                        sb.Append(System.Convert.ToString(itemEntry.uiIndex & 0xFF));
                                                        // Example: entry index 300 (0x012C) appends "44,1".
                                                        sb.Append(',');
                                                        sb.Append(System.Convert.ToString((itemEntry.uiIndex >> 8) & 0xFF));
                                                    }
                                                }
                                            }
                                        }
                                        if (sb.Length > 0)
                                        {
                                            //length, 0, length, 0, Modulo Channels
                                            byte iLenLo = (byte)((i * 2) & 0xFF);
                                            // Example: 3 IDNs give a list length of 6 bytes, so
                                            // the text begins "6,0,6,0," before the IDN bytes.
                                            byte iLenHi = (byte)(((i * 2) >> 8) & 0xFF);
                                            string stContent = string.Format("{0},{1},{2},{3},{4}", iLenLo, iLenHi, iLenLo, iLenHi, sb.ToString());

                                            IDN mdtIDN = new IDN();
                                            // The parameter set and IDN number used below are read
                                            // back from mdtIDN after Bin is set from the PDO
                                            // index.
                                            mdtIDN.Bin = (ushort)pItem.uiIndex;
                                            // The telegram type IDN is written once per parameter
                                            // set, before that set's first MDT or AT list.
                                            // usParamSet must be below 8 to fit the flag array.
                                            if (!aParamSetConfigured[mdtIDN.usParamSet])
                                            {
                                                aParamSetConfigured[mdtIDN.usParamSet] = true;
                                                newObjCmd = AddIdnCmd(15, mdtIDN.usParamSet, 16, "Telegram type", "7",
                                                    iSDOtimeout, string.Empty, false);
                                                alIDNcmds.Add(newObjCmd);
                                            }
                                            if (pdType == PDOTYPE.RX)
                                            {
                                                stName = "MDT list";
                                            }
                                            if (pdType == PDOTYPE.TX)
                                            {
                                                stName = "AT list";
                                            }
                                            // List size in bits: 4 header bytes plus 2 bytes per
                                            // IDN. Example: 3 IDNs give (4+6)*8 = 80 bits.
                                            int iLen = (4 + (i * 2)) * 8;
                                            newObjCmd = AddIdnCmd(mdtIDN.uiIDN, mdtIDN.usParamSet, iLen, stName, stContent, iSDOtimeout, string.Empty, true);
                                            alIDNcmds.Add(newObjCmd);
                                        }
                                    }
                                }
                                iCntSm++;
                            }
                        }
                        // The configured IDN commands are appended after the generated list
                        // commands.
                        for (int iCnt = 0; iCnt < alIDNitems.Count; iCnt++)
                        {
                            // Configured IDNs take their parameter set from the item's channel
                            // field and are always added with the last argument false, unlike the
                            // generated lists.
                            SDOITEM thisItem = (SDOITEM)alIDNitems[iCnt];
                            EtherCATConfigConfigSlaveMailboxQuameVikInitCmd newCmd =
                                AddIdnCmd((int)thisItem.uiIndex, thisItem.iSercosChannel, (int)thisItem.uiSize,
                                    thisItem.sName, thisItem.sValue, iSDOtimeout, thisItem.sTransition,
                                    false);
                            alIDNcmds.Add(newCmd);
                        }
                        // QuameVik is listed whenever the device supports it and a mailbox exists,
                        // even with no commands.
                        data.liProtocols.Add(EtherCATConfigConfigSlaveMailboxProtocol.QuameVik);
                        if (alIDNcmds.Count > 0)
                        {
                            EtherCATConfigConfigSlaveMailboxQuameVik quameVikAccess = new EtherCATConfigConfigSlaveMailboxQuameVik();
                            data.mailbox.QuameVik = quameVikAccess;
                            quameVikAccess.InitCmds = new EtherCATConfigConfigSlaveMailboxQuameVikInitCmd[alIDNcmds.Count];
                            for (int iCnt = 0; iCnt < alIDNcmds.Count; iCnt++)
                            {
                                quameVikAccess.InitCmds[iCnt] = (EtherCATConfigConfigSlaveMailboxQuameVikInitCmd)alIDNcmds[iCnt];
                            }

                        }
                    }
                    #endregion

                    // FoE and VoE are only listed as protocols. No init commands are built for
                    // them, and no mailbox check is made here.
                    if (helper.HasFoE())
                    {
                        data.liProtocols.Add(EtherCATConfigConfigSlaveMailboxProtocol.FoE);
                    }

                    if (helper.HasVoE())
                    {
                        data.liProtocols.Add(EtherCATConfigConfigSlaveMailboxProtocol.VoE);
                    }

                    //EoE
                    if (helper.HasEoE())
                    {
        				// The EoE init command is only built when IP settings are enabled and a mailbox
        				// exists. The EoE protocol entry is added either way.
        				if (bEoEports && data.mailbox != null)
        				{
        					MailboxCmdType[] EoEInitCmds = new MailboxCmdType[1];

        					EoEInitCmds[0] = new MailboxCmdType();
        					EoEInitCmds[0].Fixed = true;
        					EoEInitCmds[0].Transition = new TransitionType[2];
        					EoEInitCmds[0].Transition[0] = TransitionType.IP;
        					EoEInitCmds[0].Transition[1] = TransitionType.PS;
        					EoEInitCmds[0].Comment = "eoe init";
        					EoEInitCmds[0].Timeout = 0;
        					// Fixed frame layout: byte 0 is the service, byte 4 the enable flags,
        					// bytes 8..13 the MAC address, and from byte 14 the IP, mask, gateway
        					// and DNS server at 4-byte steps, then the name from byte 30.
        					EoEInitCmds[0].Data = new byte[62];
        					EoEInitCmds[0].Data[0] = 0x02; //Service Set IP Parameter

        					// The low three enable bits are always set. The gateway, DNS server
        					// and DNS name bits are added only for non-zero or non-empty values.
        					byte configEnables = 0x07;

        					// Example: gateway set, DNS server zero and no DNS name give
        					// configEnables 0x0F.
        					if (aDefaultGateway[0] != 0 || aDefaultGateway[1] != 0 || aDefaultGateway[2] != 0 || aDefaultGateway[3] != 0)
        					{
        						configEnables |= 0x08;
        					}
        					if (aDNSServer[0] != 0 || aDNSServer[1] != 0 || aDNSServer[2] != 0 || aDNSServer[3] != 0)
        					{
        						configEnables |= 0x10;
        					}
        					if (!string.IsNullOrEmpty(stDNSName))
        					{
        						configEnables |= 0x20;
        					}

        					EoEInitCmds[0].Data[4] = configEnables;
        					// The MAC always goes to bytes 8 onward. Without a MAC parameter, the
        					// MacAddress as constructed is copied.
        					stMacAddress.GetMacAddressArray.CopyTo(EoEInitCmds[0].Data, 8);

        					// Addresses are reversed before copying, so they enter the frame in
        					// reverse of the configured byte order. Each array is reversed in
        					// place, so the configured arrays are reversed as well.
        					if (aIPAddress != null)
        					{
        						Array.Reverse(aIPAddress);
        						aIPAddress.CopyTo(EoEInitCmds[0].Data, 14);
        					}
        					if (aSubnetMask != null)
        					{
        						Array.Reverse(aSubnetMask);
        						aSubnetMask.CopyTo(EoEInitCmds[0].Data, 18);
        					}
        					if (aDefaultGateway[0] != 0 || aDefaultGateway[1] != 0 || aDefaultGateway[2] != 0 || aDefaultGateway[3] != 0)
        					{
        						Array.Reverse(aDefaultGateway);
        						aDefaultGateway.CopyTo(EoEInitCmds[0].Data, 22);
        					}
        					if (aDNSServer[0] != 0 || aDNSServer[1] != 0 || aDNSServer[2] != 0 || aDNSServer[3] != 0)
        					{
        						Array.Reverse(aDNSServer);
        						aDNSServer.CopyTo(EoEInitCmds[0].Data, 26);
        					}
        					if (!string.IsNullOrEmpty(stDNSName))
        					{
                                char[] ac = stDNSName.Trim().ToCharArray();
                                // The DNS name starts at byte 30 of a 62-byte frame, so only the
                                // first 32 characters of the trimmed name are written.
                                int iDnsPos = 30;
                                foreach (char nDNChar in ac.Take(EoEInitCmds[0].Data.Length - iDnsPos))
        						{
        							// The cast keeps only the low 8 bits of each character, so
        							// characters above 0xFF are not written unchanged.
        							EoEInitCmds[0].Data[iDnsPos] = (byte)nDNChar;
        							iDnsPos++;
        						}
        					}

        					data.mailbox.EoE = new EtherCATConfigConfigSlaveMailboxEoE();
        					data.mailbox.EoE.InitCmds = EoEInitCmds;
        				}
        				data.liProtocols.Add(EtherCATConfigConfigSlaveMailboxProtocol.EoE);
                        // _uiEoeCount counts slaves whose device supports EoE and whose EoE
                        // parameter is true, whether or not an init command was built.
                        if (bUseEoE)
                        {
                            _uiEoeCount++;
                        }

                    }

                    // Protocols are only exported when a mailbox exists. CoE and QuameVik are added
                    // only with a mailbox, but FoE, VoE and EoE do not check for one.
                    if (data.liProtocols.Count > 0 && data.mailbox != null)
                    {
                        data.mailbox.Protocol = new EtherCATConfigConfigSlaveMailboxProtocol[data.liProtocols.Count];
                        data.liProtocols.CopyTo(data.mailbox.Protocol);
                    }
                }
                #region InitCommands
                // The transition lists are named by their members: PI, BI, SI and OI cover every
                // return to INIT, and the other lists follow the same pattern.
                List<TransitionType> liPSOS = new List<TransitionType>();
                liPSOS.Add(TransitionType.PI);
                liPSOS.Add(TransitionType.BI);
                liPSOS.Add(TransitionType.SI);
                liPSOS.Add(TransitionType.OI);
                List<TransitionType> liSOS = new List<TransitionType>();
                liSOS.Add(TransitionType.PI);
                liSOS.Add(TransitionType.SI);
                liSOS.Add(TransitionType.OI);
                List<TransitionType> liBO = new List<TransitionType>();
                liBO.Add(TransitionType.IP);
                liBO.Add(TransitionType.IB);
                liBO.Add(TransitionType.PI);
                liBO.Add(TransitionType.SI);
                liBO.Add(TransitionType.OI);
                // liIS holds only BI, the BOOT to INIT transition.
                List<TransitionType> liIS = new List<TransitionType>();
                liIS.Add(TransitionType.BI);
                List<TransitionType> liIPIB = new List<TransitionType>();
                liIPIB.Add(TransitionType.IP);
                liIPIB.Add(TransitionType.IB);
                List<TransitionType> liIP = new List<TransitionType>();
                liIP.Add(TransitionType.IP);
                // Cleared so the list holds only the commands built below, in the order they are
                // added.
                data.initcommands.Clear();
                // Passed as the last argument of most commands below. The two PREOP requests pass
                // 300 in that position instead.
                int iBusCmdTimeout = 3;
                byte[] aData = null;
                int iAutoInc = data.iAutoIncAddr;
                // Auto-increment addresses are negative positions on the bus. They are sent as the
                // 16-bit two's complement: index 3 gives -3, which becomes 0xFFFD.
                if (iAutoInc < 0)
                    iAutoInc = 0x10000 + iAutoInc;
                #region Device to INIT
                ECatCmdType cmd;

                //write device state to init
                aData = new byte[] { 0x01, 0 };
                // INIT is first requested via the auto-increment address, since the physical
                // address is not set yet when returning to INIT. Register 0x120 is the AL control
                // register.
                cmd = FillEcatCmd(liPSOS, ECatCommands.CMD_APWR, iAutoInc, 0x120, aData,
                    "set device state to INIT", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                //check device state
                aData = new byte[2];
                byte[] cmpData = new byte[] { 0x01, 0 };
                // The state check masks the AL status with 0x0F, so the error flag is ignored
                // while waiting for INIT. BOOT to INIT gets twice the timeout.
                byte[] RetData = new byte[] { 0xF, 0 };
                // PREOP, SAFEOP and OP to INIT wait for INIT with the back-to-INIT timeout held in
                // iSAFEOP2OP.
                cmd = FillEcatCmd(liSOS, ECatCommands.CMD_APRD, iAutoInc, 0x130, aData, cmpData,
                    RetData, iSAFEOP2OP, "check device state for INIT", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                //check device state
                cmd = FillEcatCmd(liIS, ECatCommands.CMD_APRD, iAutoInc, 0x130, aData, cmpData,
                    RetData, iSAFEOP2OP*2, "check device state for INIT", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                #endregion
                //write device state to init again
                aData = new byte[] { 0x01, 0 };

                // On INIT to PREOP and INIT to BOOT, INIT is requested again by position before
                // the slave gets its physical address.
                cmd = FillEcatCmd(liIPIB, ECatCommands.CMD_APWR, iAutoInc, 0x120, aData,
                    "set device state to INIT", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                //check device state
                aData = new byte[2];
                // This INIT check on IP and IB uses the INIT to PREOP timeout.
                cmd = FillEcatCmd(liIPIB, ECatCommands.CMD_APRD, iAutoInc, 0x130, aData, cmpData,
                    RetData, iINIT2PREOP, "check device state for INIT", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);
      
                // Allow access to the EEPROM from the PDI
                aData = new byte[1]; // Only 1 object
                // Register 0x500 gives EEPROM access to the master (value 0) before the identity
                // checks read it.
                cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x500, aData,
                    "assign EEPROM to ECAT", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                // Check Vendor ID
                if (bCheckVendor)
                {
                    // Each identity check first writes an EEPROM read request to 0x502 for the
                    // word address in the third byte, then compares the 4 bytes read back from
                    // data register 0x508 with the expected value, least significant byte first.
                    aData = new byte[] { 0x00, 0x01, 0x08, 0x00, 0x00, 0x00 };
                    // The third request byte selects the word: 0x08 here for the vendor ID, 0x0A
                    // for the product code and 0x0C or 0x0D for the revision.
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                        "check vendor id", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                    aData = new byte[4];
                    cmpData = new byte[4];
                    // Example: vendor ID 0x12345678 is compared as 78 56 34 12.
                    cmpData[0] = (byte)(data.uiVendorID & 0xFF);
                    cmpData[1] = (byte)((data.uiVendorID >> 8) & 0xFF);
                    cmpData[2] = (byte)((data.uiVendorID >> 16) & 0xFF);
                    cmpData[3] = (byte)((data.uiVendorID >> 24) & 0xFF);
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                        cmpData, null, 100, "check vendor id", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                }

                // Check Product code
                if (bCheckProduct)
                {
                    aData = new byte[] { 0x00, 0x01, 0x0a, 0x00, 0x00, 0x00 };
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                        "check product code", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                    aData = new byte[4];
                    cmpData = new byte[4];
                    cmpData[0] = (byte)(data.uiProductCode & 0xFF);
                    cmpData[1] = (byte)((data.uiProductCode >> 8) & 0xFF);
                    cmpData[2] = (byte)((data.uiProductCode >> 16) & 0xFF);
                    cmpData[3] = (byte)((data.uiProductCode >> 24) & 0xFF);

                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                        cmpData, null, 100, "check product id", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                }
                //check revision number
                if (bCheckRev)
                {
                    
                    // Modes 0 to 5 each add one or two request and compare pairs. Any other byRev
                    // value adds no revision check at all.
                    switch (byRev)
                    {
                        case 0: //Revision exact
                            aData = new byte[] { 0x00, 0x01, 0x0c, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[4];
                            cmpData = new byte[4];
                            cmpData[0] = (byte)(data.uiRevisionNo & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 8) & 0xFF);
                            cmpData[2] = (byte)((data.uiRevisionNo >> 16) & 0xFF);
                            cmpData[3] = (byte)((data.uiRevisionNo >> 24) & 0xFF);
                            // The validate type selects how the read value is judged: EQ for
                            // equality, EQ_OR_G for equal or greater. The vendor and product
                            // checks pass none.
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout, 
                                ECatCmdTypeValidateType.EQ);
                            data.initcommands.Add(cmd);
                            break;
                        case 1: //equal or greater
                            aData = new byte[] { 0x00, 0x01, 0x0c, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (>=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[4];
                            cmpData = new byte[4];
                            cmpData[0] = (byte)(data.uiRevisionNo & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 8) & 0xFF);
                            cmpData[2] = (byte)((data.uiRevisionNo >> 16) & 0xFF);
                            cmpData[3] = (byte)((data.uiRevisionNo >> 24) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (>=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ_OR_G);
                            data.initcommands.Add(cmd);
                            break;
                        case 2: // low word equal
                            aData = new byte[] { 0x00, 0x01, 0x0c, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (lo word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            // Word modes compare only 2 bytes: the low word at word address 0x0C
                            // or the high word at 0x0D.
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)(data.uiRevisionNo & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 8) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (lo word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ);
                            data.initcommands.Add(cmd);
                            break;
                        // Mode 3 reads the revision twice: the low word must be equal and the high
                        // word equal or greater. Example: revision 0x00020001 compares 01 00 at
                        // word 0x0C and 02 00 at word 0x0D.
                        case 3: //low word equal, high word equal or greater
                            aData = new byte[] { 0x00, 0x01, 0x0c, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (lo word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)(data.uiRevisionNo & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 8) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (lo word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ);
                            data.initcommands.Add(cmd);
                            aData = new byte[] { 0x00, 0x01, 0x0d, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (high word >=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)((data.uiRevisionNo >> 16) & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 24) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (high word >=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ_OR_G);
                            data.initcommands.Add(cmd);
                            break;
                        case 4: //high word equal
                            aData = new byte[] { 0x00, 0x01, 0x0d, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (high word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)((data.uiRevisionNo >> 16) & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 24) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (high word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ);
                            data.initcommands.Add(cmd);
                            break;
                        // Mode 5 reverses mode 3: the low word may be equal or greater, and the
                        // high word must be equal.
                        case 5: //low word equal or greater, high word equal
                            aData = new byte[] { 0x00, 0x01, 0x0c, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (lo word >=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)(data.uiRevisionNo & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 8) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (lo word >=)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ_OR_G);
                            data.initcommands.Add(cmd);

                            aData = new byte[] { 0x00, 0x01, 0x0d, 0x00, 0x00, 0x00 };
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APWR, iAutoInc, 0x502, aData,
                                "check revision number (high word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            aData = new byte[2];
                            cmpData = new byte[2];
                            cmpData[0] = (byte)((data.uiRevisionNo >> 16) & 0xFF);
                            cmpData[1] = (byte)((data.uiRevisionNo >> 24) & 0xFF);
                            cmd = FillEcatCmd(liIP, ECatCommands.CMD_APRD, iAutoInc, 0x508, aData,
                                cmpData, null, 100, "check revision number (high word)", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout,
                                ECatCmdTypeValidateType.EQ);
                            data.initcommands.Add(cmd);
                            break;
                    }
                }

                // Set the physical address
                aData = new byte[2];
                // The physical address is written little-endian to register 0x10 while still
                // addressed by position. Every later NPWR or NPRD command depends on it.
                aData[0] = (byte)(data.iPhysAddr & 0xff);
                // Example: physical address 1003 (0x03EB) is written as EB 03.
                aData[1] = (byte)((data.iPhysAddr >> 8) & 0xff);
                // Set on INIT to PREOP and INIT to BOOT, after the identity checks and ahead of
                // every command in the list that is addressed by physical address.
                cmd = FillEcatCmd(liIPIB, ECatCommands.CMD_APWR, iAutoInc, 0x10, aData,
                    "set physical address", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                //Init DC
                List<TransitionType> liPS = new List<TransitionType>();
                // liPS holds only PS, and liPSSOOP holds SP and OP, the transitions from SAFEOP
                // and OP back to PREOP.
                liPS.Add(TransitionType.PS);
                List<TransitionType> liPSSOOP = new List<TransitionType>();
                liPSSOOP.Add(TransitionType.SP);
                liPSSOOP.Add(TransitionType.OP);
                // DC commands depend only on this slave's own flag. _bDCEnable is the export-wide
                // flag and plays no part here.
                if (data.bDCEnable)
                {
                    List<TransitionType> liISOS = new List<TransitionType>();
                    liISOS.Add(TransitionType.SI);
                    liISOS.Add(TransitionType.OI);
                    //Clear DC Activation
                    aData = new byte[2];
                    // DC activation is cleared by position when returning to INIT, and by physical
                    // address before SAFEOP and OP.
                    cmd = FillEcatCmd(liISOS, ECatCommands.CMD_APWR, iAutoInc, 0x980, aData,
                        "clear DC activation", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                    cmd = FillEcatCmd(liPSSOOP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x980, aData,
                        "clear DC activation", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                    data.initcommands.Add(cmd);

                    uint SYNCxCyclTimeNs = 0;
                    uint SYNCx_PCycleTimeNs = 0;
                    try
                    {
                    // Microseconds are turned into nanoseconds. A cycle above about 4294 ms no
                    // longer fits the uint. The cast keeps only the low bits unless the build
                    // checks arithmetic, in which case the catch below swallows the error and
                    // leaves the value at zero.
                    SYNCxCyclTimeNs = (uint)(data.iSync0CycleTime * 1000);
                        // With a zero Sync0 cycle both times stay 0. The modulo below would divide
                        // by zero otherwise.
                        if(data.iSync0CycleTime != 0)
                        {
                    // Example: Sync0 cycle 1000 us, Sync1 cycle 3000 us, Sync1 shift 250 us gives
                    // (3000/1000 - 1) * 1000000 ns = 2000000 ns, plus 250000 % 1000000 = 250000,
                    // so 2250000 ns. The division is integer, so a Sync1 cycle that is not a
                    // multiple of Sync0 rounds down.
                    SYNCx_PCycleTimeNs = (uint)((((data.iSync1CycleTime / data.iSync0CycleTime) - 1) * SYNCxCyclTimeNs));
                    // The shift is reduced modulo the Sync0 cycle, so a 1250 us shift with a 1000
                    // us cycle adds only 250000 ns.
                    SYNCx_PCycleTimeNs += (uint)((data.iSync1ShiftTime * 1000) % SYNCxCyclTimeNs);
                        }
                    // Set only inside the try. If the calculation throws,
                    // iCalculatedSync1CycleTime keeps its earlier value.
                    data.iCalculatedSync1CycleTime = (int)SYNCx_PCycleTimeNs;
                }
                    catch { }
                    // Example: a 1000 us Sync0 cycle is 1000000 ns (0x000F4240), written as 40 42
                    // 0F 00, followed by the four Sync1 period bytes.
                    aData = new byte[8];
                    aData[0] = (byte)((SYNCxCyclTimeNs) & 0x000000ff);
                    aData[1] = (byte)(((SYNCxCyclTimeNs) & 0x0000ff00) >> 8);
                    aData[2] = (byte)(((SYNCxCyclTimeNs) & 0x00ff0000) >> 16);
                    aData[3] = (byte)(((SYNCxCyclTimeNs) & 0xff000000) >> 24);
                    aData[4] = (byte)((SYNCx_PCycleTimeNs) & 0x000000ff);
                    aData[5] = (byte)(((SYNCx_PCycleTimeNs) & 0x0000ff00) >> 8);
                    aData[6] = (byte)(((SYNCx_PCycleTimeNs) & 0x00ff0000) >> 16);
                    aData[7] = (byte)(((SYNCx_PCycleTimeNs) & 0xff000000) >> 24);
                    // Cycle time and Sync1 period go to 0x9A0 by physical address on PREOP to
                    // SAFEOP.
                    cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x9A0, aData,
                        "set DC cycle time", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);

                    aData = new byte[8];
                    // Only the low four of the eight bytes carry the Sync0 shift in nanoseconds,
                    // and the upper four stay 0. Example: 100 us gives 100000 ns (0x000186A0),
                    // written as A0 86 01 00.
                    uint dwStartTimeLatchShift = (uint)(data.iSync0ShiftTime * 1000);
                    aData[0] = (byte)((dwStartTimeLatchShift) & 0x000000ff);
                    aData[1] = (byte)(((dwStartTimeLatchShift) & 0x0000ff00) >> 8);
                    aData[2] = (byte)(((dwStartTimeLatchShift) & 0x00ff0000) >> 16);
                    aData[3] = (byte)(((dwStartTimeLatchShift) & 0xff000000) >> 24);
                    cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x990, aData,
                        "set DC start time", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);

                    // Byte 0 is the cyclic unit control value. In byte 1, bit 0 activates the
                    // cyclic unit, and Sync0 adds 0x02 and Sync1 adds 0x04.
                    aData = new byte[] { 0, 1 };
                    // Example: control byte 0 with both syncs enabled gives 00 07.
                    aData[0] = data.byCyclicUnitControl;
                    if(data.bSync0Enable)
                    {
                        aData[1] |= 0x02;
                    }
                    if (data.bSync1Enable)
                    {
                        aData[1] |= 0x04;
                    }
                    // In list order, activation comes after the cycle time and start time, all on
                    // PREOP to SAFEOP.
                    cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x980, aData,
                        "set DC activation", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                    // The latch configuration is reset only when bits 4..5 of the cyclic unit
                    // control are both clear.
                    if ((data.byCyclicUnitControl & 0x30) == 0)
                    {
                        aData = new byte[2];
                        cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x9A8, aData,
                            "set DC latch cfg", ECatCmdTypeRequires.cycle, false, 0, iBusCmdTimeout);
                        data.initcommands.Add(cmd);
                    }
                }

                // Device to PreOP
                aData = new byte[] { 0x02, 0x00 };
                // This first PREOP request serves SAFEOP and OP back to PREOP. INIT to PREOP has
                // its own request after the sync manager, FMMU, watchdog and EEPROM commands.
                cmd = FillEcatCmd(liPSSOOP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to preop", ECatCmdTypeRequires.cycle, false, 300);
                data.initcommands.Add(cmd);
                //do sm init here for first access!
                if (smInfo != null)
                {
                    iPdoSM = 0;
                    // iPdoSM is reset and counts every manager in order, so each manager's
                    // registers at 0x800 + 8n follow its hardware number.
                    foreach (ETCStructSyncChannel item in smInfo)
                    {
                        List<TransitionType> trType = null;
                        bool bWrite = false;
                        bool bClear= false;
                        string stComment = string.Empty;
                        // Types 2 and 3 are mailbox managers and types 0 and 1 process data. Any
                        // other type is written like process data on PREOP to SAFEOP, with the
                        // comment "unknown".
                        switch (item.byType)
                        {
                            case 2:
                                bWrite = true;
                                bClear = true;
                                stComment = "mailbox in";
                                trType = liIP;
                                break;
                            case 3:
                                bWrite = true;
                                bClear = true;
                                stComment = "mailbox out";
                                trType = liIP;
                                break;
                            case 0:
                                bWrite = true;
                                stComment = "inputs";
                                trType = liPS;
                                break;
                            case 1:
                                bWrite = true;
                                stComment = "outputs";
                                trType = liPS;
                                break;
                            default:
                                bWrite = true;
                                stComment = "unknown";
                                trType = liPS;
                                break;
                        }
                        // Mailbox sync managers are cleared on every transition to INIT or BOOT,
                        // by physical address where it is valid and by position when leaving BOOT.
                        // Process-data managers are cleared on their own set of transitions and
                        // only when not virtual.
                        if (bClear)
                        {
                            // Clear SM
                            aData = new byte[8];
                            // Example: SM0 sits at 0x800 and SM2 at 0x810, 8 bytes per manager.
                            string stCommentClear = string.Format("clear sm {0} ({1})", iPdoSM, stComment);
                            cmd = FillEcatCmd(liBO, ECatCommands.CMD_NPWR, data.iPhysAddr, 
                                0x800 + (iPdoSM * 8),
                                                aData, stCommentClear, ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                            // The position-addressed clear on BOOT to INIT uses iAutoInc, the
                            // 16-bit form of the auto-increment address.
                            cmd = FillEcatCmd(liIS, ECatCommands.CMD_APWR, iAutoInc, 0x800 + (iPdoSM * 8),
                                aData, stCommentClear, ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                        }
                        else if (item.byVirtual == 0)
                        {
                            List<TransitionType> liClear = new List<TransitionType>();
                            liClear.Add(TransitionType.IP);
                            liClear.Add(TransitionType.SP);
                            liClear.Add(TransitionType.SI);
                            liClear.Add(TransitionType.OP);
                            liClear.Add(TransitionType.OI);
                            aData = new byte[8];
                            string stCommentClear = string.Format("clear sm {0} ({1})", iPdoSM, stComment);
                            cmd = FillEcatCmd(liClear, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x800 + (iPdoSM * 8),
                                aData, stCommentClear, ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                        }
                        if (bWrite && item.byVirtual == 0)
                        {
                            aData = new byte[8];
                            // Example: start 0x1100 and length 0x40 give 00 11 40 00, followed by
                            // the type/direction, event and control bytes.
                            aData[0] = (byte)((item.uiPhysStartAdr) & 0x000000ff);//adr
                            aData[1] = (byte)(((item.uiPhysStartAdr) & 0x0000ff00) >> 8);//adr
                            aData[2] = (byte)((item.uiLength) & 0x000000ff);//Length
                            aData[3] = (byte)(((item.uiLength) & 0x0000ff00) >> 8);//Length
                            aData[4] = item.byFlagTypeDir;//flags
                            aData[5] = item.byFlagEvent;//flags
                            // A sync manager with length 0 is configured but left disabled, with
                            // its control byte set to 0.
                            if(item.uiLength > 0)
                            {
                                aData[6] = item.byFlagCtrl;//flags
                            }
                            else
                            {
                                aData[6] = 0;
                            }
                            aData[7] = 0;//activate
                            string stCommentSet = string.Format("set sm {0} ({1})", iPdoSM, stComment);
                            // Mailbox managers are written on INIT to PREOP, all others on PREOP
                            // to SAFEOP. Virtual managers are never written.
                            cmd = FillEcatCmd(trType, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x800 + (iPdoSM * 8),
                                               aData, stCommentSet, false, 1, iBusCmdTimeout);
                            data.initcommands.Add(cmd);
                        }
                        iPdoSM++;
                    }
                }

                // Check PDI
                bool bHasInputs = false;
                // Set by the FMMU loop only for process-data FMMUs. When one stays false, a forced
                // cyclic command below covers that direction's sync manager instead.
                bool bHasOutputs = false;
                if (fmmuInfo != null)
                {
                    int iCnt = 0;
                    //Calculate FMMU data offsets
                    UInt32 uiInFmmus = 0;
                    // These counts are taken before the loop. A direction with exactly one FMMU is
                    // sized from the collected bit size, and otherwise each window keeps its own
                    // length.
                    UInt32 uiOutFmmus = 0;
                    foreach (ETCStructMMUChannel f in fmmuInfo)
                    {
                        if (f.uiPhysStartAdr < 0x800 || f.uiPhysStartAdr >= 0x900)
                        {
                            if (f.byAccess == 2)
                            {
                                uiOutFmmus++;
                            }
                            if (f.byAccess == 1)
                            {
                                uiInFmmus++;
                            }
                        }
                    }

					foreach (ETCStructMMUChannel f in fmmuInfo)
					{
						// stComment, the transitions and bOut stay empty or false unless the
						// window is a mailbox-state input or a process-data input or output. Only
						// those produce a set command.
						string stComment = string.Empty;
						bool bOut = false;
						// Each FMMU occupies 16 bytes from 0x600, so FMMU n is at 0x600 + 16*n,
						// and the same layout is used when they are cleared later.
						int dwFmmuAdr = 0x600 + (iCnt * 16);
						// Despite its name, dwOffsetBits holds a byte offset once it is set. It is
						// added to dwStartAdr only in auto-config.
						UInt32 dwOffsetBits = 0;
						UInt32 dwStartAdr = f.dwGlobStartAdr;
						byte ucStartBit = f.byStartBit;
						byte ucEndBit = f.byEndBit;
						UInt32 iLength = f.uiLength;
						// Transitions
						List<TransitionType> liTr = null;
						int iStartOffset = 0;
						int iEndOffset = 0;
						// Only access 1 is handled in the mailbox-state range. Other access values
						// there produce no command and do not move _iMailboxOffset.
						if (f.uiPhysStartAdr >= 0x800 && f.uiPhysStartAdr < 0x900)
						{
							// Mailbox State
							if (f.byAccess == 1)
							{
								stComment = string.Format("set fmmu {0 }(mailbox state)", iCnt);

								// The mailbox bit offset before this FMMU, in whole bytes.
								// Example: offset 19 gives byte 2, and in auto-config the
								// remaining 3 becomes the start bit.
								dwOffsetBits = (UInt32)_iMailboxOffset;
								dwOffsetBits /= 8;
								bOut = true;
								if ((_bAutoConfig))
								{
									//set start implicit from master
									dwStartAdr = _uiImageMailboxStartAddress;
									// In auto-config, mailbox-state bits are packed one after
									// another starting from the master's mailbox image. Start and
									// end bit are the same because each state entry uses a single
									// bit position.
									ucStartBit = (byte)(_iMailboxOffset % 8);
									ucEndBit = (byte)(_iMailboxOffset % 8);
									// The mailbox bit offset moves forward by the width of this
									// FMMU's bit range, so the next slave gets the following bit.
									_iMailboxOffset += (f.byEndBit - f.byStartBit + 1);
								}
								else
								{
                                    // Without auto-config, the first slave with a mailbox-state
                                    // FMMU sets the image base. Later slaves derive their bit
                                    // offset from their own global address relative to that base.
                                    // Example: base 0x1000, address 0x1002, start bit 3 gives
                                    // 2*8+3 = 19.
                                    if (_iNumberMailboxFMMUSlaves == 0)
                                    {
                                        _uiImageMailboxStartAddress = f.dwGlobStartAdr;
                                    }
                                    _iMailboxOffset = (((int)f.dwGlobStartAdr - (int)_uiImageMailboxStartAddress) * 8) + (int)f.byStartBit;
                                    if (data?.mailbox?.Recv != null)
                                    {
                                        data.mailbox.Recv.StatusBitAddr = _iMailboxOffset;
                                    }
								}
								// Counted for every mailbox-state FMMU in either mode. Without
								// auto-config, only the first one, while the count is 0, sets the
								// image base.
								_iNumberMailboxFMMUSlaves++;
                                liTr = liIPIB;
                            }
						}
						else
						{
							// Bit length of one FMMU window: every full byte before the last one,
							// plus the used bits of the last byte. Example: length 3, start bit 0,
							// end bit 7 gives 2*8 + 8 = 24 bits. Length 1, bits 2..5 gives 0 + 4 =
							// 4 bits.
							UInt32 uiBitLength = (UInt32)(((f.uiLength - 1) * 8) + ((f.byEndBit - f.byStartBit) + 1));
							if (f.byAccess == 1) //slave input
							{
								// For a modular slave the size of this input window replaces the
								// collected size, so with a single FMMU the window's own bits set
								// the rounded length and the offset step.
								if (data.bIsModularSlave)
								{
									iInputBitSize = (int)uiBitLength;
								}
								bHasInputs = true;
								stComment = string.Format("set fmmu {0 }(inputs)", iCnt);
								// The byte offset inside the process image is taken from the
								// running bit offset relative to the image start. Integer division
								// drops the bit part, which ucStartBit carries instead.
								dwOffsetBits = (uint)(_iInputOffset - _iInputStartOffset) / 8;
								bOut = true;
								if (_bAutoConfig)
								{
									//set start implicit from master
									dwStartAdr = _uiImageInStartAddress;
									ucStartBit = (byte)((_iInputOffset - _iInputStartOffset) % 8);
									// When this slave has a single input FMMU, the window length
									// is rounded up to whole bytes from the collected bit size.
									// Example: 13 bits gives (13+7)/8 = 2 bytes. With several
									// input FMMUs, each keeps its own descriptor length.
									if (uiInFmmus == 1) //Only input data use strictly byte allignment
									{
										// Example: running offset 5 and 13 input bits give end bit
										// (5+13-1)%8 = 1 and length (13+7)/8 = 2. Start bit 5 is
										// above 1, so the length becomes 3 bytes, covering bits
										// 5..17.
										ucEndBit = (byte)(((_iInputOffset - _iInputStartOffset) + iInputBitSize - 1) % 8);
										iLength = (UInt32)(iInputBitSize + 7) / 8;
									}
									else
									{
										ucEndBit = (byte)(((_iInputOffset - _iInputStartOffset) + uiBitLength - 1) % 8);
									}
									// An end bit lower than the start bit means the window crosses
									// one more byte boundary. Example: offset 6, 4 bits gives
									// start bit 6 and end bit (6+4-1)%8 = 1, so one byte is added.
									if (ucStartBit > ucEndBit)
									{
										iLength++;
									}
								}
								liTr = liPS;
								// iStartOffset captures the running offset before it advances. It
								// becomes the byte start offset of a cyclic command created for
								// this window in auto-config.
								iStartOffset = _iInputOffset;
								if (uiInFmmus == 1) //Only input data use strictly byte allignment)
								{
									// With a single input FMMU the class-wide offset advances by
									// the collected size, otherwise by the window's own bit
									// length.
									_iInputOffset += iInputBitSize;
								}
								else
								{
									_iInputOffset += (int)uiBitLength;
								}
								// iEndOffset is the running offset after this window. In
								// auto-config it sets the cyclic command's byte offset.
								iEndOffset = _iInputOffset;
							}
							else if (f.byAccess == 2) //slave output
							{
								if (data.bIsModularSlave)
								{
									iOutputBitSize = (int)uiBitLength;
								}
								bHasOutputs = true;
								stComment = string.Format("set fmmu {0 }(outputs)", iCnt);
								// Output offsets are measured from the output image start, even
								// when LRW places the window in the input image.
								dwOffsetBits = (uint)(_iOutputOffset - _iOutputStartOffset) / 8;
								bOut = true;
								if (_bAutoConfig)
								{
									if (_bMasterUseLRW && bIgnoreVirtual == false)
									{
										// With LRW, outputs share the input image start address.
										// Inputs and outputs then overlap in one logical area,
										// which is why the running offsets are equalised
										// elsewhere.
										dwStartAdr = _uiImageInStartAddress;
									}
									else
									{
										dwStartAdr = _uiImageOutStartAddress;
									}
									ucStartBit = (byte)((_iOutputOffset - _iOutputStartOffset) % 8);
									if (uiOutFmmus == 1)
									{
										//Only output data - align to byte borders to optimize configuration time
										ucEndBit = (byte)(((_iOutputOffset - _iOutputStartOffset) + iOutputBitSize - 1) % 8);
										// Mirrors the input rounding. Example: a single output
										// FMMU with 12 collected bits gets (12+7)/8 = 2 bytes.
										iLength = (UInt32)(iOutputBitSize + 7) / 8;
									}
									else
									{
										ucEndBit = (byte)(((_iOutputOffset - _iOutputStartOffset) + uiBitLength - 1) % 8);
									}
									if (ucStartBit > ucEndBit)
									{
										iLength++;
									}
								}
								liTr = liPS;
								iStartOffset = _iOutputOffset;
								if (uiOutFmmus == 1) //Only output data use strictly byte allignment)
								{
									_iOutputOffset += iOutputBitSize;
								}
								else
								{
									_iOutputOffset += (int)uiBitLength;
								}
								iEndOffset = _iOutputOffset;
							}
						}
						// With LRW one command covers both directions, so the end offset is
						// whichever running offset lies further.
						if (_bMasterUseLRW && bIgnoreVirtual == false)
						{
							if (_iInputOffset > _iOutputOffset)
							{
								iEndOffset = _iInputOffset;
							}
							else
							{
								iEndOffset = _iOutputOffset;
							}
						}
						// Nothing is written for an FMMU whose transitions stayed unset, but its
						// slot number still advances below.
						if (bOut && liTr != null)
						{
							aData = new byte[16];
							if (_bAutoConfig)
							{
								// Only in auto-config is the byte offset added to the start
								// address. Otherwise the configured global address is used as it
								// is.
								dwStartAdr += dwOffsetBits;
							}
							// The 16-byte FMMU record, little-endian: logical start address in
							// bytes 0..3, length in 4..5, start and end bit in 6 and 7, physical
							// address in 8..9, then byLogicalStartBit, access, and the four flag
							// bytes.
							aData[0] = (byte)((dwStartAdr) & 0x000000ff);
							aData[1] = (byte)(((dwStartAdr) & 0x0000ff00) >> 8);
							aData[2] = (byte)(((dwStartAdr) & 0x00ff0000) >> 16);
							aData[3] = (byte)(((dwStartAdr) & 0xff000000) >> 24);
							aData[4] = (byte)(((iLength) & 0x000000ff)/*dwLen1*/);
							aData[5] = (byte)((((iLength) & 0x0000ff00) >> 8)/*dwLen2*/);
							aData[6] = (byte)(ucStartBit/*byBitStart*/);
							aData[7] = (byte)(ucEndBit/*byBitEnd*/);
							aData[8] = (byte)((f.uiPhysStartAdr) & 0x000000ff/*byPhysAdr1*/);
							aData[9] = (byte)(((f.uiPhysStartAdr) & 0x0000ff00) >> 8/*byPhysAdr2*/);
							aData[10] = (byte)(f.byLogicalStartBit);
							aData[11] = (byte)(f.byAccess);
							aData[12] = (byte)((f.dwFlags) & 0x000000ff);
							aData[13] = (byte)(((f.dwFlags) & 0x0000ff00) >> 8);
							aData[14] = (byte)(((f.dwFlags) & 0x00ff0000) >> 16);
							aData[15] = (byte)(((f.dwFlags) & 0xff000000) >> 24);
							// Written by physical address to FMMU slot iCnt: mailbox-state FMMUs
							// on INIT to PREOP or BOOT, process-data FMMUs on PREOP to SAFEOP.
							cmd = FillEcatCmd(liTr, ECatCommands.CMD_NPWR, data.iPhysAddr, dwFmmuAdr,
								aData, stComment, false, 1, iBusCmdTimeout);
							data.initcommands.Add(cmd);

							// Only process-data FMMUs with a non-zero length go into cyclic
							// commands. Mailbox-state FMMUs never do.
							if (f.uiPhysStartAdr < 0x800 || f.uiPhysStartAdr >= 0x900)
                            {
                                if (f.uiLength > 0)
                                {
                                    CyclicDataCmdType iCmdType;
                                    // LWR for outputs and LRD for inputs, unless the master uses
                                    // LRW and this slave does not bypass it. In that case both
                                    // directions use LRW.
                                    if (!_bMasterUseLRW || bIgnoreVirtual == true)
                                    {
                                        if (f.byAccess == 2)
                                        {
                                            iCmdType = CyclicDataCmdType.CmdTypeLWR;
                                        }
                                        else
                                        {
                                            iCmdType = CyclicDataCmdType.CmdTypeLRD;
                                        }
                                    }
                                    else
                                    {
                                        iCmdType = CyclicDataCmdType.CmdTypeLRW;
                                    }

                                    bool bInCyclic = false;
                                    // An FMMU is filed under the current bus task only if no task
                                    // already lists its physical address. This keeps an FMMU from
                                    // being assigned to two tasks.
                                    foreach (KeyValuePair<Guid, List<ETCStructMMUChannel>> kvPair in data.dictCyclicFmmu)
                                    {
                                        foreach (ETCStructMMUChannel kvFmmu in kvPair.Value)
                                        {
                                            if (kvFmmu.uiPhysStartAdr == f.uiPhysStartAdr)
                                            {
                                                bInCyclic = true;
                                            }
                                        }
                                    }
                                    if (!bInCyclic)
                                    {
                                        if (!data.dictCyclicFmmu.ContainsKey(_guidBusTask))
                                        {
                                            data.dictCyclicFmmu.Add(_guidBusTask, new List<ETCStructMMUChannel>());
                                        }
                                        data.dictCyclicFmmu[_guidBusTask].Add(f);
                                    }

                                    // For each task that lists this FMMU's physical address, the
                                    // matching cyclic command is found or created, and its ranges
                                    // are updated.
                                    foreach (KeyValuePair<Guid, List<ETCStructMMUChannel>> kvPair in data.dictCyclicFmmu)
                                    {
                                        bool bHandleSet = false;
                                        Guid guidTask = kvPair.Key;
                                        foreach (ETCStructMMUChannel cyclicFmmu in kvPair.Value)
                                        {
                                            if (cyclicFmmu.uiPhysStartAdr == f.uiPhysStartAdr)
                                            {
                                                bHandleSet = true;
                                                break;
                                            }
                                        }
                                        if (bHandleSet)
                                        {
                                            EthercatCyclicData cyclicData = null;
                                            // iStartBit is the window's bit position within its
                                            // image. Example: start 0x1003 in an image starting at
                                            // 0x1000 with start bit 2 gives 3*8+2 = 26.
                                            UInt64 iStartBit = 0;
                                            if (f.byAccess == 2)
                                            {
                                                if (_bMasterUseLRW && bIgnoreVirtual == false && _bAutoConfig)
                                                {
                                                    // Under auto-config with LRW, outputs were placed in
                                                    // the input image, so their position is measured
                                                    // from the input image start.
                                                    iStartBit = (dwStartAdr - _uiImageInStartAddress) * 8 + ucStartBit;
                                                }
                                                else
                                                {
                                                    iStartBit = (dwStartAdr - _uiImageOutStartAddress) * 8 + ucStartBit;
                                                }
                                            }
                                            if (f.byAccess == 1)
                                            {
                                                iStartBit = (dwStartAdr - _uiImageInStartAddress) * 8 + ucStartBit;
                                            }
                                            //Check cyclic cmd in list
                                            foreach (KeyValuePair<Guid, List<EthercatCyclicData>> kvCmd in data.dictCyclicCmds)
                                            {
                                                foreach (EthercatCyclicData item in kvCmd.Value)
                                                {
                                                    if (kvCmd.Key == guidTask)
                                                    {
                                                        // An existing cyclic command for the same task and
                                                        // command type is reused when its send or receive
                                                        // range reaches this FMMU's start bit. The FMMU is
                                                        // then merged into that command instead of getting a
                                                        // new one.
                                                        if (item.cmdType == iCmdType && item.ulSendBitStartAddress + item.ulSendBitLength >= iStartBit)
                                                        {
                                                            cyclicData = item;
                                                            break;
                                                        }

                                                        if (item.cmdType == iCmdType && item.ulRecvBitStartAddress + item.ulRecvBitLength >= iStartBit)
                                                        {
                                                            cyclicData = item;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            // No command of this type covers the start bit yet, so
                                            // a new one is created and appended to this task's
                                            // list.
                                            if (cyclicData == null)
                                            {
                                                cyclicData = new EthercatCyclicData();
                                                cyclicData.cmdType = iCmdType;
                                                // Without auto-config, the byte start offset is the
                                                // FMMU's global address minus the image start of its
                                                // direction.
                                                if (_bAutoConfig == false)
                                                {
                                                    if (f.byAccess == 2)
                                                    {
                                                        if (_bMasterUseLRW && bIgnoreVirtual == false && _bAutoConfig)
                                                        {
                                                            cyclicData.uiStartOffset = f.dwGlobStartAdr - _uiImageInStartAddress;
                                                        }
                                                        else
                                                        {
                                                            cyclicData.uiStartOffset = f.dwGlobStartAdr - _uiImageOutStartAddress;
                                                        }
                                                    }
                                                    if (f.byAccess == 1)
                                                    {
                                                        cyclicData.uiStartOffset = f.dwGlobStartAdr - _uiImageInStartAddress;
                                                    }
                                                }
                                                else
                                                {
                                                    // Start offset in bytes, rounded up from the running
                                                    // bit offset captured before this FMMU advanced it.
                                                    cyclicData.uiStartOffset = (UInt32)(iStartOffset + 7) / 8;
                                                }
                                                // A new command records the final logical start
                                                // address and start bit of the window that created
                                                // it.
                                                cyclicData.uiStartAddress = dwStartAdr;
                                                cyclicData.uiStartBit = ucStartBit;
                                                if (!data.dictCyclicCmds.ContainsKey(guidTask))
                                                {
                                                    data.dictCyclicCmds.Add(guidTask, new List<EthercatCyclicData>());
                                                }
                                                data.dictCyclicCmds[guidTask].Add(cyclicData);
                                            }

                                            if (f.byAccess == 1)
                                            {
                                                // Start addresses only move down. A window that
                                                // starts earlier than the current receive start
                                                // replaces it, and a later one leaves it.
                                                if (cyclicData.bRecvBitStartSet == false
                                                    || iStartBit < cyclicData.ulRecvBitStartAddress)
                                                {
                                                    cyclicData.bRecvBitStartSet = true;
                                                    cyclicData.ulRecvBitStartAddress = iStartBit;
                                                }
                                            }
                                            if (f.byAccess == 2)
                                            {
                                                if (cyclicData.bSendBitStartSet == false
                                                    || iStartBit < cyclicData.ulSendBitStartAddress)
                                                {
                                                    cyclicData.bSendBitStartSet = true;
                                                    cyclicData.ulSendBitStartAddress = iStartBit;
                                                }
                                            }

                                            if (f.byAccess == 1)
                                            {
                                                // When the FMMU starts inside the range already
                                                // covered, the length grows only to reach its end.
                                                // Otherwise its full bit length is added. Example:
                                                // range 0x100 with 16 bits, FMMU at 0x101 with 8
                                                // bits gives 8+8 = 16, so no growth.
                                                if ((f.dwGlobStartAdr * 8) < ((cyclicData.uiStartAddress * 8) + cyclicData.ulRecvBitLength))
                                                {
                                                    ulong sizeBits = ((f.dwGlobStartAdr - cyclicData.uiStartAddress) * 8) + ((iLength - 1) * 8) + ucEndBit - ucStartBit + 1;
                                                    if (sizeBits > cyclicData.ulRecvBitLength)
                                                    {
                                                        cyclicData.ulRecvBitLength = sizeBits;
                                                    }
                                                }
                                                else
                                                {
                                                    // Example: a 2-byte window using bits 0..7 adds
                                                    // (2-1)*8 + 8 = 16 bits.
                                                    cyclicData.ulRecvBitLength += ((iLength - 1) * 8) + ucEndBit - ucStartBit + 1;
                                                }
                                            }

                                            bool bSm = false;
                                            if (smInfo != null)
                                            {
                                                foreach (ETCStructSyncChannel sm in smInfo)
                                                {
                                                    // A sync manager of type 5 at the same physical
                                                    // address excludes this FMMU from the send-length
                                                    // and offset bookkeeping.
                                                    if (sm.uiPhysStartAdr == f.uiPhysStartAdr && sm.byType == 5)
                                                    {
                                                        bSm = true;
                                                    }
                                                }
                                            }
                                            if (bSm == false)
                                            {
                                                // Outputs not excluded by a type-5 manager grow the
                                                // send length by the same overlap rule as the
                                                // receive length above.
                                                if (f.byAccess == 2)
                                                {
                                                    if ((f.dwGlobStartAdr * 8) < ((cyclicData.uiStartAddress * 8) + cyclicData.ulSendBitLength))
                                                    {
                                                        ulong sizeBits = ((f.dwGlobStartAdr - cyclicData.uiStartAddress) * 8) + ((iLength - 1) * 8) + ucEndBit - ucStartBit + 1;
                                                        if (sizeBits > cyclicData.ulSendBitLength)
                                                        {
                                                            cyclicData.ulSendBitLength = sizeBits;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cyclicData.ulSendBitLength += ((iLength - 1) * 8) + ucEndBit - ucStartBit + 1;
                                                    }
                                                }
                                                    if (_bAutoConfig == false)
                                                    {
                                                        UInt32 iTmp = 0;
                                                        if (f.byAccess == 2)
                                                        {
                                                            // Without auto-config, the offset is the furthest
                                                            // byte end in the image, relative to its start.
                                                            iTmp = f.dwGlobStartAdr - _uiImageOutStartAddress + f.uiLength;
                                                        }
                                                        if (f.byAccess == 1)
                                                        {
                                                            iTmp = f.dwGlobStartAdr - _uiImageInStartAddress + f.uiLength;
                                                        }
                                                        if (iTmp > cyclicData.uiOffset)
                                                        {
                                                            cyclicData.uiOffset = iTmp;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // In auto-config, the command's byte offset is the
                                                        // end of the mapped bits, rounded up: for example
                                                        // end bit 20 gives 3 bytes.
                                                        cyclicData.uiOffset = (UInt32)(iEndOffset + 7) / 8;
                                                    }
                                                // These flags decide whether this command adds to
                                                // Send or to Recv at the end. A type-5 match leaves
                                                // both unset.
                                                if (f.byAccess == 2)
                                                {
                                                    cyclicData.bHasOutputs = true;
                                                }
                                                else
                                                {
                                                    cyclicData.bHasInputs = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
						// iCnt advances for every FMMU, whether or not a command was written, so
						// slot numbers match the FMMU's position in fmmuInfo.
						iCnt++;
					}
				}
                if (smInfo != null)
                {
                    // Forced offsets start from the class offsets as this slave's FMMU loop left
                    // them. They are local, so the class offsets do not move here.
                    int iForcedInputOffset = _iInputOffset;
                    int iForcedOutputOffset = _iOutputOffset;
                    foreach (ETCStructSyncChannel itemSm in smInfo)
                    {
                        //forced cyclic read of input data
                        if (itemSm.byType == 0 && !bHasInputs && itemSm.uiLength > 0)
                        {
                            // Forced commands run in OP and SAFEOP. Input managers are read by
                            // physical address with NPRD, and output managers are written with
                            // NPWR.
                            List<EtherCATConfigConfigCyclicFrameCmdState> trType = new List<EtherCATConfigConfigCyclicFrameCmdState>();
                            trType.Add(EtherCATConfigConfigCyclicFrameCmdState.OP);
                            trType.Add(EtherCATConfigConfigCyclicFrameCmdState.SAFEOP);
                            // Example: offset 64 bits gives byte 8, and a 4-byte manager then
                            // moves the offset to 96.
                            int iOffset = iForcedInputOffset / 8;
                            iForcedInputOffset += (int)itemSm.uiLength * 8;
                            EtherCATConfigConfigCyclicFrameCmd cyclic = 
                                FillCycleFrameCmd(trType, ECatCommands.CMD_NPRD, data.iPhysAddr, 
                                (int)itemSm.uiPhysStartAdr, (int)itemSm.uiLength, "cyclic cmd", 1, iOffset, iOffset);
                            data.liAdditionalCyclicCmds.Add(cyclic);

                        }
                        if (itemSm.byType == 1 && !bHasOutputs && itemSm.uiLength > 0)
                        {
                            List<EtherCATConfigConfigCyclicFrameCmdState> trType = new List<EtherCATConfigConfigCyclicFrameCmdState>();
                            trType.Add(EtherCATConfigConfigCyclicFrameCmdState.OP);
                            trType.Add(EtherCATConfigConfigCyclicFrameCmdState.SAFEOP);
                            int iOffset = iForcedOutputOffset / 8;
                            iForcedOutputOffset += (int)itemSm.uiLength * 8;
                            EtherCATConfigConfigCyclicFrameCmd cyclic =
                                FillCycleFrameCmd(trType, ECatCommands.CMD_NPWR, data.iPhysAddr, 
                                (int)itemSm.uiPhysStartAdr, (int)itemSm.uiLength, "cyclic cmd",1, iOffset, iOffset);
                            data.liAdditionalCyclicCmds.Add(cyclic);
                        }
                    }
                }
                #region Cyclic Data Process Data Info
                // Send entries are only built when a receive PDO exists. In that case processdata
                // was created, so the array can be set. Commands with a zero offset are skipped in
                // both the count pass and the fill pass, which keeps the array fully populated.
                if (output)
                {
                    // The count and fill passes walk the dictionaries in the same order with the
                    // same tests, so iBitSend never exceeds the allocated length.
                    int iBitsSend = 0;
                    foreach (List<EthercatCyclicData> cyclicCollection in data.dictCyclicCmds.Values)
                    {
                        foreach (EthercatCyclicData cyclic in cyclicCollection)
                        {
                            if (cyclic.bHasOutputs)
                            {
                                if (cyclic.uiOffset > 0)
                                {
                                    iBitsSend++;
                                }
                            }
                        }
                    }
                    data.processdata.Send = new EtherCATConfigConfigSlaveProcessDataSend[iBitsSend];
                    int iBitSend = 0;
                    foreach (List<EthercatCyclicData> cyclicCollection in data.dictCyclicCmds.Values)
                    {
                        foreach (EthercatCyclicData cyclic in cyclicCollection)
                        {
                            if (cyclic.bHasOutputs)
                            {
                                if (cyclic.uiOffset > 0)
                                {
                                    data.processdata.Send[iBitSend] = new EtherCATConfigConfigSlaveProcessDataSend();
                                    // Bit length and start are cast from ulong to int for the
                                    // schema.
                                    data.processdata.Send[iBitSend].BitLength = (int)cyclic.ulSendBitLength;
                                    data.processdata.Send[iBitSend].BitStart = (int)cyclic.ulSendBitStartAddress;
                                    iBitSend++;
                                }
                            }
                        }
                    }
                }
                // Mirrors the send case for inputs, which are transmit PDOs.
                if (input)
                {
                    int iBitsRecv = 0;
                    foreach (List<EthercatCyclicData> cyclicCollection in data.dictCyclicCmds.Values)
                    {
                        foreach (EthercatCyclicData cyclic in cyclicCollection)
                        {
                            if (cyclic.bHasInputs)
                            {
                                if (cyclic.uiOffset > 0)
                                {
                                    iBitsRecv++;
                                }
                            }
                        }
                    }
                    data.processdata.Recv = new EtherCATConfigConfigSlaveProcessDataRecv[iBitsRecv];
                    int iBitRecv = 0;
                    foreach (List<EthercatCyclicData> cyclicCollection in data.dictCyclicCmds.Values)
                    {
                        foreach (EthercatCyclicData cyclic in cyclicCollection)
                        {
                            if (cyclic.bHasInputs)
                            {
                                if (cyclic.uiOffset > 0)
                                {
                                    data.processdata.Recv[iBitRecv] = new EtherCATConfigConfigSlaveProcessDataRecv();
                                    // Recv uses the receive bit range, which only input FMMUs
                                    // update.
                                    data.processdata.Recv[iBitRecv].BitLength = (int)cyclic.ulRecvBitLength;
                                    data.processdata.Recv[iBitRecv].BitStart = (int)cyclic.ulRecvBitStartAddress;
                                    iBitRecv++;
                                }
                            }
                        }
                    }
                }
                #endregion

                //Write PDI setting

                if (bRegReadErrors)
                {
                    // Watchdog and PDI values are written little-endian as 16 bits. Only the low
                    // 16 bits of the configured value are used.
                    aData = new byte[2];
                    // Example: 1000 is 0x03E8 and is written as E8 03.
                    aData[0] = (byte)(iRegReadErrors & 0xff);
                    aData[1] = (byte)((iRegReadErrors >> 8) & 0xff);
                    // The watchdog registers are written by physical address on INIT to PREOP
                    // only, after the sync manager and FMMU commands in list order.
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x400, aData,
                        "set PDI divider", false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                }

                if (bRegInvalidFrames)
                {
                    aData = new byte[2];
                    aData[0] = (byte)(iRegInvalidFrames & 0xff);
                    aData[1] = (byte)((iRegInvalidFrames >> 8) & 0xff);
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x410, aData,
                        "set PDI watchdog", false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                }

                if (bRegFwdError)
                {
                    aData = new byte[2];
                    aData[0] = (byte)(iRegFwdError & 0xff);
                    aData[1] = (byte)((iRegFwdError >> 8) & 0xff);
                    cmd = FillEcatCmd(liIP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x420, aData,
                        "set SM watchdog", false, 1, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                }

                // Set EEPROM assign to PDI in PreOP
                if (data.mailbox != null && data.byEEprom != null && data.byEEprom.Length >= 8)
                {

                    // During INIT to BOOT, the mailbox sync managers are reprogrammed with the
                    // bootstrap start and length from the EEPROM bytes. The receive manager takes
                    // bytes 4..7 and the send manager takes bytes 0..3.
                    List<TransitionType> trType = new List<TransitionType>();
                    // Bootstrap sync manager writes run only on INIT to BOOT, by physical address.
                    // They take the control byte from the configured manager, or 0 for a
                    // zero-length one.
                    trType.Add(TransitionType.IB);
                    string stComment = string.Empty;
                    if (smInfo != null)
                    {
                        iPdoSM = 0;
                        foreach (ETCStructSyncChannel item in smInfo)
                        {

                            bool bWrite = false;

                            switch (item.byType)
                            {
                                case 2:
                                    bWrite = true;
                                    stComment = string.Format("set sm {0} (bootstrap in)", iPdoSM);
                                    aData = new byte[8];
                                    aData[0] = data.byEEprom[4];
                                    aData[1] = data.byEEprom[5];
                                    aData[2] = data.byEEprom[6];
                                    aData[3] = data.byEEprom[7];
                                    aData[4] = item.byFlagTypeDir;
                                    aData[5] = item.byFlagEvent;
                                    if (item.uiLength > 0)
                                    {
                                        aData[6] = item.byFlagCtrl;
                                    }
                                    else
                                    {
                                        aData[6] = 0;
                                    }
                                    aData[7] = 0;
                                    break;
                                case 3:
                                    bWrite = true;
                                    stComment = string.Format("set sm {0} (bootstrap out)", iPdoSM);
                                    aData = new byte[8];
                                    // The four EEPROM bytes are copied unchanged, so start and
                                    // length keep their little-endian order.
                                    aData[0] = data.byEEprom[0];
                                    aData[1] = data.byEEprom[1];
                                    aData[2] = data.byEEprom[2];
                                    aData[3] = data.byEEprom[3];
                                    aData[4] = item.byFlagTypeDir;
                                    aData[5] = item.byFlagEvent;
                                    if (item.uiLength > 0)
                                    {
                                        aData[6] = item.byFlagCtrl;
                                    }
                                    else
                                    {
                                        aData[6] = 0;
                                    }
                                    aData[7] = 0;
                                    break;
                            }
                            if (bWrite)
                            {
                                // Address 0x800 + 8n uses the hardware number n, counted over all
                                // managers.
                                cmd = FillEcatCmd(trType, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x800 + (iPdoSM * 8),
                                               aData, stComment, false, 1, iBusCmdTimeout);
                                data.initcommands.Add(cmd);
                            }
                            iPdoSM++;

                        }
                    }
                }

				// assign EEPROM to PDI
				aData = new byte[] { 1 };

                // EEPROM goes to the PDI (value 1) on INIT to PREOP and INIT to BOOT. Only if the
                // helper asks for it is it given back to the master when leaving to INIT.
                cmd = FillEcatCmd(liIPIB, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x500, aData,
                    "assign EEProm to PDI", ECatCmdTypeRequires.cycle, false, 1, 3);
				data.initcommands.Add(cmd);
				
                // When AssignToPdi is true, the EEPROM goes back to ECAT on PI, SI and OI by
                // physical address. When it is false, the block further down returns it on IP and
                // BI by position instead.
                if(helper.AssignToPdi())
                {
                    //EEPROM to ECAT
                    List<TransitionType> liPSIO = new List<TransitionType>();
                    liPSIO.Add(TransitionType.PI);
                    liPSIO.Add(TransitionType.SI);
                    liPSIO.Add(TransitionType.OI);
                    aData = new byte[1]; 
                    cmd = FillEcatCmd(liPSIO, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x500, aData,
                        "assign EEPROM back to ECAT", ECatCmdTypeRequires.cycle, false, 1, 3);
                    data.initcommands.Add(cmd);
                }
                //Restore AutoInc
                aData = new byte[1]; 
                // liII holds only II, the INIT to INIT transition.
                List<TransitionType> liII = new List<TransitionType>();
                liII.Add(TransitionType.II);
                // On INIT to INIT the EEPROM is returned by position, using the raw negative
                // auto-increment value rather than the 16-bit form.
                cmd = FillEcatCmd(liII, ECatCommands.CMD_APWR, data.iAutoIncAddr, 0x500, aData,
                    "assign EEPROM back to ECAT", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                // Device to PreOP
                aData = new byte[] { 0x02, 0x00 };
                // The INIT to PREOP request, placed after all sync manager, FMMU, watchdog and
                // EEPROM commands in the list.
                cmd = FillEcatCmd(liIP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to preop", ECatCmdTypeRequires.cycle, false, 1, 300);
                data.initcommands.Add(cmd);

                //check device state
                aData = new byte[6];
                // Six bytes are read from 0x130 and compared with 02 00 00 00 00 00. Only the
                // first mask byte is non-zero.
                cmpData = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 };
                RetData = new byte[] { 0xF, 0x00, 0x00, 0x00, 0x00, 0x00 };
                // Covers SAFEOP to PREOP and OP to PREOP and waits up to the INIT to PREOP
                // timeout.
                cmd = FillEcatCmd(liPSSOOP, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, aData, cmpData,
                    RetData, iINIT2PREOP, "check device state for preop", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                // The INIT to PREOP check includes the error bit (mask 0x1F), so an error flag
                // fails it. Other transitions to PREOP mask with 0x0F.
                RetData = new byte[] { 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00 };
                cmd = FillEcatCmd(liIP, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, 
                    aData, cmpData,
                    RetData, iINIT2PREOP, "check device state for preop", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                //Assign EEPROM to PDI in Init
                if (!helper.AssignToPdi())
                {
                    aData = new byte[1];
                    List<TransitionType> liIPBI = new List<TransitionType>();
                    liIPBI.Add(TransitionType.IP);
                    liIPBI.Add(TransitionType.BI);
                    // Uses the raw negative auto-increment address. On INIT to PREOP it comes
                    // after the earlier EEPROM assignment to PDI in list order.
                    cmd = FillEcatCmd(liIPBI, ECatCommands.CMD_APWR, data.iAutoIncAddr, 0x500, aData,
                      "assign EEPROM back to ECAT", ECatCmdTypeRequires.cycle, false, 3);
                    data.initcommands.Add(cmd);                                   
                }
                // Device to BOOT
                List<TransitionType> liBI = new List<TransitionType>();
                // liBI holds only IB, the INIT to BOOT transition.
                liBI.Add(TransitionType.IB);
                // 0x13 requests BOOT with the error acknowledge bit set. The check then expects
                // status 3 under mask 0x1F.
                aData = new byte[] { 0x13, 0x00 };
                cmd = FillEcatCmd(liBI, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to BOOT", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                // Check device state
                aData = new byte[6];
                cmpData = new byte[] { 0x3, 0x00, 0x00, 0x00, 0x00, 0x00 };
                RetData = new byte[] { 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00 };
                cmd = FillEcatCmd(liBI, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, aData, cmpData,
                    RetData, iINIT2PREOP, "check device state to BOOT", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                //Device to SP
                List<TransitionType> liSP = new List<TransitionType>();
                // liSP holds only OS, the OP to SAFEOP transition.
                liSP.Add(TransitionType.OS);
                aData = new byte[] { 0x04, 0x00 };
                cmd = FillEcatCmd(liSP, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to SAFEOP", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                // The SAFEOP request is issued both for OP to SAFEOP and for PREOP to SAFEOP. The
                // OP to SAFEOP check uses the shorter back-to-SAFEOP timeout.
                cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to SAFEOP", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                //clear FMMU
                int iFMMU = 0;
                // FMMU n is cleared at 0x600 + 16n, numbered by its position in data.liFMMUS. That
                // list holds the FMMUs of all slave-type connectors, not only fmmuInfo.
                foreach (ETCStructMMUChannel item in data.liFMMUS)
                {
                    List<TransitionType> liTr = new List<TransitionType>();
                    // Process-data FMMUs are cleared when leaving SAFEOP or OP downward.
                    // Mailbox-state FMMUs are cleared only on transitions to INIT.
                    if (item.uiPhysStartAdr >= 0x900 || item.uiPhysStartAdr < 0x800)
                    {
                        liTr.Add(TransitionType.SP);
                        liTr.Add(TransitionType.SI);
                        liTr.Add(TransitionType.OP);
                        liTr.Add(TransitionType.OI);
                    }
                    else
                    {
                        liTr.Add(TransitionType.PI);
                        liTr.Add(TransitionType.BI);
                        liTr.Add(TransitionType.SI);
                        liTr.Add(TransitionType.OI);
                    }
                    aData = new byte[16];
                    string stCommentClear = string.Format("clear fmmu {0}", iFMMU);
                    cmd = FillEcatCmd(liTr, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x600 + (iFMMU * 16),
                                    aData, stCommentClear, false, iBusCmdTimeout);
                    data.initcommands.Add(cmd);
                    iFMMU++;
                }
                // Check device state
                aData = new byte[6];
                // SAFEOP checks mask with 0x1F, so an error flag fails them. PREOP to SAFEOP waits
                // up to iPREOP2SAFEOP and OP to SAFEOP up to iOP2SAFEOP.
                cmpData = new byte[] { 0x04, 0x00, 0x00, 0x00, 0x00, 0x00 };
                RetData = new byte[] { 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00 };
                cmd = FillEcatCmd(liPS, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, 
                    aData, cmpData,
                    RetData, iPREOP2SAFEOP, "check device state for SAFEOP", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);
                cmd = FillEcatCmd(liSP, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, aData, cmpData,
                    RetData, iOP2SAFEOP, "check device state for SAFEOP", ECatCmdTypeRequires.cycle, false, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                // Device to OP
                List<TransitionType> liSO = new List<TransitionType>();
                // liSO holds only SO. OP is requested with 08 00 and checked with the PREOP to
                // SAFEOP timeout.
                liSO.Add(TransitionType.SO);
                aData = new byte[] { 0x08, 0x00 };
                cmd = FillEcatCmd(liSO, ECatCommands.CMD_NPWR, data.iPhysAddr, 0x120, aData,
                    "set device state to OP", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                // Check device state
                aData = new byte[6];
                cmpData = new byte[] { 0x08, 0x00, 0x00, 0x00, 0x00, 0x00 };
                RetData = new byte[] { 0x1F, 0x00, 0x00, 0x00, 0x00, 0x00 };
                cmd = FillEcatCmd(liSO, ECatCommands.CMD_NPRD, data.iPhysAddr, 0x130, aData, cmpData,
                    RetData, iPREOP2SAFEOP, "check device state to OP", ECatCmdTypeRequires.cycle, false, 1, iBusCmdTimeout);
                data.initcommands.Add(cmd);

                #endregion
                // The class-wide offsets become the values computed from the bit sizes, replacing
                // whatever the FMMU loop added in between.
                _iInputOffset = iInputOffset;
                _iOutputOffset = iOutputOffset;
                // The same equalisation again after this slave's offsets are committed, so the
                // next slave also starts aligned.
                if (_bAutoConfig && _bMasterUseLRW && bIgnoreVirtual == false)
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
                // The record is appended after the class offsets are committed, so the order of
                // _arrSlaveData matches the call order.
                _arrSlaveData.Add(data);
            }
        }
	}
}
