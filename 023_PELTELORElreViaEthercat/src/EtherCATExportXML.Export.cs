/*
 * Builds the EtherCAT configuration for one master device, and either serializes it as XML into a
 * file or returns it as an object together with per-slave data. Both Export overloads run the same
 * steps in the same order. They resolve the master, read its settings, and may collect task
 * mappings from the host's IO application. They then gather the slave settings, compute the copy
 * infos and export the master parameters and the slaves into an EtherCATConfig. The steps share
 * their state through instance fields, such as the slave list, the task list and the in/out
 * offsets that are reset at the start of each export. BoolXmlTextWriter and the cached serializer
 * shape how values appear in the written XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        #region EtherCAT disgnations
        /// <summary>
        /// The values follow the EtherCAT datagram command codes, so the numbers carry meaning and
        /// must not be reordered or renumbered.
        /// </summary>
        private enum ECatCommands
        {
            CMD_NOP		    = 0, // No operation
            CMD_APRD		= 1, // Auto Increment Read (automatisches Adress-Inkrement ist vergleichbar mit einem shiftenden Register, der Slave enthaelt ZeroMarkup-Adresse (0000),Slave 1 (1. aktuelles Telegramm), Slave 2 ...)
            CMD_APWR		= 2, // Auto Increment Write
            CMD_APRW		= 3, // Auto Increment Read Write
            CMD_NPRD		= 4, // Node Read
            CMD_NPWR		= 5, // Node Write
            CMD_NPRW		= 6, // Node Read Write
            CMD_BRD		    = 7, // Broadcast Read
            CMD_BWR		    = 8, // Broadcast Write
            CMD_BRW		    = 9, // Broadcast Read Write
            CMD_LRD		    = 10, // Logical Read
            CMD_LWR		    = 11, // Logical Write
            CMD_LRW		    = 12, // Logical Read Write
            CMD_ARMW		= 13, // Autoincement Read Multiple Write	    NOTE: The ETG extended specification states that ARMW shall NOT be used with Red ECT or Yellow ECT devices
        }
        #endregion

        /// <summary>
        /// Holds EthercatSlaveData entries. FindSlave and the copy info pass walk it with a typed
        /// foreach, so any element of another type makes that cast throw.
        /// </summary>
        private ArrayList _arrSlaveData = new ArrayList();

        private bool _bAutoConfig = true;                       // automatically configure addresses (default = true)
        private uint _uiImageInStartAddress = 0x10800;          // start address in process image for inputs
        private uint _uiImageOutStartAddress = 0x10000;         // start address in process image for outputs
        private uint _uiEoeCount = 1;                           // Eoe ports used (used for carriing lines calculation)
        private uint _uiImageMailboxStartAddress = 0x080000;    // start address for mailboxes in process image
        private static int CYC_FRM_OFFSET = 0;                  // Byte offset in der Bedingung CheckForEndOfLastFrameWithPreCheck fuer Zyklusaufteilung.
        private LDictionary<IDeviceIdentification, XMLFileHelper> _dictHelper =
            new LDictionary<IDeviceIdentification, XMLFileHelper>();    // dictionary holding all EtherCATSlaves with corresponned xml helper-classes which retrieve the dc-offsets
        private static int ECAT_MAX_PACKET_SIZE = 1486;         // maximum telegram size in byte
        private Guid _guidBusTask = Guid.Empty;                 // guid of the associated bus task
        private List<IIOTaskUsage> _liTasks = new List<IIOTaskUsage>();         // list of mappings between master and tasks
        private Dictionary<Guid,int> _dictTasks = new Dictionary<Guid,int>();   // dictionary holding mapping between master and bus cycle times
        private static int PROCESS_IMAGE_FIRST_BIT_OFFSET = 0; // offset of the first valid bit in the process image for sync1 mapping (relates to pimage address 256)

        // cache for xml serializer
        public static readonly Lazy<XmlSerializer> S_EtherCatConfigSerializer = new Lazy<XmlSerializer>(() =>
            {
                // The override gives BitLength on the Send and Recv process data classes an
                // int-typed element of the same name. Lazy builds the serializer on first access
                // and every export reuses it, because XmlSerializer instances built with overrides
                // are not cached by the framework.
                XmlAttributes boolToInt = new XmlAttributes();   // this will convert all Type bool to int
                XmlElementAttribute element = new XmlElementAttribute();
                element.ElementName = "BitLength";
                element.DataType = "int";
                element.Type = typeof(int);
                boolToInt.XmlElements.Add(element);
                XmlAttributeOverrides xmlOverrides = new XmlAttributeOverrides();
                xmlOverrides.Add(typeof(EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataSend), "BitLength", boolToInt);
                xmlOverrides.Add(typeof(EtherCATConfigClass.EtherCATConfigConfigSlaveProcessDataRecv), "BitLength", boolToInt);
                return new XmlSerializer(typeof(EtherCATConfigClass.EtherCATConfig), xmlOverrides);
            });

        /// <summary> export the EtherCAT configuration </summary>
        public bool Export(string stFilePath, bool bCompressedFormat, int nProjectHandle, Guid masterGuid)
        {
            Stream stream = null;
            
            // If the stream could not be opened (null), nothing is written and the method returns
            // false.
            stream = AuthFile.Open(stFilePath, FileMode.Create);
            if (stream != null)
            {
                Encoding encoding = Encoding.GetEncoding("ISO8859-1");
                BoolXmlTextWriter writer = new BoolXmlTextWriter(stream, encoding);

                // Without Indented the writer keeps its default formatting and emits no line
                // breaks or indentation, which gives the compressed form.
                if (!bCompressedFormat)
                {
                    writer.Formatting = Formatting.Indented;
                }
                // An ApplicationException is rethrown to the caller. Any other failure is replaced
                // by a plain Exception carrying Strings.ErrorExportingXML, so its own message does
                // not reach the caller.
                try
                {
                    XmlSerializer ser = S_EtherCatConfigSerializer.Value;
                    EtherCATConfigClass.EtherCATConfig eCfg = new EtherCATConfigClass.EtherCATConfig();
                    eCfg.Config = new EtherCATConfigClass.EtherCATConfigConfig();


				    // These offsets are shared instance state used by the export steps. Resetting
				    // them here lets the same instance run several exports, each starting from
				    // zero.
				    _iInputOffset = 0;
				    _iOutputOffset = 0;

                    IDeviceObject master = null;
                    
                    // A non-empty guid that exists in the project selects that object. It yields
                    // null if the object is not an IDeviceObject. Any other guid falls back to
                    // GetMasterDevice.
                    if ((masterGuid != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, masterGuid))
                    {
                        IMetaObject moMaster = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid);
                        master = moMaster.Object as IDeviceObject;
                    }
                    else
                    {
                        master = GetMasterDevice();
                    }
					
                    // With no master nothing is serialized, but the stream is still closed and
                    // true is returned.
                    if (master != null)
                    {
                        // Runs before the flag test below and before the slave steps, so the
                        // master's settings are in place when they are read.
                        GetMasterSettings(master);

                        // bus cycle task settings
                        if ( (_bUseCycleTimes == true) && (_bCycleTimesInParams == false) && (_bMessagesPerTask == true))
                        {
                            // The bus task and _liTasks are refreshed only when cycle times are
                            // used, are not taken from the parameters, and messages are sent per
                            // task. Otherwise _liTasks keeps its previous content, which starts as
                            // an empty list.
                            _guidBusTask = ETCGlobalVariable.GetBusTask(master as IDeviceObject2);
                            // get the tasks from the device
                            IMetaObjectStub mosParent = ETCNotification.GetHostStub(master.MetaObject.ProjectHandle,
                                master.MetaObject.ObjectGuid);

                            if (mosParent != null)
                            {
                                // The mappings are taken only when the host is an IDeviceObject10
                                // whose driver info is an IDriverInfo2 and whose IoApplication
                                // object exists in the project. A null host stub skips all of
                                // this.
                                IMetaObject moPlc = APEnvironment.ObjectMgr.GetObjectToRead(
                                    mosParent.ProjectHandle, mosParent.ObjectGuid);

                                // get the mappings between master device and task stored within the plc logic objekt
                                if (moPlc.Object is IDeviceObject10)
                                {
                                    IDeviceObject10 devPlc = moPlc.Object as IDeviceObject10;

                                    if (devPlc.DriverInfo is IDriverInfo2)
                                    {
                                        Guid guidIoApplication = ((IDriverInfo2)devPlc.DriverInfo).IoApplication;
                                        if (APEnvironment.ObjectMgr.ExistsObject(mosParent.ProjectHandle, guidIoApplication))
                                        {
                                            _liTasks = devPlc.GetTaskMappings(guidIoApplication);
                                        }
                                    }
                                }
                            }
                        }

                        // Order matters here. The slave settings must be gathered before
                        // GenerateFQuameVikCopyInfos, which looks slaves up through FindSlave and
                        // writes copy infos into their cyclic data. Those copy infos are in place
                        // before ExportMasterParameters and ExportAllSlaves run.
                        GetAllSlaveSettings(master);
                        GenerateFQuameVikCopyInfos(nProjectHandle, masterGuid);
                        ExportMasterParameters(master, eCfg.Config);
                        ExportAllSlaves(master, eCfg.Config);

                        // Every text the serializer emits passes through BoolXmlTextWriter, so
                        // boolean values land as 0 and 1.
                        ser.Serialize(writer, eCfg);
                    }
                }
                catch (ApplicationException ex)
                {
                    throw ex;
                }
                catch
                {
                    throw new Exception(Strings.ErrorExportingXML);
                }
                stream.Close();
                return true;
            }
            return false;

        }

        /// <summary>
        /// Runs the same steps as the file export but returns the filled EtherCATConfig without
        /// serializing it. The per-slave dictionary from ExportAllSlaves is handed back through
        /// dictData. Exceptions are handled as in the file overload.
        /// </summary>
        public EtherCATConfigClass.EtherCATConfig Export(int nProjectHandle, Guid masterGuid, out LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> dictData)
        {
            try
            {
                EtherCATConfigClass.EtherCATConfig eCfg = new EtherCATConfigClass.EtherCATConfig();
                eCfg.Config = new EtherCATConfigClass.EtherCATConfigConfig();


                _iInputOffset = 0;
                _iOutputOffset = 0;

                IDeviceObject master = null;

                if ((masterGuid != Guid.Empty) && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, masterGuid))
                {
                    IMetaObject moMaster = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid);
                    master = moMaster.Object as IDeviceObject;
                }
                else
                {
                    master = GetMasterDevice();
                }

                if (master != null)
                {
                    GetMasterSettings(master);

                    // bus cycle task settings
                    if ((_bUseCycleTimes == true) && (_bCycleTimesInParams == false) && (_bMessagesPerTask == true))
                    {
                        _guidBusTask = ETCGlobalVariable.GetBusTask(master as IDeviceObject2);
                        // get the tasks from the device
                        IMetaObjectStub mosParent = ETCNotification.GetHostStub(master.MetaObject.ProjectHandle,
                            master.MetaObject.ObjectGuid);

                        if (mosParent != null)
                        {
                            IMetaObject moPlc = APEnvironment.ObjectMgr.GetObjectToRead(
                                mosParent.ProjectHandle, mosParent.ObjectGuid);

                            // get the mappings between master device and task stored within the plc logic objekt
                            if (moPlc.Object is IDeviceObject10)
                            {
                                IDeviceObject10 devPlc = moPlc.Object as IDeviceObject10;

                                if (devPlc.DriverInfo is IDriverInfo2)
                                {
                                    Guid guidIoApplication = ((IDriverInfo2)devPlc.DriverInfo).IoApplication;
                                    if (APEnvironment.ObjectMgr.ExistsObject(mosParent.ProjectHandle, guidIoApplication))
                                    {
                                        _liTasks = devPlc.GetTaskMappings(guidIoApplication);
                                    }
                                }
                            }
                        }
                    }

                    GetAllSlaveSettings(master);
                    GenerateFQuameVikCopyInfos(nProjectHandle, masterGuid);
                    ExportMasterParameters(master, eCfg.Config);
                    
                    // dictData is assigned only on this path and on the no-master path below,
                    // which covers every return.
                    dictData = ExportAllSlaves(master, eCfg.Config);

                    return eCfg;
                }
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch
            {
                throw new Exception(Strings.ErrorExportingXML);
            }
            // Reached only when no master was found. Both the result and dictData are then null.
            dictData = null;
            return null;
        }

        /// <summary>
        /// Routes WriteRaw and WriteString through Write, which turns the exact texts "true" and
        /// "false" into "1" and "0". Any string value that is exactly "true" or "false" is
        /// converted as well, not only values that were booleans.
        /// </summary>
        public class BoolXmlTextWriter : XmlTextWriter
        {
            private delegate void WriterMethod(string text);
            private WriterMethod _writeRaw;
            private WriterMethod _writeString;

            public BoolXmlTextWriter(TextWriter textWriter)
                : base(textWriter)
            {
                // A delegate made from base.WriteRaw binds the base implementation non-virtually.
                // Calling it from Write therefore does not loop back into the overrides below.
                _writeRaw = new WriterMethod(base.WriteRaw);
                _writeString = new WriterMethod(base.WriteString);
            }

            public BoolXmlTextWriter(Stream stream, Encoding encoding)
                : base(stream, encoding)
            {
                _writeRaw = new WriterMethod(base.WriteRaw);
                _writeString = new WriterMethod(base.WriteString);
            }

            private void Write(string text, WriterMethod funcWriter)
            {
                // Only strings of 4 or 5 characters can equal "true" or "false", so longer and
                // shorter texts skip the comparison. For example, "tree" passes the length and
                // first-letter checks, fails the equality test, breaks out of the switch and is
                // written unchanged through funcWriter.
                int l = text.Length;
                if (l == 4 || l == 5)
                {
                    switch (text[0])
                    {
                        case 'f':
                            if (text == "false")
                            {
                                // The replacement digit always goes out through base.WriteRaw,
                                // even on the WriteString path, because "0" and "1" need no
                                // escaping.
                                base.WriteRaw("0");
                                return;
                            }
                            break;
                        case 't':
                            if (text == "true")
                            {
                                base.WriteRaw("1");
                                return;
                            }
                            break;
                    }
                    funcWriter(text);
                }
                else
                    funcWriter(text);
            }
            public override void WriteRaw(string text)
            {
                Write(text, _writeRaw);
            }
            public override void WriteString(string text)
            {
                Write(text, _writeString);
            }
        }
        #region fsoe mapping
        /// <summary>
        /// Adds two copy entries per input-carrying cyclic command of the safety device: one from
        /// the device's input area to the host's output area (uiSizeIn bits), one from the host's
        /// input area to the device's output area (uiSizeOut bits). The EL6900 offsets advance by
        /// whole bytes only when no explicit copy data exists, so consecutive hosts are packed
        /// behind each other; with explicit copy data the offsets come from CopyFQuameVikData instead.
        /// </summary>
        internal void AddCopyInfo(EthercatSlaveData EL6900, uint uiSizeIn, uint uiSizeOut, ref uint uiEL6900OffsetRead, ref uint uiEL6900OffsetWrite, uint uiSlaveOffsetWrite, uint uiSlaveOffsetRead, uint uiSrcInputOffset, uint uiDstInputOffset, uint uiSrcOutputOffset, uint uiDstOutputOffset)
        {
            // Every cyclic command list of the device is walked. Each command with inputs gets its
            // own pair of entries, so a device with two input commands receives two pairs for the
            // same host.
            foreach (List<EthercatCyclicData> cyDataList in EL6900.dictCyclicCmds.Values)
            {
                foreach (EthercatCyclicData cyData in cyDataList)
                {
                    if (cyData.bHasInputs)
                    {
                        EthercatCopyInfo ci = new EthercatCopyInfo();
                        ci.uiBitSize = uiSizeIn;
                        // For example, a read offset of 100 with a source input adjustment of 0
                        // gives a source offset of 100. The destination is the host's output start
                        // plus its adjustment.
                        ci.uiSrcOffset = uiEL6900OffsetRead + uiSrcInputOffset;
                        ci.uiDstOffset = uiSlaveOffsetWrite + uiDstOutputOffset;
                        cyData.liCopyInfos.Add(ci);

                        ci = new EthercatCopyInfo();
                        ci.uiBitSize = uiSizeOut;
                        ci.uiSrcOffset = uiSlaveOffsetRead + uiSrcOutputOffset;
                        ci.uiDstOffset = uiEL6900OffsetWrite + uiDstInputOffset;
                        cyData.liCopyInfos.Add(ci);

                        if (EL6900.liCopyData.Count == 0)
                        {
                            // Integer division truncates here. For example, 48 bits advance the
                            // offset by 6, and 12 bits advance it by only 1.
                            uiEL6900OffsetRead += uiSizeIn / 8;
                            uiEL6900OffsetWrite += uiSizeOut / 8;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Links each logic device that lies below the given master to its host slaves and adds
        /// copy infos to its cyclic commands. The first pass maps each EL6900 guid to the parent of
        /// the matching logical device. The second pass finds the EL6900's last input and output
        /// start offsets. It then picks the host slaves either from explicit copy data or from the
        /// mapped devices under the host object, and passes their sizes and offsets to AddCopyInfo.
        /// </summary>
        internal void GenerateFQuameVikCopyInfos(int nProjectHandle, Guid masterGuid)
        {
            // calculate CopyInfo for FQuameVik
            if (ETCNotification.LogicalDevices != null && ETCNotification.LogicalDevices.DeviceGuids != null)
            {
                // Key is the EL6900 object guid, value is the parent of the logical device gd. If
                // several logical devices resolve to the same EL6900, the first one kept wins.
                Dictionary<Guid, Guid> dictModuleHost = new Dictionary<Guid, Guid>();
                foreach (Guid gd in ETCNotification.LogicalDevices.DeviceGuids)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gd))
                    {
                        IMetaObjectStub mosEL6900 = ETCNotification.GetMosEL6900(nProjectHandle, gd);
                        if (mosEL6900 != null)
                        {
                            // climb up hierarchy to check whether master is above
                            for (IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mosEL6900.ParentObjectGuid);
                                mos.ParentObjectGuid != Guid.Empty;
                                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid))
                            {
                                // Any ancestor matching masterGuid qualifies, at any depth. The
                                // climb ends at the first object whose parent guid is empty.
                                if (mos.ObjectGuid == masterGuid)
                                {
                                    // This stub is for the logical device gd, not for the EL6900.
                                    // So the stored host is the parent of gd.
                                    IMetaObjectStub mosParentEL6900 = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);

                                    // if so add entry to dictionary
                                    if (!dictModuleHost.ContainsKey(mosEL6900.ObjectGuid))
                                    {
                                        dictModuleHost.Add(mosEL6900.ObjectGuid, mosParentEL6900.ParentObjectGuid);
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (KeyValuePair<Guid, Guid> kvp in dictModuleHost)
                {
                    // EL6900s that have no entry in _arrSlaveData get no copy infos.
                    EthercatSlaveData EL6900 = FindSlave(kvp.Key);
                    if (EL6900 != null)
                    {
                        uint uiEL6900InputAddress = 0;
                        uint uiEL6900OutputAddress = 0;

                        // If several commands carry inputs or outputs, the last one enumerated
                        // wins. For example, input commands starting at 0 and at 64 leave 64. Both
                        // addresses stay 0 when none exists.
                        foreach (List<EthercatCyclicData> cyDataList in EL6900.dictCyclicCmds.Values)
                        {
                            foreach (EthercatCyclicData cyData in cyDataList)
                            {
                                if (cyData.bHasInputs)
                                {
                                    uiEL6900InputAddress = cyData.uiStartOffset;
                                }
                                if (cyData.bHasOutputs)
                                {
                                    uiEL6900OutputAddress = cyData.uiStartOffset;
                                }
                            }
                        }

                        List<EthercatSlaveData> hostSlaves = new List<EthercatSlaveData>();
                        // With explicit copy data, the hosts are the slaves whose instance equals
                        // some entry's destination instance. The EL6900 itself and duplicates are
                        // excluded. Without copy data, the hosts are the real devices mapped by
                        // the logical devices under the host object.
                        if (EL6900.liCopyData.Count > 0)
                        {

                            foreach (CopyFQuameVikData cfd in EL6900.liCopyData)
                            {
                                foreach (EthercatSlaveData slave in _arrSlaveData)
                                {
                                    if ((slave.uiInstance == cfd.uiDstInstance) && (hostSlaves.Contains(slave) != true) && (slave != EL6900))
                                    {
                                        hostSlaves.Add(slave);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // kvp.Value is the host object taken from dictModuleHost. Only its
                            // direct children that are ILogicalDevice are examined.
                            IMetaObjectStub mosMaster = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, kvp.Value);

                            foreach (Guid childGuid in mosMaster.SubObjectGuids)
                            {
                                IMetaObject moChild = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, childGuid);
                                if (moChild.Object is ILogicalDevice)
                                {
                                    ILogicalDevice ld = moChild.Object as ILogicalDevice;
                                    foreach (IMappedDevice md in ld.MappedDevices)
                                    {
                                        Guid guidChildReal = md.GetMappedDevice;
                                        if (Guid.Empty != guidChildReal)
                                        {
                                            // FindSlave returns null for a guid not in
                                            // _arrSlaveData, so such a device is skipped
                                            // here.
                                            EthercatSlaveData slave = FindSlave(guidChildReal);
                                            if (slave != null && hostSlaves.Contains(slave) != true)
                                            {
                                                hostSlaves.Add(slave);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        foreach (EthercatSlaveData slave in hostSlaves)
                        {
                            UInt32 uiSlaveOffsetWrite = 0;
                            UInt32 uiSlaveOffsetRead = 0;
                            // find in- and outputs of host device
                            foreach (List<EthercatCyclicData> cyDataList in slave.dictCyclicCmds.Values)
                            {
                                foreach (EthercatCyclicData cyData in cyDataList)
                                {
                                    if (cyData.bHasInputs)
                                    {
                                        uiSlaveOffsetRead = cyData.uiStartOffset;
                                    }
                                    if (cyData.bHasOutputs)
                                    {
                                        uiSlaveOffsetWrite = cyData.uiStartOffset;
                                    }
                                }
                            }
                            uint uiSizeIn = 0;
                            uint uiSizeOut = 0;
                            uint uiSrcInputOffset = 0;
                            uint uiDstInputOffset = 0;
                            uint uiSrcOutputOffset = 0;
                            uint uiDstOutputOffset = 0;

                            // Without copy data, the host's sizes are the sums of the entry sizes
                            // of PDO 0x1A00 (input) and PDO 0x1600 (output), and all adjustments
                            // stay 0. For example, entries of 16 and 32 give a uiSizeIn of 48. A
                            // null pdoitems sends the host to the else branch, which adds nothing
                            // when liCopyData is empty.
                            if (EL6900.liCopyData.Count == 0 && slave.pdoitems != null)
                            {
                                foreach (PDOITEM item in slave.pdoitems)
                                {
                                    if (item.uiIndex == 0x1A00)
                                    {
                                        foreach (PDOITEMENTRY entry in item.Entry)
                                        {
                                            uiSizeIn += entry.uiSize;
                                        }
                                    }
                                    if (item.uiIndex == 0x1600)
                                    {
                                        foreach (PDOITEMENTRY entry in item.Entry)
                                        {
                                            uiSizeOut += entry.uiSize;
                                        }
                                    }
                                }
                                AddCopyInfo(EL6900, uiSizeIn, uiSizeOut, ref uiEL6900InputAddress, ref uiEL6900OutputAddress, uiSlaveOffsetWrite, uiSlaveOffsetRead, uiSrcInputOffset, uiDstInputOffset, uiSrcOutputOffset, uiDstOutputOffset);
                            }
                            else
                            {
                                // Entries whose destination is this host set the input size and
                                // offsets. Entries whose source is this host set the output side.
                                // When both sides have been seen, one pair is added and the flags
                                // are reset. For example, an entry with destination 3 and 4 bytes
                                // followed by one with source 3 and 2 bytes adds a pair of 32 and
                                // 16 bits. A single entry with both instances equal to the host
                                // completes a pair by itself.
                                int thisHost = (int)slave.uiInstance;
                                bool writeMapped = false;
                                bool readMapped = false;

                                foreach (CopyFQuameVikData cfd in EL6900.liCopyData)
                                {
                                    if (cfd.uiDstInstance == thisHost)
                                    {
                                        uiSizeIn = cfd.uiByteLength * 8;
                                        uiDstOutputOffset = cfd.uiDstOffset;
                                        uiSrcInputOffset = cfd.uiSrcOffset;
                                        writeMapped = true;
                                    }
                                    if (cfd.uiSrcInstance == thisHost)
                                    {
                                        uiSizeOut = cfd.uiByteLength * 8;
                                        uiSrcOutputOffset = cfd.uiSrcOffset;
                                        uiDstInputOffset = cfd.uiDstOffset;
                                        readMapped = true;
                                    }
                                    if (readMapped && writeMapped)
                                    {
                                        readMapped = false;
                                        writeMapped = false;
                                        AddCopyInfo(EL6900, uiSizeIn, uiSizeOut, ref uiEL6900InputAddress, ref uiEL6900OutputAddress, uiSlaveOffsetWrite, uiSlaveOffsetRead, uiSrcInputOffset, uiDstInputOffset, uiSrcOutputOffset, uiDstOutputOffset);
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }
        #endregion
        /// <summary>
        /// Linear search that returns the first slave with a matching guid, or null when there is
        /// none.
        /// </summary>
        internal EthercatSlaveData FindSlave(Guid objectGuid)
        {
            foreach (EthercatSlaveData slave in _arrSlaveData)
            {
                if (slave.objectGuid == objectGuid)
                {
                    return slave;
                }
            }
            return null;
        }

    }

}
