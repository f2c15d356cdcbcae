/*
 * Builds a Sercos III configuration XML file (the SIIICfg model, written with XmlSerializer) from
 * a master device and the slave and module devices below it in the project tree. Export first
 * reads the master settings into instance fields: cycle time, topology mode and the
 * cross-communication list. It then walks each enabled slave and its modules, collecting per-slave
 * data into _arSlaveData while advancing shared input and output bit counters that place every
 * process variable in the master's process image. ExportAllSlaves turns that data into slave
 * entries, startup parameters and AT/MDT connections, and ExportCCSettings appends
 * cross-communication connections after them. GetParameterData reruns the same collection path to
 * look up where one module parameter lands in a connection. Because the fields carry results from
 * one step to the next, the steps must run in this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3.SCI;
using PELTELOR.ElreVia.DeviceEditorSercos3.SDDML;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    partial class ConfigExportSCIXML
    {
        /// <summary>
        /// Number of slaves collected so far. GetSlaveData takes each slave's connection number
        /// base from it (index * 2) before incrementing it, and ExportAllSlaves reads exactly this
        /// many entries from _arSlaveData.
        /// </summary>
        int _iNumerOfSlaves;
        /// <summary>
        /// Running bit position in the master's input image. Each slave and module appends its
        /// input bits here, aligned to byte or word boundaries, and ExportAllSlaves turns the final
        /// value into the input byte size.
        /// </summary>
        int _iInputBitCounter;
        /// <summary>
        /// Running bit position in the master's output image, advanced the same way as the input
        /// counter and turned into the output byte size at the end.
        /// </summary>
        int _iOutputBitCounter;
        /// <summary>
        /// Master communication cycle time read by GetMasterSettings. It is multiplied by each
        /// slave's cycle factor to get producer cycle times, so it must be read before any
        /// connection is generated.
        /// </summary>
        long _lMasterCycleTime;
        /// <summary>
        /// Set from the master's cross-communication parameter only when the adaption layer
        /// supports it; ExportCCSettings does nothing while it is false.
        /// </summary>
        bool _bCCEnabled = false;
        /// <summary>
        /// Cross-communication definitions loaded from the master connector when _bCCEnabled is
        /// true. Each entry has one producer and a list of consumers, both matched to slaves by
        /// topological address.
        /// </summary>
        List<CrossCommunication> _liCrossComm;

        /// <summary>
        /// When true, slave topological addresses come from
        /// Sercos3ConfigHelper.GetTopologyAddressByIndex instead of the topological-address
        /// parameter; GetMasterSettings sets it for each master.
        /// </summary>
        bool _bTopoloyByIndex = false;

        /// <summary>
        /// Sercos3SlaveData entries in collection order; later steps find slaves here by
        /// topological address, by index or by module guid.
        /// </summary>
        ArrayList _arSlaveData = new ArrayList();

        /// <summary>
        /// return master config device in the project
        /// </summary>
        /// <returns>null for not find it</returns>
        public static IDeviceObject GetMasterDevice()
        {
            // Requires exactly one selected node: no primary project, an empty selection or a
            // multiple selection all give null. The node is accepted when its device type is the
            // master type, or when one of its host-role connectors carries the common Sercos III
            // master interface; any other object gives null.
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;
            ISVNode[] selectedNodes = project.SelectedSVNodes;
            if (selectedNodes == null || selectedNodes.Length == 0)
                return null;
            if (selectedNodes.Length > 1)
                return null;
            // The stub check on the object type comes first, so only device objects are read in
            // full.
            IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(selectedNodes[0].ProjectHandle, selectedNodes[0].ObjectGuid);
                if (metaObject != null)
                {
                    IDeviceObject deviceObject = (IDeviceObject)metaObject.Object;
                    if (deviceObject.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                        return deviceObject;
                    foreach (IConnector con in deviceObject.Connectors)
                    {
                        if (con.ConnectorRole == ConnectorRole.Host &&
                            con.Interface == Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MASTER)
                            return deviceObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Get Master config device in the project used by slave.
        /// </summary>
        /// <param name="slaveGuid"></param>
        /// <returns></returns>
        public IDeviceObject GetMasterDevice(Guid slaveGuid)
        {
            // Walks from the given object up through its parents until a device has the master
            // interface on any connector, whatever its role, or has the master device type.
            // Reaching a parent guid of Guid.Empty ends the walk with null, as does an object that
            // is not a device.
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;
            int currentProjHandle = project.Handle;

            Guid curModuleChildGuid = slaveGuid;

            IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(currentProjHandle, curModuleChildGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                // go up parent object
                do
                {
                    IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(currentProjHandle, curModuleChildGuid);
                    if (metaObject != null)
                    {
                        IDeviceObject deviceObject = (IDeviceObject)metaObject.Object;
                        // search master connector
                        foreach (IConnector con in deviceObject.Connectors)
                        {
                            if (con.Interface == Sercos3DeviceDescriptionConverter.INTERFACE_COMMON_SERCOS3_MASTER)
                                return deviceObject;
                        }
                        if (deviceObject.DeviceIdentification.Type == Sercos3Constants.SERCOSMASTER_TYPE)
                            return deviceObject;
                        // Moves one level up; the topmost object has Guid.Empty as parent, which
                        // ends the loop.
                        curModuleChildGuid = metaObject.ParentObjectGuid;
                    }
                } while (curModuleChildGuid != Guid.Empty);
            }
            return null;
        }

        /// <summary>
        /// Version of the assembly that calls this getter, as the four-part Version text; it stays
        /// empty only when no calling assembly is found.
        /// </summary>
        public string ProductVersion
        {
            get
            {
                string productVersion = string.Empty;

                // plugin build - deliver DeviceEditorSercos3 version
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetCallingAssembly();
                if (asm != null)
                    productVersion = asm.GetName().Version.ToString();
                return productVersion;
            }
        }

        #region Export

        /// <summary>
        /// Adds one connection per cross-communication entry. The producer's and each consumer's
        /// Sercos address and configuration flags come from the _arSlaveData entry with the same
        /// topological address. If no slave matches, the address stays unset and the cycle factor
        /// stays 1.
        /// </summary>
        void ExportCCSettings(masterType master)
        {
            if (_bCCEnabled)
            {
                foreach (CrossCommunication liCC in _liCrossComm)
                {
                    bool bFixCfg = false;
                    uint cycleFactor = 1;
                    connection conn = new connection();

                    bool bConnectionByLength = false;
                    bool bIsDrive = false;

                    // get slavedata, producer & consumer
                    foreach (Sercos3SlaveData slavedata in _arSlaveData)
                    {
                        if (slavedata.usTopologicalAddress == liCC.Producer.usTopologicalAddress)
                        {
                            conn.producer.SERCOSaddress = slavedata.stSercosAddress;
                            cycleFactor = slavedata.uiCycleFactor;

                            foreach (uint scptype in slavedata.scptypes)
                            {
                                // A slave counts as fixed-configuration when any of its SCP types
                                // has the FIXCFG profile under SCP_MASK. A fixed slave gets
                                // neither the default-connection bit nor an IDN list.
                                if ((scptype & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                                    bFixCfg = true;
                            }

                            bConnectionByLength = slavedata.bConnectionByLength;
                            // The producer's FSP decides whether the I/O bits are added to the
                            // producer setup and to every consumer setup below.
                            bIsDrive = (slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE;
                        }
                    }
                    // An explicit cycle time on the entry wins. Otherwise the master cycle time is
                    // multiplied by the producer's cycle factor, e.g. 1000 * 4 = 4000.
                    if (liCC.uiCycleTime != 0)
                        conn.producer.producerCycleTime = liCC.uiCycleTime;
                    else
                        conn.producer.producerCycleTime = (uint)_lMasterCycleTime * cycleFactor;
                    conn.producer.connectionInstance = 0;
                    // A producer that is not fixed gets the default-connection bit and, unless it
                    // connects by length, the producer IDN as its only list entry.
                    if (!bFixCfg)
                    {
                        conn.producer.setup = 0x8000; // defaultConnection
                        // idns are filled in cByLenght is false
                        if (!bConnectionByLength)
                            conn.producer.idnList.idnCollection.Add(liCC.Producer.IDN.ToString());
                    }
                    // Connection by length is taken from the producer slave and applied here to
                    // the producer and below to every consumer, so a setup of 0x8000 becomes
                    // 0x8010.
                    if (bConnectionByLength)
                        conn.producer.setup |= 0x10;

                    // Example: a producer that is neither a drive nor fixed and connects by IDN
                    // ends with setup 0x8000 | 0xA = 0x800A.
                    if (!bIsDrive)
                        conn.producer.setup |= 0xA;  // connection type I/O, Frametrigger master slave

                    // get slavedata, producer & consumer
                    foreach (CCSetting ccsetting in liCC.Consumer)
                    {
                        consumer consume = new consumer();
                        // Reset for each consumer, because here the fixed-configuration check is
                        // about the consumer slave. bConnectionByLength and bIsDrive still come
                        // from the producer.
                        bFixCfg = false;
                        foreach (Sercos3SlaveData slavedata in _arSlaveData)
                        {
                            if (slavedata.usTopologicalAddress == ccsetting.usTopologicalAddress)
                            {
                                consume.SERCOSaddress = slavedata.stSercosAddress;
                                foreach (uint scptype in slavedata.scptypes)
                                {
                                    if ((scptype & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                                        bFixCfg = true;
                                }
                            }
                        }
                        consume.allowedDataLosses = 5;
                        // Consumer instances are numbered from 1 in list order, so the third
                        // consumer gets instance 3; the producer always uses instance 0.
                        consume.connectionInstance = (byte)(conn.consumerCollection.Count + 1);

                        if (!bFixCfg)
                        {
                            if (!bConnectionByLength)
                            {
                                consume.idnList.idnCollection.Add(ccsetting.IDN.ToString());
                            }
                            consume.setup = 0x8000; // defaultConnection
                        }

                        // connection by length
                        if (bConnectionByLength)
                            consume.setup |= 0x10;

                        if (!bIsDrive)
                            consume.setup |= 0xA;  // connection type I/O, Frametrigger master slave only in slave connections

                        conn.consumerCollection.Add(consume);

                    }
                    // Numbered after everything already in the master: with four slave connections
                    // present, the first cross-communication connection gets 5.
                    conn.connectionNumber = (uint)(master.connectionCollection.Count + 1);
                    master.connectionCollection.Add(conn);
                }

            }
        }

        /// <summary>
        /// export into file
        /// </summary>
        /// <param name="stFilePath">file path</param>
        public bool Export(string stFilePath, bool bCompressed, int nProjectHandle, Guid masterGuid)
        {
            // The bit counters restart on every export; they position every variable in the
            // process image built below.
            _iInputBitCounter = 0;
            _iOutputBitCounter = 0;

            Stream fs = null;
            // FileMode.Create replaces an existing file. An exception from File.Open is not caught
            // here and reaches the caller; once opened, the stream is closed after the try block
            // in every case.
            fs = File.Open(stFilePath, FileMode.Create);

            if (fs != null)
            {
                // define writer
                Encoding enc = Encoding.GetEncoding("ISO8859-1");
                XmlTextWriter w = new XmlTextWriter(fs, enc);
                w.Formatting = Formatting.Indented;

                // file content
                try
                {
                    XmlSerializer s = new XmlSerializer(typeof(SIIICfg));

                    SIIICfg nc = new SIIICfg();
                    nc.engTool.name = "ElreVia";
                    nc.engTool.version = this.ProductVersion;
                    masterType master = new masterType();
                    nc.master = master;

                    // find master
                    IDeviceObject masterDevice = null;
                    // A given master guid is used only when that object exists in the given
                    // project. Otherwise the master comes from the single selected node in the
                    // primary project.
                    if (masterGuid != Guid.Empty && SystemInstances.ObjectMgr.ExistsObject(nProjectHandle, masterGuid))
                    {
                        masterDevice = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, masterGuid).Object as IDeviceObject;
                    }
                    else
                    {
                        masterDevice = ConfigExportSCIXML.GetMasterDevice();
                    }
                    // Without a master nothing is serialized, so the file is left empty.
                    if (masterDevice != null)
                    {
                        // get master data with all slave data
                        GetMasterSettings(masterDevice, master);
                        // Order matters. Master settings set the cycle time, topology mode and
                        // cross-communication list before slaves are read. Slaves must be
                        // collected before ExportAllSlaves builds their connections, and
                        // ExportCCSettings runs last so its connection numbers follow the slave
                        // connections.
                        GetAllSlaveSettings(masterDevice);

                        // add all slaves to file
                        ExportAllSlaves(master);

                        // export cross communication
                        ExportCCSettings(master);

                        // The version element is set just before serialization; nc already holds
                        // the engineering tool name and this assembly's version.
                        nc.SIIIcfg_Version = new SIIIcfg_VersionType();
                        s.Serialize(w, nc);
                    }
                    
                }
                catch
                {
                    // Any exception during collection or serialization is reported through the
                    // message service. The method still closes the file and returns true, so the
                    // return value only tells whether the file was opened.
                    SystemInstances.MessageService.Error(strings.ErrorExportingXML, "ErrorExportingXML");
                }

                fs.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return a Sercos3ExportParameterData for a given Object (Module) Guid, ParameterId and SubIndex
        /// the ExportParameterData contain all information to configure a parameter.
        /// The data are supplemented by data other parameter of the same module that address other coulmns or rows in the SDDML-File for the slave.
        /// To get a compelete list of all parameter of a module use the interface of ConfigExportXML.
        /// </summary>
        /// <param name="ObjectGuid"></param>
        /// <param name="uiParameterID"></param>
        /// <param name="uiSubIndex"></param>
        /// <returns></returns>
        public Sercos3ExportParameterData GetParameterData(Guid ObjectGuid, uint uiParameterID, uint uiSubIndex)
        {
            // Rebuilds the master and slave data for the master found above the given object,
            // through the same collection path Export uses, and then searches the result.
            masterType master = new masterType();

            // Throws ArgumentException when no master is found above the object, when the object
            // is not a collected module, when the parameter id is absent, or when the sub-index is
            // out of range.
            IDeviceObject curMaster = GetMasterDevice(ObjectGuid);
            if (curMaster == null)
                throw new ArgumentException("Master for given ObjectGuid not found");
            GetMasterSettings(curMaster, master);

            GetAllSlaveSettings(curMaster);

            // Search module in saved settings
            Sercos3ModuleData module = null;
            // Finds the module data recorded by GetModuleSettings for this object. Only modules
            // that were neither excluded nor disabled have an entry; any other object ends in the
            // ArgumentException below.
            foreach (Sercos3SlaveData slavedata in _arSlaveData)
            {
                foreach (Sercos3ModuleData moduleList in slavedata.moduleList)
                {
                    if (moduleList.ObjectGuid == ObjectGuid)
                    {
                        module = moduleList;
                        break;
                    }
                }
            }
            if (module == null)
                throw new ArgumentException("ObjectGuid not found");


            // Search parameter in parameterlist of module
            Sercos3ExportParameterData nParam = null;
            // There is no break, so if several entries share the parameter id, the last one is
            // returned.
            foreach (Sercos3ExportParameterData para in module.paramlist)
            {
                if (para.uiParameterId == uiParameterID)
                {
                    nParam = para;
                }
            }
            if (nParam == null)
                throw new ArgumentException("ParameterID not found");

            // Search Subparameter in subelementlist of parameter
            if (uiSubIndex != uint.MaxValue)
            {
                if (nParam.subelements.Count > uiSubIndex)
                {
                    return nParam.subelements[(int)uiSubIndex];
                }
                else
                {
                    throw new ArgumentException("SubIndex not found");
                }
            }
            else
            {
                return nParam;
            }
        }

        #endregion

        #region Utility

        /// <summary>
        /// Clamps a connection's data length first to 6..260 bytes (0x6..0x104). If the first SCP
        /// type in filehelper is a SubDeviceTypeSCP whose messaging protocol has a container at
        /// index uiConnectionCount, the length is then clamped again to that container's min and
        /// max, each plus 2. Example: 300 becomes 260, and with a container max of 40 it then
        /// becomes 42.
        /// </summary>
        internal void CheckConnectionSize(
            connection connection, uint uiConnectionCount, Sercos3XMLFileHelper filehelper)
        {
            if (connection.actualDataLength > 0x104)
            {
                connection.actualDataLength = 0x104;
            }
            if (connection.actualDataLength < 0x6)
            {
                connection.actualDataLength = 0x6;
            }
            if (filehelper.SCPType != null && filehelper.SCPType.Length > 0)
            {
                SCPType nScpType = filehelper.SCPType[0];
                if (nScpType != null)
                {
                    if (nScpType is SubDeviceTypeSCP)
                    {
                        SubDeviceTypeSCP nSubType = nScpType as SubDeviceTypeSCP;
                        if (nSubType.Classes != null)
                        {
                            if (nSubType.Classes.SercosMessagingProtocol != null)
                            {
                                if (nSubType.Classes.SercosMessagingProtocol.Container.Length > uiConnectionCount)
                                {
                                    SCP_SMP_StructureTypeContainer container = nSubType.Classes.SercosMessagingProtocol.Container[uiConnectionCount];
                                    // Container limits are widened by 2 bytes before the
                                    // comparison.
                                    if (connection.actualDataLength > container.MaxLengthOfContainer + 2)
                                    {
                                        connection.actualDataLength = container.MaxLengthOfContainer + 2;
                                    }
                                    if (connection.actualDataLength < container.MinLengthOfContainer + 2)
                                    {
                                        connection.actualDataLength = container.MinLengthOfContainer + 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        #region Connections

        /// <summary>
        /// Builds one slave's cyclic connections into slavedata.connections. An AT connection (base
        /// + 1), produced by the slave, is added when ATList has entries, and an MDT connection
        /// (base + 2), consumed by the slave, when MDTList has entries. With bWithSafety and a file
        /// helper, messaging connections (base + 3 and base + 5) are added for the slave's IEC
        /// module ids.
        /// </summary>
        internal void GenerateSlaveConnections(Sercos3SlaveData slavedata, bool bFixCfg,
            bool bWithSafety, Sercos3XMLFileHelper filehelper)
        {
            if (slavedata.ATList.Count > 0)
            {
                connection conn1 = new connection();
                if (bWithSafety)
                {
                    // Bits round up to whole 16-bit words, then two bytes per word: 40 bits gives
                    // (55 / 16) * 2 = 6 bytes, or 8 with safety.
                    conn1.actualDataLength = ((slavedata.uiATBitSize + 15) / 16) * 2 + 2;
                }
                else
                {
                    conn1.actualDataLength = ((slavedata.uiATBitSize + 15) / 16) * 2;
                }
                // With uiConnectionNumber = slave index * 2, slave 0 gets connections 1 and 2 and
                // slave 1 gets 3 and 4.
                conn1.connectionNumber = slavedata.uiConnectionNumber + 1;
                conn1.producer.SERCOSaddress = slavedata.stSercosAddress;
                // The cycle time is the master cycle time times the slave's factor, computed the
                // same way as in ExportCCSettings.
                conn1.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
                // The producer setup starts from 0xC000. IDNs are listed only for slaves that are
                // neither fixed-configuration nor connected by length.
                conn1.producer.setup = 0xC000;
                if (!bFixCfg && !slavedata.bConnectionByLength)
                    conn1.producer.idnList.idnCollection.AddRange(slavedata.ATList);
                // I/O slaves add 0x10 for length-based or fixed configuration, plus one bit for
                // the connection check mode: 0x2 for Async, 0x1 for Async_WD and none for Sync.
                if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                {
                    if (slavedata.bConnectionByLength || bFixCfg)
                        conn1.producer.setup |= 0x10;
                    switch (slavedata.ConnectionCheck)
                    {
                        case (ConnectionCheck.Async):
                            conn1.producer.setup |= 0x2;
                            break;
                        case (ConnectionCheck.Async_WD):
                            conn1.producer.setup |= 0x1;
                            break;
                        case (ConnectionCheck.Sync):
                            break;
                    }
                }
                conn1.producer.connectionInstance = 0;
                conn1.producer.assignedConnectionCapability = 0xffff;
                consumer cons1 = new consumer();
                // The AT consumer and the MDT producer both use the address text "65535", while
                // the slave's own address is on the other end of each connection.
                cons1.SERCOSaddress = "65535";
                cons1.allowedDataLosses = 5;
                // Drive slaves get a telegram type entry on both the AT and the MDT: a write of a
                // 2-byte value to the fixed IDN text, with byteSize taken from the data length.
                if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                {
                    conn1.telegramType = new parameterType();
                    conn1.telegramType.idn = "S-0-0015.0.0";
                    conn1.telegramType.data = new byte[2];
                    conn1.telegramType.data[0] = 0x7;
                    conn1.telegramType.byteSize = (uint)conn1.telegramType.data.Length;
                    conn1.telegramType.action = actionType.WR;
                }
                cons1.assignedConnectionCapability = 0xffff;
                conn1.consumerCollection.Add(cons1);
                slavedata.connections.Add(conn1);
            }
            if (slavedata.MDTList.Count > 0)
            {
                connection conn2 = new connection();
                if (bWithSafety)
                {
                    conn2.actualDataLength = ((slavedata.uiMDTBitSize + 15) / 16) * 2 + 2;
                }
                else
                {
                    conn2.actualDataLength = ((slavedata.uiMDTBitSize + 15) / 16) * 2;
                }
                conn2.connectionNumber = slavedata.uiConnectionNumber + 2;
                conn2.producer.SERCOSaddress = "65535";
                conn2.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
                conn2.producer.assignedConnectionCapability = 0xffff;
                consumer cons2 = new consumer();
                cons2.SERCOSaddress = slavedata.stSercosAddress;
                // The MDT consumer, the slave, gets the default-connection setup plus the same I/O
                // and check bits as the AT producer.
                cons2.setup = 0x8000;
                if (!bFixCfg && !slavedata.bConnectionByLength)
                    cons2.idnList.idnCollection.AddRange(slavedata.MDTList);
                if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                {
                    if (slavedata.bConnectionByLength || bFixCfg)
                        cons2.setup |= 0x10;
                    switch (slavedata.ConnectionCheck)
                    {
                        case (ConnectionCheck.Async):
                            cons2.setup |= 0x2;
                            break;
                        case (ConnectionCheck.Async_WD):
                            cons2.setup |= 0x1;
                            break;
                        case (ConnectionCheck.Sync):
                            break;
                    }
                }
                cons2.connectionInstance = 1;
                cons2.allowedDataLosses = 5;
                cons2.assignedConnectionCapability = 0xffff;
                if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                {
                    conn2.telegramType = new parameterType();
                    conn2.telegramType.idn = "S-0-0015.0.0";
                    conn2.telegramType.data = new byte[2];
                    conn2.telegramType.data[0] = 0x7;
                    conn2.telegramType.byteSize = (byte)conn2.telegramType.data.Length;
                    conn2.telegramType.action = actionType.WR;
                }
                conn2.consumerCollection.Add(cons2);
                slavedata.connections.Add(conn2);
            }
            // Safety messaging connections are built only when requested, with a file helper for
            // the size limits, and when the slave or its modules carry IEC module ids.
            if (bWithSafety && filehelper != null && slavedata.liIecModIds.Count > 0)
            {
                EIDN eidnMasterSafety = new EIDN();
                // Container IDN used for any module id without an SMP function group; the group
                // found for a module replaces its value.
                eidnMasterSafety.Parse("S-0-1101.0.1");
                ushort usSessionId = 0;
                bool bSMPGroup = false;
                // create connection
                connection conn1 = new connection();
                connection conn2 = new connection();
                consumer cons1 = new consumer();
                consumer cons2 = new consumer();
                // index counts output containers for CheckConnectionSize; the input connection is
                // checked against index + 1.
                uint index = 0;
                for (uint i = 0; i < slavedata.liIecModIds.Count; i++)
                {
                    eidnMasterSafety.uiSI = 1;
                    SafetyConnectionSMP smp = new SafetyConnectionSMP();
                    slavedata.liSafetyConnection.Add(smp);
                    smp.uiIecModId = slavedata.liIecModIds[(int)i];
                    FunctionGroupItem fgItem;
                    // When the module id is not in dictSMPGroups, fgItem comes back null and the
                    // previous container IDN stays.
                    if (slavedata.dictSMPGroups.TryGetValue(smp.uiIecModId, out fgItem))
                    {
                        // outputs
                        eidnMasterSafety.Bin = fgItem.PDOut.EIDN.Bin;
                    }
                    // When bSMPGroup is set, the current output connection is size-checked and
                    // replaced, so each module gets its own. Otherwise all module ids share conn1
                    // and cons1.
                    if (bSMPGroup)
                    {
                        CheckConnectionSize(conn1, index, filehelper);

                        conn1 = new connection();
                        cons1 = new consumer();
                        index++;
                    }
                    {
                        conn1.connectionNumber = slavedata.uiConnectionNumber + 3;
                        // The first module sets a 2-byte base length. Each module then adds the
                        // bytes of its output channels (width * count / 8, e.g. 8 * 4 / 8 = 4), or
                        // 4 bytes when it has no function group.
                        if (conn1.actualDataLength == 0)
                            conn1.actualDataLength += 2;
                        if (fgItem != null)
                        {
                            conn1.actualDataLength += (uint)(fgItem.PDOut.uiChannelWidth * fgItem.PDOut.uiChannelNbr) / 8;
                        }
                        else
                        {
                            conn1.actualDataLength += 4;
                        }
                        conn1.producer.SERCOSaddress = "65535";
                        conn1.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;

                    }
                    {
                        cons1.SERCOSaddress = slavedata.stSercosAddress;
                        // Drive slaves use capability 4 on the output consumer and 5 on the input
                        // producer; other slaves use 0xFFFF on both.
                        cons1.setup = 0x8002;
                        cons1.connectionInstance = 1;
                        cons1.allowedDataLosses = 5;
                        if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                        {
                            cons1.assignedConnectionCapability = 4;
                        }
                        else
                        {
                            cons1.assignedConnectionCapability = 0xFFFF;
                        }
                    }
                    // The cyclic and acyclic channels of one module use consecutive session ids,
                    // e.g. 0 and 1 for the first module and 2 and 3 for the next.
                    smp.CyclicOut.uiSessionId = usSessionId;
                    smp.CyclicOut.uiContainerIDN = eidnMasterSafety.Bin;
                    smp.AcyclicOut.uiSessionId = (ushort)(usSessionId + 1);
                    smp.AcyclicOut.uiContainerIDN = eidnMasterSafety.Bin;
                    // The container IDN enters the consumer list only once, even when several
                    // modules share it.
                    if (!cons1.idnList.idnCollection.Contains(eidnMasterSafety.ToString()))
                        cons1.idnList.idnCollection.Add(eidnMasterSafety.ToString());
                    eidnMasterSafety.uiSI = 0;

                    // The shared output connection is attached on the first pass, so later modules
                    // extend it in place instead of adding it again.
                    if (bSMPGroup || i == 0)
                    {
                        conn1.consumerCollection.Add(cons1);
                        slavedata.connections.Add(conn1);
                    }
                    if (slavedata.dictSMPGroups.TryGetValue(smp.uiIecModId, out fgItem))
                    {
                        // inputs
                        eidnMasterSafety.Bin = fgItem.PDIn.EIDN.Bin;
                    }
                    if (bSMPGroup)
                    {
                        CheckConnectionSize(conn2, index + 1, filehelper);
                        conn2 = new connection();
                        cons2 = new consumer();
                    }

                    // The input connection mirrors the output one with the slave as producer,
                    // sized from the group's PDIn channels or from 4 bytes.
                    conn2.connectionNumber = slavedata.uiConnectionNumber + 5;
                    if (conn2.actualDataLength == 0)
                        conn2.actualDataLength += 2;
                    if (fgItem != null)
                    {
                        conn2.actualDataLength += (uint)(fgItem.PDIn.uiChannelWidth * fgItem.PDIn.uiChannelNbr) / 8;
                    }
                    else
                    {
                        conn2.actualDataLength += 4;
                    }
                    conn2.producer.SERCOSaddress = slavedata.stSercosAddress;
                    conn2.producer.producerCycleTime = (uint)_lMasterCycleTime * slavedata.uiCycleFactor;
                    smp.CyclicIn.uiSessionId = usSessionId;
                    smp.CyclicIn.uiContainerIDN = eidnMasterSafety.Bin;
                    smp.AcyclicIn.uiSessionId = (ushort)(usSessionId + 1);
                    smp.AcyclicIn.uiContainerIDN = eidnMasterSafety.Bin;
                    if (!conn2.producer.idnList.idnCollection.Contains(eidnMasterSafety.ToString()))
                        conn2.producer.idnList.idnCollection.Add(eidnMasterSafety.ToString());
                    eidnMasterSafety.uiSI++;
                    conn2.producer.setup = 0xC002;
                    cons2.SERCOSaddress = "65535";
                    cons2.allowedDataLosses = 5;
                    if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_DRIVE)
                    {
                        conn2.producer.assignedConnectionCapability = 5;
                    }
                    else
                    {
                        conn2.producer.assignedConnectionCapability = 0xFFFF;
                    }
                    if (bSMPGroup || i == 0)
                    {
                        slavedata.connections.Add(conn2);
                        conn2.consumerCollection.Add(cons2);
                    }
                    // Session ids advance by 2 per module only without SMP I/O groups; with bSmpIO
                    // set, all modules keep the same ids.
                    if (!slavedata.bSmpIO)
                    {
                        usSessionId += 2;
                    }
                }
                // Final size checks for the last output and input connections, once every module
                // id has been added.
                CheckConnectionSize(conn1, index, filehelper);
                CheckConnectionSize(conn2, index + 1, filehelper);
            }
        }

        #endregion 

        /// <summary>
        /// Turns each collected slave into a slave element and its connections, in collection
        /// order, and adds the slave's process variables to the master's image. It reads the first
        /// _iNumerOfSlaves entries of _arSlaveData, so the count and the list must stay in step. At
        /// the end the image sizes are the bit counters rounded up to bytes.
        /// </summary>
        void ExportAllSlaves(masterType master)
        {
            for (int i = 0; i < _iNumerOfSlaves; i++)
            {
                Sercos3SlaveData slavedata = _arSlaveData[i] as Sercos3SlaveData;

                // create slaves
                slave s = new slave();

                bool bFixCfg = false;

                foreach (uint scptype in slavedata.scptypes)
                {
                    if ((scptype & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                        bFixCfg = true;
                }

                s.optional = slavedata.bOptional;
                s.SERCOSaddress = slavedata.stSercosAddress;
                s.cp2.mandatoryParameters.allowedMstLosses = 0x3;
                if (slavedata.functionGroups.Count > 0)
                    s.cp2.mandatoryParameters.functionGroups.idnCollection.AddRange(slavedata.functionGroups);
                if (slavedata.moduleTypeCodes.Count > 0)
                {
                    s.cp2.mandatoryParameters.moduleTypeCodes.dataCollection.AddRange(slavedata.moduleTypeCodes);
                }
                foreach (uint scptype in slavedata.scptypes)
                {
                    SCPclassification scpclassification = new SCPclassification();
                    // Each SCP type splits into a profile id, which is the masked bits shifted
                    // down by 8, and a version, which is the bits outside the mask.
                    scpclassification.ProfileID = (byte)((scptype & Sercos3Constants.SCP_MASK) >> 8);
                    scpclassification.version = scptype & (~Sercos3Constants.SCP_MASK);
                    s.cp2.mandatoryParameters.SCPclassificationCollection.Add(scpclassification);
                }
                // A slave with no SCP types still gets one classification: the VARCFG profile with
                // version 1.
                if (slavedata.scptypes.Count == 0)
                {
                    SCPclassification scpclassification = new SCPclassification();
                    scpclassification.ProfileID = (byte)((Sercos3Constants.SCP_VARCFG & Sercos3Constants.SCP_MASK) >> 8);
                    scpclassification.version = 0x1;
                    s.cp2.mandatoryParameters.SCPclassificationCollection.Add(scpclassification);
                }
                // Slaves with replaced function groups get phase 2 entries ahead of their own
                // parameters: a write of the replacement list to IDN1500 SE 11, an execute on SE
                // 12, and a 4-byte write for each replacement parameter.
                if (slavedata.liRegplacedFgEidn.Count > 0)
                {
                    EIDN replaceEidn = new EIDN();
                    replaceEidn.uiIDN = Sercos3Constants.IDN1500;
                    replaceEidn.uiSE = 11;

                    parameterType regplaceParam = new parameterType();
                    regplaceParam.idn = replaceEidn.ToString();
                    regplaceParam.action = actionType.WR;
                    // Layout: two 2-byte length fields, both holding the list length in bytes,
                    // then one 4-byte value per EIDN. Three EIDNs give 16 bytes, with 12 and 12 in
                    // the header and values at offsets 4, 8 and 12.
                    byte[] content = new byte[4 + (slavedata.liRegplacedFgEidn.Count) * 4];
                    PrmDataUtil.SetValue(content, 0, new DataType("", 2, false), (slavedata.liRegplacedFgEidn.Count) * 4);
                    PrmDataUtil.SetValue(content, 2, new DataType("", 2, false), (slavedata.liRegplacedFgEidn.Count) * 4);
                    for (int fgIndex = 0; fgIndex < slavedata.liRegplacedFgEidn.Count; fgIndex++)
                    {
                        PrmDataUtil.SetValue(content, fgIndex * 4 + 4, new DataType("", 4, false), slavedata.liRegplacedFgEidn[fgIndex]);
                    }
                    regplaceParam.byteSize = (uint)content.Length;
                    regplaceParam.data = content;
                    s.cp2.parameterCollection.Add(regplaceParam);

                    replaceEidn.uiIDN = Sercos3Constants.IDN1500;
                    replaceEidn.uiSE = 12;
                    regplaceParam = new parameterType();
                    regplaceParam.idn = replaceEidn.ToString();
                    regplaceParam.action = actionType.EXEC;
                    s.cp2.parameterCollection.Add(regplaceParam);

                    foreach (ReplaceFgParam fgParam in slavedata.liReplaceFgParam)
                    {
                        regplaceParam = new parameterType();
                        replaceEidn.Bin = fgParam.uiEidn;
                        regplaceParam.idn = replaceEidn.ToString();
                        regplaceParam.action = actionType.WR;
                        content = new byte[4];
                        PrmDataUtil.SetValue(content, 0, new DataType("", 4, false), fgParam.uiParam);
                        regplaceParam.byteSize = (uint)content.Length;
                        regplaceParam.data = content;
                        s.cp2.parameterCollection.Add(regplaceParam);
                    }
                }
                // Jump targets in the slave's own phase 2 parameters count from the start of their
                // own list. Adding the number of entries already placed moves them, e.g. with two
                // replacement entries present a target of 3 becomes 5.
                foreach (parameterType param in slavedata.cp2params)
                {
                    if (param.gotoIfError > 0)
                        param.gotoIfError += s.cp2.parameterCollection.Count;
                }
                if (slavedata.cp2params.Count > 0)
                    s.cp2.parameterCollection.AddRange(slavedata.cp2params);
                if (slavedata.cp3params.Count > 0)
                    s.cp3.parameterCollection.AddRange(slavedata.cp3params);
                if (slavedata.cp4params.Count > 0)
                    s.cp4.parameterCollection.AddRange(slavedata.cp4params);
                if (slavedata.bVendorCheck)
                    s.electronicLabel.vendorCode = slavedata.iVendorCode.ToString();
                // Single quotes are stripped from the device id text.
                if (slavedata.bDeviceIdCheck)
                    s.electronicLabel.deviceID = slavedata.stDeviceID.Replace("'", "");
                if (slavedata.inputvariables.Count > 0)
                    master.processMapping.inputs.variableCollection.AddRange(slavedata.inputvariables);
                if (slavedata.outputvariables.Count > 0)
                    master.processMapping.outputs.variableCollection.AddRange(slavedata.outputvariables);

                // The export builds no safety connections, so no file helper is passed.
                GenerateSlaveConnections(slavedata, bFixCfg, false, null);

                // add slave to settings
                master.connectionCollection.AddRange(slavedata.connections);
                master.slaveCollection.Add(s);
            }

            // The bit totals round up to whole bytes, e.g. 33 bits gives 5.
            master.processMapping.inputs.byteSize = (_iInputBitCounter + 7) / 8;
            master.processMapping.outputs.byteSize = (_iOutputBitCounter + 7) / 8;
        }

        /// <summary>
        /// Reads one slave's configuration from its connector parameters into a new
        /// Sercos3SlaveData and registers the slave by incrementing _iNumerOfSlaves. It reserves
        /// the I/O status and control words, collects all the slave's modules, adds module
        /// diagnosis and startup parameters, and aligns the shared bit counters to 16 bits. It
        /// returns null only for a null device. It does not add the result to _arSlaveData;
        /// GetSlaveSettings does that.
        /// </summary>
        internal Sercos3SlaveData GetSlaveData(IDeviceObject slave, bool bWithChannels)
        {
            IParameter info;
            if (slave != null)
            {
                Sercos3SlaveData slavedata = new Sercos3SlaveData();
                ILogicalDevice logDev = slave as ILogicalDevice;
                // IEC module ids come from devices mapped to this slave: the first value of the
                // array in the fixed host parameter id below, on any connector of the mapped
                // device.
                if (logDev.MappedDevices != null)
                {
                    foreach (IMappedDevice mDev in logDev.MappedDevices)
                    {
                        if (mDev.IsMapped)
                        {
                            IMetaObject mappedDevices = SystemInstances.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, mDev.GetMappedDevice);
                            if (mappedDevices.Object is IDeviceObject)
                            {
                                foreach (IConnector con in (mappedDevices.Object as IDeviceObject).Connectors)
                                {
                                    if (con.HostParameterSet.Contains(1879048216L))
                                    {
                                        info = con.HostParameterSet.GetParameter(1879048216L);
                                        if (!String.IsNullOrEmpty(info.Value))
                                        {
                                            uint[] iecModIds = Sercos3ConfigHelper.GetArrayValues(info.Value);
                                            if (iecModIds.Length > 0)
                                            {
                                                slavedata.liIecModIds.Add(iecModIds[0]);
                                            }
                                        }
                                    }
                                }                                
                            }
                        }
                    }

                }
                foreach (IConnector con in slave.Connectors)
                {
                    // The SCP type list parameter holds a bracketed, comma-separated array. The
                    // brackets are removed and each element is converted as an IEC integer
                    // literal.
                    if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE
                        && con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SCPTYPELIST))
                    {
                        info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SCPTYPELIST);
                        if (!String.IsNullOrEmpty(info.Value))
                        {
                            string fulltext = info.Value;
                            string[] fragments = null;
                            IConverterFromIEC convertFromIEC = SystemInstances.LanguageModelMgr.GetConverterFromIEC();
                            fulltext = fulltext.Replace("[", "");
                            fulltext = fulltext.Replace("]", "");
                            char[] separator = new char[] { ',' };
                            fragments = fulltext.Split(separator);

                            object ret;
                            TypeClass nClass;
                            foreach (string fragment in fragments)
                            {
                                convertFromIEC.GetInteger(fragment, out ret, out nClass);
                                uint value = Convert.ToUInt32(ret);
                                slavedata.scptypes.Add(value);
                            }
                        }
                    }
                }

                // Without an SCP list on the connector, the SCP types come from a
                // Sercos3XMLFileHelper built for the slave.
                if (slavedata.scptypes.Count == 0)
                {
                    Sercos3XMLFileHelper filehelper = new Sercos3XMLFileHelper(slave);

                    slavedata.scptypes = filehelper.ScpTypes;

                }

                // The connection number base is twice the slave index: the third slave (index 2)
                // gets 4, so its AT and MDT connections are 5 and 6.
                slavedata.uiConnectionNumber = (uint)_iNumerOfSlaves * 2;
                _iNumerOfSlaves++;

                foreach (IConnector con in slave.Connectors)
                {
                    if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                    {
                        ///<summary>Optional</summary>
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEOPTIONAL))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEOPTIONAL);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                // Optional is true only for the text "true", in any letter case.
                                slavedata.bOptional = String.Compare(info.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                        ///<summary>Sercosadresse</summary>
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVESERCOSADDRESS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                slavedata.stSercosAddress = info.Value;
                            }
                        }
                        ///<summary>Topological address</summary>                        
                        if (_bTopoloyByIndex)
                        {
                            slavedata.usTopologicalAddress = Sercos3ConfigHelper.GetTopologyAddressByIndex(slave);
                        }
                        else if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVETOPOLOGICALADDRESS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                ushort.TryParse(info.Value, out slavedata.usTopologicalAddress);
                            }
                        }
                        ///<summary>Vendor code</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEVENDORCODE))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEVENDORCODE);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                int.TryParse(info.Value, out slavedata.iVendorCode);
                            }
                        }
                        ///<summary>Serialnumber</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEDEVICEID))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEDEVICEID);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                slavedata.stDeviceID = info.Value;
                            }
                        }
                        ///<summary>FSP Mode</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVEFSPTYPE))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVEFSPTYPE);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                // The FSP type accepts IEC hex notation, so "16#20" is parsed as
                                // hex and gives 32; any other text is parsed as decimal.
                                if (info.Value.StartsWith("16#"))
                                {
                                    uint.TryParse(info.Value.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out slavedata.uiFSP);
                                }
                                else
                                {
                                    uint.TryParse(info.Value, out slavedata.uiFSP);
                                }
                            }
                        }
                        ///<summary>equal check</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVELABELCHECK))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVELABELCHECK);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                // Bit 0 enables the vendor code check and bit 1 the device id
                                // check; a value of 3 enables both.
                                uint check = 0;
                                uint.TryParse(info.Value, out check);
                                slavedata.bVendorCheck = (check & 0x1) != 0;
                                slavedata.bDeviceIdCheck = (check & 0x2) != 0;
                            }
                        }

                        // The connection config parameter is read only when the default flag is
                        // not true, and a value of 0 there means connection by length. When the
                        // flag is true or the parameter is missing, I/O slaves use length mode if
                        // the adaption supports the configuration parameter, or else if any SCP
                        // type is FIXCFG.
                        bool bConnectionConfigDefault = false;
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIGDEFAULT);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                bool.TryParse(info.Value, out bConnectionConfigDefault);
                            }
                        }
                        if (!bConnectionConfigDefault && con.HostParameterSet.Contains(Sercos3Constants.SERCOS_CONNECTIONCONFIG))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_CONNECTIONCONFIG);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                int iConnectionConfig = 0;
                                int.TryParse(info.Value, out iConnectionConfig);
                                slavedata.bConnectionByLength = iConnectionConfig == 0;
                            }
                        }
                        else if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                        {
                            if (SercosIIIAdaption.SupportConfigurationParameter)
                            {
                                slavedata.bConnectionByLength = true;
                            }
                            else
                            {
                                // we need this to correct check SERCOS conformance
                                foreach (uint scptype in slavedata.scptypes)
                                {
                                    if ((scptype & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                                    {
                                        slavedata.bConnectionByLength = true;
                                    }
                                }
                            }
                        }

                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECYCLEFACTOR);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                uint.TryParse(info.Value, out slavedata.uiCycleFactor);
                            }
                        }

                        ///<summary>connection check</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SLAVECONNECTIONCHECK);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                byte connectionCheck;
                                byte.TryParse(info.Value, out connectionCheck);
                                // The byte value is cast straight to ConnectionCheck; text that is
                                // not a byte gives 0.
                                slavedata.ConnectionCheck = (ConnectionCheck)connectionCheck;
                            }
                        }
                        ///<summary>ModuleDiagnosis</summary>  
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MODULEDIAGNOSIS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MODULEDIAGNOSIS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                bool.TryParse(info.Value, out slavedata.bModuleDiagnosis);
                            }
                        }
                    }
                }

                // I/O slaves start with a 16-bit status word in the input image and a 16-bit
                // control word in the output image, each at a byte boundary. An input counter at
                // 13 moves to 16, the status word covers bits 16 to 31, and the counter ends at
                // 32.
                if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                {

                    // status bits
                    if (_iInputBitCounter % 8 > 0)
                    {
                        _iInputBitCounter = ((_iInputBitCounter + 7) / 8) * 8;
                    }
                    // Offset 0 within the slave's connection. AddIoControl also adds 16 to the
                    // slave's AT or MDT bit size, so module data follows the word.
                    AddIoControl(false, slavedata, slavedata.inputvariables, 0, slavedata.uiConnectionNumber + 1, 0, 0);
                    _iInputBitCounter += 16;

                    // control bits
                    if (_iOutputBitCounter % 8 > 0)
                    {
                        _iOutputBitCounter = ((_iOutputBitCounter + 7) / 8) * 8;
                    }
                    AddIoControl(true, slavedata, slavedata.outputvariables, 0, slavedata.uiConnectionNumber + 2, 0, 0);
                    _iOutputBitCounter += 16;

                }
                // Modules are read after the status words, so their variables follow them. When
                // module diagnosis is on, each enabled module also adds one diagnosis bit.
                GetAllModuleSettings(slave, slavedata, bWithChannels);

                foreach (IConnector con in slave.Connectors)
                {
                    if (con.ModuleType == Sercos3Constants.SERCOSSLAVE_TYPE)
                    {
                        // With module diagnosis, the slave connector's input parameters are mapped
                        // after all module inputs. They start at the slave's current AT bit size
                        // and advance by each parameter's bit size.
                        if (slavedata.bModuleDiagnosis)
                        {
                            if (bWithChannels)
                            {
                                uint uiStartBit = slavedata.uiATBitSize;
                                foreach (IParameter param in con.HostParameterSet)
                                {
                                    if (param.ChannelType == ChannelType.Input)
                                    {
                                        bool bAlwaysMapping = false;
                                        if (con is IConnector6)
                                            bAlwaysMapping = (con as IConnector6).AlwaysMapping;
                                        if (param is IParameter5)
                                            bAlwaysMapping |= (param as IParameter5).AlwaysMapping;
                                        AddModuleDiagnosis(param as IDataElement2, null, slavedata, slavedata.inputvariables, uiStartBit, slavedata.uiConnectionNumber + 1, 0, 0, bAlwaysMapping);
                                        uiStartBit += (uint)param.GetBitSize();
                                    }
                                }
                                // The global counter and the slave's AT size grow by one bit per
                                // module and round up to 16: with 3 modules and a counter at 48,
                                // 51 becomes 64.
                                _iInputBitCounter += (int)slavedata.uiNumberDiagnosisBits;
                                if (_iInputBitCounter % 16 > 0)
                                {
                                    _iInputBitCounter = ((_iInputBitCounter + 15) / 16) * 16;
                                }
                                slavedata.uiATBitSize += slavedata.uiNumberDiagnosisBits;
                                if (slavedata.uiATBitSize % 16 > 0)
                                {
                                    slavedata.uiATBitSize = ((slavedata.uiATBitSize + 15) / 16) * 16;
                                }
                            }
                        }

                        // Slave startup parameters are built after the modules, because
                        // FillStartupParameters merges in the parameters the modules collected.
                        StartupParameters(con, slavedata);
                    }
                }

                // Every slave leaves both counters on a 16-bit boundary, so the next slave starts
                // at a word; 40, for example, becomes 48.
                if (_iInputBitCounter % 16 > 0)
                {
                    _iInputBitCounter = ((_iInputBitCounter + 15) / 16) * 16;
                }
                if (_iOutputBitCounter % 16 > 0)
                {
                    _iOutputBitCounter = ((_iOutputBitCounter + 15) / 16) * 16;
                }
                return slavedata;
            }
            return null;
        }

        /// <summary>
        /// Uses the language model manager's own check when it implements ILanguageModelManager17.
        /// Otherwise it scans the object's properties for a build property with ExcludeFromBuild
        /// set.
        /// </summary>
        private static bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            if (SystemInstances.LanguageModelMgr is ILanguageModelManager17)
            {
                return (SystemInstances.LanguageModelMgr as ILanguageModelManager17).IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
            }
            foreach (IObjectProperty currProp in metaObject.Properties)
            {
                IBuildProperty build = currProp as IBuildProperty;
                if (build != null && build.ExcludeFromBuild)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the settings of each slave below the master, in the order of the project.
        /// </summary>
        void GetAllSlaveSettings(IDeviceObject master)
        {
            // Only direct children with the slave device type are read; other children are
            // ignored.
            foreach (Guid guid in master.MetaObject.SubObjectGuids)
            {
                IMetaObject slaveObject = SystemInstances.ObjectMgr.GetObjectToRead(master.MetaObject.ProjectHandle, guid);
                IDeviceObject slave = slaveObject != null ? slaveObject.Object as IDeviceObject : null;
                if (slave != null && slave.DeviceIdentification.Type == Sercos3Constants.SERCOSSLAVE_TYPE)
                {
                    GetSlaveSettings(slave);
                }
            }
        }

        /// <summary>
        /// Collects the settings of each module below the slave, in the order of the project.
        /// </summary>
        void GetAllModuleSettings(IDeviceObject slave, Sercos3SlaveData slavedata, bool bWithChannels)
        {
            // Only direct children with the module type are read, so devices nested below a module
            // are not visited.
            foreach (Guid guid in slave.MetaObject.SubObjectGuids)
            {
                IMetaObject moduleObject = SystemInstances.ObjectMgr.GetObjectToRead(slave.MetaObject.ProjectHandle, guid);
                IDeviceObject module = moduleObject != null ? moduleObject.Object as IDeviceObject : null;
                if (module != null && module.DeviceIdentification.Type == Sercos3Constants.SERCOSMODUL_TYPE)
                {
                    GetModuleSettings(module, slavedata, bWithChannels);
                }
            }
        }

        /// <summary>
        /// Skips excluded, disabled and build-excluded slaves, so they take no slave index,
        /// connection number or bits. Every other slave is appended to _arSlaveData.
        /// </summary>
        void GetSlaveSettings(IDeviceObject slave)
        {
            // exclude and disable check
            if (slave.Exclude || slave.Disable)
                return;

            if (IsExcludedFromBuild(slave.MetaObject))
            {
                return;
            }

            Sercos3SlaveData slavedata = GetSlaveData(slave, true);
            if (slavedata != null)
            {
                _arSlaveData.Add(slavedata);
            }

        }

        /// <summary>
        /// caculates the export line numbers and adapt the jumpline if is needed 
        /// </summary>
        /// <param name="arPhase"></param>
        /// <param name="iNbrModuleParams"></param>
        private void CalcExportLine(System.Collections.ArrayList arPhase, int iNbrModuleParams)
        {
            // Numbers the items in the order they will be written. Items placed before the module
            // parameters get 1, 2, and so on; items placed after them continue past the module
            // parameter count. Example: items A, B (after) and C with 2 module parameters give A
            // 1, C 2, module parameters 3 and 4, and B 5.
            uint uiLine = 1;
            foreach (IDNITEM idnitem in arPhase)
            {
                if (!idnitem.bAfterModuleParams)
                    idnitem.uiExportLine = uiLine++;
            }
            foreach (IDNITEM idnitem in arPhase)
            {
                if (idnitem.bAfterModuleParams)
                    idnitem.uiExportLine = (uint)iNbrModuleParams + uiLine++;
            }
        }

        private int GetItemOffset(IDNITEM item, ArrayList arPhase)
        {
            if (item.bJumpLineWhenError)
            {
                // search neq export line number
                foreach (IDNITEM idnitem in arPhase)
                {
                    if (item.uiJumpLine == idnitem.uiLine)
                        return (int)(idnitem.uiExportLine - item.uiJumpLine);
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes one slave phase into arParams in three runs: its own items placed before the
        /// module parameters, then the module parameters, then its items marked to follow them.
        /// CalcExportLine runs first, so error jumps point to the new positions.
        /// </summary>
        private void FillStartupParameters(System.Collections.ArrayList arPhase, System.Collections.ArrayList arParams, System.Collections.ArrayList arModuleParams)
        {
            CalcExportLine(arPhase, arModuleParams.Count);

            foreach (IDNITEM idnitem in arPhase)
            {
                if (!idnitem.bAfterModuleParams)
                    ConvertParameter(idnitem, arParams, GetItemOffset(idnitem, arPhase));
            }

            // Module parameters were converted with offset 0, so their jump targets are shifted by
            // the number of entries already in arParams.
            foreach (parameterType param in arModuleParams)
            {
                if (param.gotoIfError > 0)
                    param.gotoIfError += arParams.Count;
                arParams.Add(param);
            }

            foreach (IDNITEM idnitem in arPhase)
            {
                if (idnitem.bAfterModuleParams)
                    ConvertParameter(idnitem, arParams, GetItemOffset(idnitem, arPhase));
            }
        }

        /// <summary>
        /// Reads the connector's phase 2, 3 and 4 lists and merges each with the matching module
        /// parameters; a missing phase list leaves that phase unchanged.
        /// </summary>
        private void StartupParameters(IConnector con, Sercos3SlaveData slavedata)
        {
            Sercos3ConfigHelper ch = new Sercos3ConfigHelper(con);

            System.Collections.ArrayList arPhase2 = ch.GetParametersPhase2();
            System.Collections.ArrayList arPhase3 = ch.GetParametersPhase3();
            System.Collections.ArrayList arPhase4 = ch.GetParametersPhase4();

            if (arPhase2 != null)
            {
                FillStartupParameters(arPhase2, slavedata.cp2params, slavedata.cp2ModuleParams);
            }
            if (arPhase3 != null)
            {
                FillStartupParameters(arPhase3, slavedata.cp3params, slavedata.cp3ModuleParams);
            }
            if (arPhase4 != null)
            {
                FillStartupParameters(arPhase4, slavedata.cp4params, slavedata.cp4ModuleParams);
            }

        }

        /// <summary>
        /// Collects one module into the slave data: IEC module ids, module type codes, startup
        /// parameters per phase, function groups, replacement settings, and a process variable for
        /// each input and output channel parameter, placed at the next free bit. Inputs and outputs
        /// are walked separately. Each walk starts at the shared counter, steps through function
        /// groups in number order, leaves the counter at the end of the module's data, and grows
        /// the slave's AT or MDT bit size by the same amount.
        /// </summary>
        void GetModuleSettings(IDeviceObject module, Sercos3SlaveData slavedata, bool bWithChannels)
        {
            // exclude and disable check
            if (module.Exclude || module.Disable)
                return;

            if (IsExcludedFromBuild(module.MetaObject))
            {
                return;
            }

            bool fixCfg = false;
            foreach (uint scptype in slavedata.scptypes)
            {
                if ((scptype & Sercos3Constants.SCP_MASK) == Sercos3Constants.SCP_FIXCFG)
                {
                    fixCfg = true;
                }
            }
            if (module != null)
            {
                // The module entry is added first, so variables can attach to it and
                // moduleList.Count is this module's 1-based position when temporary names are
                // built.
                Sercos3ModuleData moduledata = new Sercos3ModuleData();
                moduledata.ObjectGuid = module.MetaObject.ObjectGuid;
                slavedata.moduleList.Add(moduledata);

                ILogicalDevice logDev = module as ILogicalDevice;
                // read mappeddevice IDs
                uint uiMappedDeviceId = 0;
                // The last mapped id found becomes uiMappedDeviceId, which links an SMP function
                // group to this module below; every id is also added to the slave's list.
                if (logDev.MappedDevices != null)
                {
                    foreach (IMappedDevice mDev in logDev.MappedDevices)
                    {
                        if (mDev.IsMapped)
                        {
                            IMetaObject mappedDevices = SystemInstances.ObjectMgr.GetObjectToRead(module.MetaObject.ProjectHandle, mDev.GetMappedDevice);
                            if (mappedDevices.Object is IDeviceObject)
                            {
                                foreach (IConnector con in (mappedDevices.Object as IDeviceObject).Connectors)
                                {
                                    if (con.HostParameterSet.Contains(1879048216L))
                                    {
                                        IParameter para = con.HostParameterSet.GetParameter(1879048216L);
                                        if (!String.IsNullOrEmpty(para.Value))
                                        {
                                            uint[] iecModIds = Sercos3ConfigHelper.GetArrayValues(para.Value);
                                            if (iecModIds.Length > 0)
                                            {
                                                uiMappedDeviceId = iecModIds[0];
                                                slavedata.liIecModIds.Add(uiMappedDeviceId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // One diagnosis bit per enabled module; GetSlaveData adds the total to the input
                // image afterwards.
                if (slavedata.bModuleDiagnosis)
                {
                    slavedata.uiNumberDiagnosisBits += 1;
                }

                foreach (IConnector con in module.Connectors)
                {
                    if (con.ModuleType == Sercos3Constants.SERCOSMODUL_TYPE)
                    {

                        if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                        {
                            if (con.HostParameterSet.Contains(Sercos3Constants.MODULTYPECODESOLL))
                            {
                                IParameter infoTypeCode = con.HostParameterSet.GetParameter(Sercos3Constants.MODULTYPECODESOLL);

                                // Only a nonzero code marked for download is used, written as 16
                                // hex digits: 255 becomes "00000000000000FF".
                                if (!String.IsNullOrEmpty(infoTypeCode.Value) && infoTypeCode.Download)
                                {
                                    ulong value = 0;
                                    if (ulong.TryParse(infoTypeCode.Value, out value))
                                    {
                                        if (value != 0)
                                        {
                                            slavedata.moduleTypeCodes.Add(value.ToString("X").PadLeft(16, '0'));
                                        }
                                    }
                                }
                            }
                        }


                        Sercos3ConfigHelper ch = new Sercos3ConfigHelper(con);

                        System.Collections.ArrayList arPhase2 = ch.GetParametersPhase2();
                        System.Collections.ArrayList arPhase3 = ch.GetParametersPhase3();
                        System.Collections.ArrayList arPhase4 = ch.GetParametersPhase4();
                        // Module phase parameters are converted without a line offset;
                        // FillStartupParameters shifts their jumps later when it merges them with
                        // the slave's phase.
                        if (arPhase2 != null)
                        {
                            foreach (IDNITEM idnitem in arPhase2)
                            {
                                ConvertParameter(idnitem, slavedata.cp2ModuleParams, 0);
                            }
                        }
                        if (arPhase3 != null)
                        {
                            foreach (IDNITEM idnitem in arPhase3)
                            {
                                ConvertParameter(idnitem, slavedata.cp3ModuleParams, 0);
                            }
                        }
                        if (arPhase4 != null)
                        {
                            foreach (IDNITEM idnitem in arPhase4)
                            {
                                ConvertParameter(idnitem, slavedata.cp4ModuleParams, 0);
                            }
                        }

                        // The input and output counts give how many channel parameters exist at
                        // INPUTSTARTADDRESS + n and OUTPUTSTARTADDRESS + n, for n from 1. The
                        // function group value is the highest group number walked below.
                        int iOutputStart = 0;
                        int iInputStart = 0;
                        int iFunctionGroupStart = 0;
                        IParameter info;
                        if (con.HostParameterSet.Contains(Sercos3Constants.OUTPUTSTARTADDRESS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.OUTPUTSTARTADDRESS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                int.TryParse(info.Value, out iOutputStart);
                            }
                        }
                        if (con.HostParameterSet.Contains(Sercos3Constants.INPUTSTARTADDRESS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.INPUTSTARTADDRESS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                int.TryParse(info.Value, out iInputStart);
                            }
                        }
                        if (con.HostParameterSet.Contains(Sercos3Constants.FUNCTIONGROUPSTARTID))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.FUNCTIONGROUPSTARTID);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                int.TryParse(info.Value, out iFunctionGroupStart);
                            }
                        }


                        
                        Sercos3ConfigHelper fch = new Sercos3ConfigHelper(con);
                        ArrayList functiongroups = fch.GetFunctionGroups();
                        foreach (FunctionGroupItem item in functiongroups)
                        {
                            // IO monitoring is enabled only when the phase 2 parameter with the
                            // group's EIDN and SE 2, ignoring SI, has bit 2 (value 4) set in its
                            // first data byte.
                            item.IoMonitoring.bEnabled = false;
                            // A group with IDN1517 on a module with a mapped id is recorded as
                            // that module's SMP group; GenerateSlaveConnections reads it for
                            // container IDNs and sizes.
                            if (item.EIDN.uiIDN == Sercos3Constants.IDN1517
                                && uiMappedDeviceId > 0)
                            {
                                slavedata.dictSMPGroups.Add(uiMappedDeviceId, item);
                                slavedata.bSmpIO = true;
                            }
                            EIDN idn = new EIDN();
                            idn.Bin = item.EIDN.Bin;
                            idn.uiSE = 2; //SafeMode 

                            for (int i = 0; arPhase2 != null && i < arPhase2.Count; i++)
                            {
                                IDNITEM idnItem = arPhase2[i] as IDNITEM;
                                if (idnItem.EIDN.CompareWithoutSI(idn))
                                {
                                    byte[] bytes = SercosPropritaryParameterSet.ConvertStringToArray(idnItem.stValue, idnItem.ulSize);
                                    if (bytes != null && bytes.Length > 0)
                                    {
                                        if ((bytes[0] & 4) > 0)
                                        {
                                            item.IoMonitoring.bEnabled = true;
                                        }
                                    }
                                    break;
                                }
                            }
                        }

                        // For I/O slaves, each group with a nonzero input EIDN adds that EIDN,
                        // with SE cleared, to the slave's function groups. IDN1500 is added only
                        // once; other EIDNs are added each time they occur.
                        if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                        {
                            for (int iFunctionGroupNbr = 1; iFunctionGroupNbr <= iFunctionGroupStart; iFunctionGroupNbr++)
                            {
                                int iInWidth;
                                int iInNum;
                                uint uiFuncIDN;

                                if (GetFunctionGroupIn(functiongroups, iFunctionGroupNbr, out iInWidth, out iInNum, out uiFuncIDN)
                                    && uiFuncIDN != 0) 
                                {
                                    EIDN FuncIdn = new EIDN();
                                    FuncIdn.Bin = uiFuncIDN;
                                    FuncIdn.uiSE = 0; // clear se index to unify the FG-EIDNs in the AT/MDT
                                    if (FuncIdn.uiIDN != Sercos3Constants.IDN1500 || !slavedata.functionGroups.Contains(FuncIdn.ToString()))
                                        slavedata.functionGroups.Add(FuncIdn.ToString());
                                }
                            }
                        }

                        // Replaced function group EIDNs and parameter pairs are gathered for
                        // ExportAllSlaves. The pairs are matched by position, and extra values in
                        // the longer array are ignored.
                        if (con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGEIDN))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGEIDN);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                slavedata.liRegplacedFgEidn.AddRange(Sercos3ConfigHelper.GetArrayValues(info.Value));
                            }
                        }
                        if (con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAM)
                            && con.HostParameterSet.Contains(Sercos3Constants.REPLACEDFGPARAMEIDN))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAMEIDN);
                            uint[] ReplaceFgParamEIDN = Sercos3ConfigHelper.GetArrayValues(info.Value);
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.REPLACEDFGPARAM);
                            uint[] ReplaceFgParamValues = Sercos3ConfigHelper.GetArrayValues(info.Value);
                            for (int paramIndex = 0; paramIndex < ReplaceFgParamEIDN.Length && paramIndex < ReplaceFgParamValues.Length; paramIndex++)
                            {
                                ReplaceFgParam replaceParam = new ReplaceFgParam();
                                replaceParam.uiEidn = ReplaceFgParamEIDN[paramIndex];
                                replaceParam.uiParam = ReplaceFgParamValues[paramIndex];
                                slavedata.liReplaceFgParam.Add(replaceParam);
                            }
                        }

                        // Input walk: iBitCounter starts at the shared input counter. Each input
                        // channel parameter takes bits from the current data block, and when a
                        // block is used up the next one is picked in the order diag-in, input,
                        // IO-monitoring-in, IO-monitoring-out within each group.
                        int iDataLen = 0;
                        int iBitCounter = _iInputBitCounter;
                        int iCounter = 0;
                        uint uiChannel = 0;
                        int iFuncWidth = 0;
                        int iFuncNum = 0;
                        uint iFuncEIDN = 0;
                        int modId = 0;
                        bool escapeFg = false;
                        uint escapeCtrl = 0;
                        while (iCounter < iInputStart)
                        {
                            // escapeCtrl steps through a group's four block kinds, and case 0
                            // moves on to the next group number; a block of zero length is
                            // skipped. The loop ends when a block is found or once modId passes
                            // iFunctionGroupStart.
                            while (iDataLen == 0 && modId <= iFunctionGroupStart)
                            {
                                switch (escapeCtrl)
                                {
                                    case 0:
                                        escapeCtrl++;
                                        if (modId <= iFunctionGroupStart)
                                        {
                                            ++modId;
                                            if (GetFunctionGroupDiagIn(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN))
                                            {
                                                iDataLen = iFuncWidth * iFuncNum;
                                            }
                                        }
                                        break;
                                    case 1:
                                        escapeCtrl++;
                                        if (GetFunctionGroupIn(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN))
                                        {
                                            iDataLen = iFuncWidth * iFuncNum;
                                        }
                                        break;
                                    case 2:
                                        escapeCtrl++;
                                        if (GetFunctionGroupIoMonitoringIn(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN))
                                        {
                                            iDataLen = iFuncWidth * iFuncNum;
                                        }
                                        break;
                                    case 3:
                                        escapeCtrl++;
                                        if (GetFunctionGroupIoMonitoringOut(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN))
                                        {
                                            iDataLen = iFuncWidth * iFuncNum;
                                        }
                                        break;
                                    case 4:
                                        escapeCtrl = 0;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (iDataLen > 0)
                            {
                                // Parameters are looked up by index from INPUTSTARTADDRESS + 1; a
                                // missing parameter leaves the block and the counter as they are.
                                long lIndex = Sercos3Constants.INPUTSTARTADDRESS + iCounter + 1;
                                //get parameter of module
                                if (con.HostParameterSet.Contains(lIndex))
                                {
                                    IParameter parameter = con.HostParameterSet.GetParameter(lIndex);
                                    int iWidth = (int)parameter.GetBitSize();
                                    bool bAlwaysMapping = false;
                                    if (con is IConnector6)
                                        bAlwaysMapping = (con as IConnector6).AlwaysMapping;
                                    if (parameter is IParameter5)
                                        bAlwaysMapping |= (parameter as IParameter5).AlwaysMapping;

                                    // Offset inside the slave's AT: its size so far plus the bits
                                    // this module has already used. With a 16-bit status word and
                                    // 8 bits already placed, the next variable starts at 24.
                                    long bitOffset = ((long)(slavedata.uiATBitSize) + iBitCounter - _iInputBitCounter);
                                    if (bWithChannels)
                                    {
                                        AddVariable(parameter as IDataElement2, null, slavedata.inputvariables, slavedata, moduledata,
                                            iFuncEIDN, (uint)bitOffset, slavedata.uiConnectionNumber + 1, uiChannel, bAlwaysMapping, true, iFuncWidth, iFuncNum);
                                    }
                                    iBitCounter += iWidth;
                                    iDataLen -= iWidth;
                                    // The channel is the bits used in the block divided by the
                                    // channel width: a 4 x 8-bit block with 16 bits left gives (32
                                    // - 16) / 8 = 2.
                                    uiChannel = (uint)((iFuncWidth * iFuncNum - iDataLen) / iFuncWidth);
                                }
                            }
                            // When a block ends, the counter is aligned. For IDN1500..1516 it goes
                            // to a byte boundary when the IDN is 1500 or the slave is fixed or
                            // length-based, and otherwise to 16 bits. Other EIDNs align by bits 16
                            // to 18 of the group's attribute, with 0 to 3 meaning 8, 16, 32 or 64
                            // bits; a counter at 20 with attribute value 1 becomes 32.
                            if (iDataLen <= 0)
                            {
                                iDataLen = 0;
                                uiChannel = 0;
                                if ((iFuncEIDN & 0xffff) >= Sercos3Constants.IDN1500 && (iFuncEIDN & 0xffff) <= Sercos3Constants.IDN1516)
                                {
                                    if ((iFuncEIDN & 0xffff) == Sercos3Constants.IDN1500 || fixCfg || slavedata.bConnectionByLength)
                                    {
                                        if (iBitCounter % 8 > 0)
                                        {
                                            iBitCounter = ((iBitCounter + 7) / 8) * 8;
                                        }

                                    }
                                    else
                                    {
                                        if (iBitCounter % 16 > 0)
                                        {
                                            iBitCounter = ((iBitCounter + 15) / 16) * 16;
                                        }
                                    }
                                }
                                else
                                {
                                    uint uiAttribute;
                                    if (GetFunctionGroupInAttribute(functiongroups, modId, out uiAttribute))
                                    {
                                        uiAttribute = (uiAttribute >> 16) & 7;
                                        switch (uiAttribute)
                                        {
                                            case 0:
                                                iBitCounter = ((iBitCounter + 7) / 8) * 8;
                                                break;
                                            case 1:
                                                iBitCounter = ((iBitCounter + 15) / 16) * 16;
                                                break;
                                            case 2:
                                                iBitCounter = ((iBitCounter + 31) / 32) * 32;
                                                break;
                                            case 3:
                                                iBitCounter = ((iBitCounter + 63) / 64) * 64;
                                                break;
                                        }
                                    }
                                }
                            }

                            iCounter++;
                        }
                        // The bits this module used are added to the slave's AT size, and the
                        // shared counter moves past them.
                        slavedata.uiATBitSize += (uint)(iBitCounter - _iInputBitCounter);
                        _iInputBitCounter = iBitCounter;

                        modId = 0;
                        iDataLen = 0;
                        iBitCounter = _iOutputBitCounter;
                        iCounter = 0;
                        uiChannel = 0;
                        escapeCtrl = 0;
                        iFuncWidth = 0;
                        iFuncNum = 0;
                        iFuncEIDN = 0;
                        iFuncWidth = 0;
                        iFuncNum = 0;
                        escapeFg = false;
                        // Output walk: blocks alternate between diag-out and output within each
                        // group. escapeFg marks that diag-out was taken, so the next pass reads
                        // the same group's outputs before moving to the next group.
                        while (iCounter < iOutputStart)
                        {
                            while (iDataLen == 0)
                            {
                                if (!escapeFg)
                                {
                                    if (modId > iFunctionGroupStart)
                                        break;
                                    ++modId;
                                    if (GetFunctionGroupDiagOut(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN) && iFuncWidth > 0 && iFuncNum > 0)
                                    {
                                        iDataLen = iFuncWidth * iFuncNum;
                                        escapeFg = true;
                                    }
                                }
                                else
                                {
                                    escapeFg = false;
                                }
                                if (iDataLen == 0 && GetFunctionGroupOut(functiongroups, modId, out iFuncWidth, out iFuncNum, out iFuncEIDN))
                                {
                                    iDataLen = iFuncWidth * iFuncNum;
                                }
                            }

                            if (iDataLen > 0)
                            {
                                long lIndex = Sercos3Constants.OUTPUTSTARTADDRESS + iCounter + 1;
                                //get parameter of module
                                if (con.HostParameterSet.Contains(lIndex))
                                {
                                    IParameter parameter = con.HostParameterSet.GetParameter(lIndex);
                                    int iWidth = (int)parameter.GetBitSize();
                                    bool bAlwaysMapping = false;
                                    if (con is IConnector6)
                                        bAlwaysMapping = (con as IConnector6).AlwaysMapping;
                                    if (parameter is IParameter5)
                                        bAlwaysMapping |= (parameter as IParameter5).AlwaysMapping;
                                    // Output offsets are relative to the slave's MDT size, which
                                    // for I/O slaves already includes the 16-bit control word.
                                    long bitOffset = ((long)(slavedata.uiMDTBitSize) + iBitCounter - _iOutputBitCounter);
                                    if (bWithChannels)
                                    {
                                        AddVariable(parameter as IDataElement2, null, slavedata.outputvariables, slavedata, moduledata, 
                                            iFuncEIDN, (uint)bitOffset, slavedata.uiConnectionNumber + 2, uiChannel, bAlwaysMapping, false, iFuncWidth, iFuncNum);
                                    }
                                    iBitCounter += iWidth;
                                    iDataLen -= iWidth;
                                    uiChannel = (uint)((iFuncWidth * iFuncNum - iDataLen) / iFuncWidth);
                                }
                            }
                            if (iDataLen <= 0)
                            {
                                iDataLen = 0;
                                uiChannel = 0;
                                if ((iFuncEIDN & 0xffff) >= Sercos3Constants.IDN1500 && (iFuncEIDN & 0xffff) <= Sercos3Constants.IDN1516)
                                {
                                    if ((iFuncEIDN & 0xffff) == Sercos3Constants.IDN1500 || fixCfg || slavedata.bConnectionByLength)
                                    {
                                        if (iBitCounter % 8 > 0)
                                        {
                                            iBitCounter = ((iBitCounter + 7) / 8) * 8;
                                        }

                                    }
                                    else
                                    {
                                        if (iBitCounter % 16 > 0)
                                        {
                                            iBitCounter = ((iBitCounter + 15) / 16) * 16;
                                        }
                                    }
                                }
                                else
                                {
                                    uint uiAttribute;
                                    if (GetFunctionGroupOutAttribute(functiongroups, modId, out uiAttribute))
                                    {
                                        uiAttribute = (uiAttribute >> 16) & 7;
                                        switch (uiAttribute)
                                        {
                                            case 0:
                                                iBitCounter = ((iBitCounter + 7) / 8) * 8;
                                                break;
                                            case 1:
                                                iBitCounter = ((iBitCounter + 15) / 16) * 16;
                                                break;
                                            case 2:
                                                iBitCounter = ((iBitCounter + 31) / 32) * 32;
                                                break;
                                            case 3:
                                                iBitCounter = ((iBitCounter + 63) / 64) * 64;
                                                break;
                                        }
                                    }
                                }
                            }


                            iCounter++;
                        }
                        slavedata.uiMDTBitSize += (uint)(iBitCounter - _iOutputBitCounter);
                        _iOutputBitCounter = iBitCounter;

                        // Builds the AT IDN list from the function groups: diag-in gets SE 17 when
                        // its SE is 0, inputs get SE 9, and IO-monitoring EIDNs are added as they
                        // are. Only blocks with nonzero width and count are listed, and IDN1500
                        // entries are not repeated.
                        if (iInputStart > 0)
                        {
                            int bHasDiag = 0;
                            int bHasNode = 0;
                            for (int i = 1; i <= iFunctionGroupStart; i++)
                            {
                                if (GetFunctionGroupDiagIn(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnErrorIn = new EIDN();
                                    idnErrorIn.Bin = iFuncEIDN;
                                    if (idnErrorIn.uiIDN >= Sercos3Constants.IDN1500 && idnErrorIn.uiIDN <= Sercos3Constants.IDN1516 && idnErrorIn.uiSE == 0)
                                    {
                                        idnErrorIn.uiSE = 17;
                                    }
                                    if (idnErrorIn.uiIDN == Sercos3Constants.IDN1500 && slavedata.ATList.Contains(idnErrorIn.ToString()))
                                        continue;
                                    slavedata.ATList.Add(idnErrorIn.ToString());
                                }
                                if (GetFunctionGroupIn(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnIn = new EIDN();
                                    idnIn.Bin = iFuncEIDN;
                                    if (idnIn.uiIDN >= Sercos3Constants.IDN1500 && idnIn.uiIDN <= Sercos3Constants.IDN1516)
                                    {
                                        idnIn.uiSE = 9;
                                    }
                                    if (idnIn.uiIDN == Sercos3Constants.IDN1500 && slavedata.ATList.Contains(idnIn.ToString()))
                                        continue;
                                    slavedata.ATList.Add(idnIn.ToString());
                                }

                                if (GetFunctionGroupIoMonitoringIn(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnIoIn = new EIDN();
                                    idnIoIn.Bin = iFuncEIDN;
                                    if (slavedata.ATList.Contains(idnIoIn.ToString()))
                                        continue;
                                    slavedata.ATList.Add(idnIoIn.ToString());
                                }
                                if (GetFunctionGroupIoMonitoringOut(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnIoOut = new EIDN();
                                    idnIoOut.Bin = iFuncEIDN;
                                    if (!slavedata.ATList.Contains(idnIoOut.ToString()))
                                        slavedata.ATList.Add(idnIoOut.ToString());
                                }
                            }
                        }
                        // Builds the MDT IDN list: diag-out gets SE 13 when its SE is 0 and
                        // outputs get SE 5; IDN1500 entries are not repeated.
                        if (iOutputStart > 0)
                        {
                            for (int i = 1; i <= iFunctionGroupStart; i++)
                            {
                                int bHasDiag = 0;
                                int bHasNode = 0;
                                if (GetFunctionGroupDiagOut(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnErrorIn = new EIDN();
                                    idnErrorIn.Bin = iFuncEIDN;
                                    if (idnErrorIn.uiIDN >= Sercos3Constants.IDN1500 && idnErrorIn.uiIDN <= Sercos3Constants.IDN1516 && idnErrorIn.uiSE == 0)
                                    {
                                        idnErrorIn.uiSE = 13;
                                    }
                                    if (idnErrorIn.uiIDN == Sercos3Constants.IDN1500 && slavedata.MDTList.Contains(idnErrorIn.ToString()))
                                        continue;

                                    slavedata.MDTList.Add(idnErrorIn.ToString());
                                }
                                if (GetFunctionGroupOut(functiongroups, i, out bHasDiag, out bHasNode, out iFuncEIDN) && bHasDiag > 0 && bHasNode > 0)
                                {
                                    EIDN idnOut = new EIDN();
                                    idnOut.Bin = iFuncEIDN;
                                    if (idnOut.uiIDN >= Sercos3Constants.IDN1500 && idnOut.uiIDN <= Sercos3Constants.IDN1516)
                                    {
                                        idnOut.uiSE = 5;
                                    }
                                    if (idnOut.uiIDN != Sercos3Constants.IDN1500 || !slavedata.MDTList.Contains(idnOut.ToString()))
                                        slavedata.MDTList.Add(idnOut.ToString());
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// add variables for plc settings
        /// </summary>
        /// <param name="dataelement">DataElement is this element is to export</param>
        /// <param name="rootdataelement">the parent dataelement</param>
        /// <param name="variablelist">list was the variable to add</param>
        /// <param name="slavedata">slave data</param>
        /// <param name="uiEIDN">idn</param>
        /// <param name="uiStartBit">start bit</param>
        /// <param name="uiConnectionNumber">connection number</param>
        /// <param name="uiChannel"></param>
        /// <param name="bAlwaysMapping"></param>
        void AddVariable(IDataElement2 dataelement, IDataElement2 rootdataelement, ArrayList variablelist,
            Sercos3SlaveData slavedata, Sercos3ModuleData moduledata,
            uint uiEIDN, uint uiStartBit, uint uiConnectionNumber, uint uiChannel, bool bAlwaysMapping,
            bool bIsInput, int iWidth, int iChannelNbr)
        {
            // Adds a process variable when the element has a variable mapping or mapping is
            // forced, then recurses into the sub-elements with the top element as root. The
            // variable records its Sercos address, IDN, connection and bit position, and a
            // parameter-data entry is stored for GetParameterData.
            if (dataelement.IoMapping != null && dataelement.IoMapping.VariableMappings != null)
            {
                if (dataelement.IoMapping.VariableMappings.Count > 0 || bAlwaysMapping)
                {
                    string stVariableName = string.Empty;
                    if (dataelement.IoMapping.VariableMappings.Count > 0)
                    {
                        stVariableName = dataelement.IoMapping.VariableMappings[0].Variable;
                    }
                    else
                    {
                        // Unmapped variables get a generated name: Temp_, address, module
                        // position, index from the start address and, for sub-elements, the
                        // sub-element id. Address "3", second module and identifier
                        // INPUTSTARTADDRESS + 5 give Temp_3_2_5.
                        long IecAddress = 0;
                        string stIecAddress = string.Empty;
                        if (rootdataelement != null)
                        {
                            stIecAddress = rootdataelement.Identifier;
                        }
                        else
                        {
                            stIecAddress = dataelement.Identifier;
                        }

                        long.TryParse(stIecAddress, out IecAddress);
                        if (bIsInput)
                        {
                            IecAddress -= Sercos3Constants.INPUTSTARTADDRESS;
                        }
                        else
                        {
                            IecAddress -= Sercos3Constants.OUTPUTSTARTADDRESS;
                        }

                        if (rootdataelement != null)
                        {
                            stVariableName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + IecAddress.ToString() + "_" + dataelement.Identifier;
                        }
                        else
                        {
                            stVariableName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + IecAddress.ToString();
                        }
                    }

                    variableType variable = new variableType();
                    if (dataelement.HasBaseType)
                    {
                        variable.dataType = dataelement.BaseType;
                    }
                    variable.name = stVariableName;
                    if (!String.IsNullOrEmpty(dataelement.Description))
                    {
                        variable.comment = dataelement.Description;
                    }

                    EIDN idnDataLink = new EIDN();
                    idnDataLink.Bin = uiEIDN;
                    // Function group EIDNs in IDN1500..1516 with SE 0 get SE 9 for inputs and 5
                    // for outputs, the same element numbers used for the AT and MDT lists.
                    if ((uiEIDN & 0xFFFF) >= Sercos3Constants.IDN1500
                        && (uiEIDN & 0xFFFF) <= Sercos3Constants.IDN1516
                        && idnDataLink.uiSE == 0)
                    {
                        idnDataLink.uiSE = (uint)(bIsInput ? 9 : 5);
                    }

                    variable.physicalMapping.SERCOSaddress = slavedata.stSercosAddress;
                    variable.physicalMapping.IDN = idnDataLink.ToString();
                    variable.connectionMapping.connectionNumber = uiConnectionNumber;
                    variable.connectionMapping.bitSize = (uint)dataelement.GetBitSize();
                    // A top-level element uses the start bit directly and creates a new parameter
                    // entry. A sub-element is placed by its IEC bit address relative to the root
                    // and appended to every entry with its parameter id. Example: root at %IB4
                    // (bit 32) and sub-element at %IX4.3 (bit 35) give the start bit + 3.
                    if (rootdataelement == null)
                    {
                        variable.connectionMapping.bitOffset = uiStartBit;
                        Sercos3ExportParameterData nParam = new Sercos3ExportParameterData();
                        uint.TryParse(dataelement.Identifier, out nParam.uiParameterId);
                        nParam.uiBitOffset = variable.connectionMapping.bitOffset;
                        nParam.uiBitSize = variable.connectionMapping.bitSize;
                        nParam.uiConnectionNumber = uiConnectionNumber;
                        moduledata.paramlist.Add(nParam);
                    }
                    else
                    {
                        uint bitOffset = 0;
                        bitOffset = GetIecBitAdress(dataelement.IoMapping.IecAddress) -
                                        GetIecBitAdress(rootdataelement.IoMapping.IecAddress);
                        variable.connectionMapping.bitOffset = uiStartBit + bitOffset;

                        Sercos3ExportParameterData nParam = new Sercos3ExportParameterData();
                        uint.TryParse(dataelement.Identifier, out nParam.uiParameterId);
                        nParam.uiBitOffset = variable.connectionMapping.bitOffset;
                        nParam.uiBitSize = variable.connectionMapping.bitSize;
                        nParam.uiConnectionNumber = uiConnectionNumber;
                        foreach (Sercos3ExportParameterData nCurrParam in moduledata.paramlist)
                        {
                            if (nCurrParam.uiParameterId == nParam.uiParameterId)
                            {
                                nCurrParam.subelements.Add(nParam);
                            }
                        }
                    }
                    if ((slavedata.uiFSP & Sercos3Constants.FSP_MASK) == Sercos3Constants.FSP_IO)
                    {
                        variable.physicalMapping.FSP_IO.channel = uiChannel;
                        variable.physicalMapping.FSP_IO.moduleNumber = idnDataLink.uiSI;
                        // SE 13 and 17 are the diag element numbers used in the MDT and AT lists,
                        // so these variables are flagged as diagnosis.
                        if (idnDataLink.uiSE == 13 || idnDataLink.uiSE == 17)
                        {
                            variable.physicalMapping.FSP_IO.isDiag = true;
                        }
                        else
                        {
                            variable.physicalMapping.FSP_IO.isDiag = false;
                        }
                    }

                    // A custom memoryMapping block with the element's bit size and absolute IEC
                    // bit address is stored as the variable's custom XML element.
                    StringWriter sw = new StringWriter();
                    XmlTextWriter xtw = new XmlTextWriter(sw);
                    xtw.Formatting = Formatting.Indented;
                    xtw.WriteStartDocument();
                    xtw.WriteStartElement("memoryMapping");
                    xtw.WriteStartElement("bitSize");
                    xtw.WriteValue((uint)dataelement.GetBitSize());
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("bitOffset");
                    xtw.WriteValue(GetIecBitAdress(dataelement.IoMapping.IecAddress));
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                    xtw.WriteEndDocument();
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(sw.ToString());
                    variable.custom.Any = doc.DocumentElement;

                    variablelist.Add(variable);
                }
            }

            if (dataelement.HasSubElements)
            {
                if (rootdataelement == null)
                {
                    rootdataelement = dataelement;
                }
                // Sub-elements share the parent's start bit, and after each one the channel is
                // recomputed from the bits used. With width 8, two channels and a start at channel
                // 0, an 8-bit sub-element leaves iRest at 8 and moves the next sub-element to
                // channel 1.
                int iRest = iWidth * iChannelNbr - (int)uiChannel * iWidth;
                foreach (IDataElement2 subElem in dataelement.SubElements)
                {
                    AddVariable(subElem, rootdataelement, variablelist, slavedata, moduledata, uiEIDN, uiStartBit, 
                        uiConnectionNumber, uiChannel, bAlwaysMapping, bIsInput, iWidth, iChannelNbr);
                    iRest -= (int)subElem.GetBitSize();
                    uiChannel = (uint)(iWidth * iChannelNbr - iRest) / (uint)iWidth;
                }
            }
        }

        /// <summary>
        /// Adds the 16-bit status (AT) or control (MDT) word variable, named Status_ or Control_
        /// followed by the slave address, and grows the slave's AT or MDT size by 16. It registers
        /// IDN1500 once as a function group and lists it with SE 2 in ATList or SE 1 in MDTList.
        /// </summary>
        private void AddIoControl(bool bIsMDT, Sercos3SlaveData slavedata, ArrayList variablelist,
            uint uiStartBit, uint uiConnectionNumber, uint uiChannel, uint uiModule)
        {
            string stIoControlName = string.Empty;

            // build name
            string slaveAddr = slavedata.stSercosAddress;
            if (bIsMDT)
            {
                stIoControlName = "Control_" + slaveAddr;
            }
            else
            {
                stIoControlName = "Status_" + slaveAddr;
            }


            variableType controlVariable = new variableType();
            controlVariable.dataType = "WORD";
            controlVariable.name = stIoControlName;

            EIDN idnNextGenIO = new EIDN();
            idnNextGenIO.Bin = Sercos3Constants.IDN1500;

            if (bIsMDT)
            {
                slavedata.uiMDTBitSize += 16;
            }
            else
            {
                slavedata.uiATBitSize += 16;
            }
            if (!slavedata.functionGroups.Contains(idnNextGenIO.ToString()) && idnNextGenIO.Bin != 0)
                slavedata.functionGroups.Add(idnNextGenIO.ToString());
            if (bIsMDT)
            {
                idnNextGenIO.uiSE = 1;
                slavedata.MDTList.Add(idnNextGenIO.ToString());
            }
            else
            {
                idnNextGenIO.uiSE = 2;
                slavedata.ATList.Add(idnNextGenIO.ToString());
            }

            controlVariable.physicalMapping.SERCOSaddress = slaveAddr;
            controlVariable.physicalMapping.IDN = idnNextGenIO.ToString();
            controlVariable.connectionMapping.connectionNumber = uiConnectionNumber;
            controlVariable.connectionMapping.bitSize = 16;
            controlVariable.connectionMapping.bitOffset = uiStartBit;
            controlVariable.physicalMapping.FSP_IO.channel = uiChannel;
            controlVariable.physicalMapping.FSP_IO.moduleNumber = uiModule;
            controlVariable.physicalMapping.FSP_IO.isDiag = false;

            variablelist.Add(controlVariable);
        }


        /// <summary>
        /// Adds a variable for a slave diagnosis parameter mapped to IDN1500 SE 31, adds that IDN
        /// to ATList once, and recurses into sub-elements. Names follow AddVariable but are always
        /// measured from INPUTSTARTADDRESS, and no parameter-data entries are recorded.
        /// </summary>
        void AddModuleDiagnosis(IDataElement2 dataElement, IDataElement2 rootdataelement,
            Sercos3SlaveData slavedata, ArrayList variablelist,
            uint uiStartBit, uint uiConnectionNumber, uint uiChannel, uint uiModule, bool bAlwaysMapping)
        {
            if (dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings != null)
            {
                if (dataElement.IoMapping.VariableMappings.Count > 0 || bAlwaysMapping)
                {
                    string slaveAddr = slavedata.stSercosAddress;
                    string varName = string.Empty;
                    if (dataElement.IoMapping.VariableMappings.Count > 0)
                    {
                        varName = dataElement.IoMapping.VariableMappings[0].Variable;
                    }
                    else
                    {
                        long IecAddress = 0;
                        string stIecAddress = string.Empty;
                        if (rootdataelement != null)
                        {
                            stIecAddress = rootdataelement.Identifier;
                        }
                        else
                        {
                            stIecAddress = dataElement.Identifier;
                        }

                        long.TryParse(stIecAddress, out IecAddress);
                        IecAddress -= Sercos3Constants.INPUTSTARTADDRESS;
                        if (rootdataelement != null)
                        {
                            varName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + IecAddress.ToString() + "_" + dataElement.Identifier;
                        }
                        else
                        {
                            varName = "Temp_" + slavedata.stSercosAddress + "_" + slavedata.moduleList.Count.ToString() + "_" + IecAddress.ToString();
                        }
                    }

                    variableType variable = new variableType();
                    variable.name = varName;
                    if (dataElement.HasBaseType)
                    {
                        variable.dataType = dataElement.BaseType;
                    }

                    EIDN idnDiagID = new EIDN();
                    idnDiagID.Bin = Sercos3Constants.IDN1500;
                    idnDiagID.uiSE = 31;
                    if (!slavedata.ATList.Contains(idnDiagID.ToString()))
                        slavedata.ATList.Add(idnDiagID.ToString());

                    variable.physicalMapping.SERCOSaddress = slaveAddr;
                    variable.physicalMapping.IDN = idnDiagID.ToString();

                    variable.connectionMapping.connectionNumber = uiConnectionNumber;
                    variable.connectionMapping.bitSize = (uint)dataElement.GetBitSize();
                    if (rootdataelement == null)
                    {
                        variable.connectionMapping.bitOffset = uiStartBit;
                    }
                    else
                    {
                        uint bitOffset = 0;
                        bitOffset = GetIecBitAdress(dataElement.IoMapping.IecAddress) -
                                        GetIecBitAdress(rootdataelement.IoMapping.IecAddress);
                        variable.connectionMapping.bitOffset = uiStartBit + bitOffset;
                    }

                    variable.physicalMapping.FSP_IO.channel = uiChannel;
                    variable.physicalMapping.FSP_IO.moduleNumber = uiModule;
                    variable.physicalMapping.FSP_IO.isDiag = false;

                    StringWriter sw = new StringWriter();
                    XmlTextWriter xtw = new XmlTextWriter(sw);
                    xtw.Formatting = Formatting.Indented;
                    xtw.WriteStartDocument();
                    xtw.WriteStartElement("memoryMapping");
                    xtw.WriteStartElement("bitSize");
                    xtw.WriteValue((uint)dataElement.GetBitSize());
                    xtw.WriteEndElement();
                    xtw.WriteStartElement("bitOffset");
                    xtw.WriteValue(GetIecBitAdress(dataElement.IoMapping.IecAddress));
                    xtw.WriteEndElement();
                    xtw.WriteEndElement();
                    xtw.WriteEndDocument();
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(sw.ToString());
                    variable.custom.Any = doc.DocumentElement;

                    variablelist.Add(variable);
                }
            }

            if (dataElement.HasSubElements)
            {
                if (rootdataelement == null)
                {
                    rootdataelement = dataElement;
                }
                // For sub-elements, uiChannel counts the bits already used inside the parent:
                // after a 1-bit and then a 2-bit sub-element, the next one starts at 3.
                long width = dataElement.GetBitSize();
                int iRest = (int)width - (int)uiChannel;
                foreach (IDataElement2 subElem in dataElement.SubElements)
                {
                    AddModuleDiagnosis(subElem, rootdataelement, slavedata, variablelist, uiStartBit, uiConnectionNumber, uiChannel, uiModule, bAlwaysMapping);
                    iRest -= (int)subElem.GetBitSize();
                    uiChannel = (uint)((int)width - iRest);
                }
            }
        }

        /// <summary>
        /// Converts an IEC direct address to a bit position using its last indices: %IX2.3 gives 2
        /// * 8 + 3 = 19, %IB5 gives 40, %IW4 gives 64, %ID1 gives 32 and %IL1 gives 64. Text that
        /// is not a complete direct variable gives 0.
        /// </summary>
        private uint GetIecBitAdress(string stIecAddress)
        {
            uint uiAddr = 0;
            IScanner scan = SystemInstances.LanguageModelMgr.CreateScanner(stIecAddress, false, false, false, false);
            IToken _idtoken;
            int iReturn = scan.Match(TokenType.DirectVariable, true, out _idtoken);
            if (iReturn > 0)
            {
                DirectVariableLocation location;
                DirectVariableSize size;
                int[] indices;
                bool isIncomplete;
                scan.GetDirectVariable(_idtoken, out location, out size, out indices, out isIncomplete);
                if (!isIncomplete)
                {
                    switch (size)
                    {
                        case DirectVariableSize.Bit:
                            uiAddr = (uint)(indices[indices.Length - 2] * 8 + indices[indices.Length - 1]);
                            break;
                        case DirectVariableSize.Byte:
                            uiAddr = (uint)(indices[indices.Length - 1] * 8);
                            break;
                        case DirectVariableSize.Word:
                            uiAddr = (uint)(indices[indices.Length - 1] * 16);
                            break;
                        case DirectVariableSize.DWord:
                            uiAddr = (uint)(indices[indices.Length - 1] * 32);
                            break;
                        case DirectVariableSize.LWord:
                            uiAddr = (uint)(indices[indices.Length - 1] * 64);
                            break;
                        default:
                            break;
                    }
                }
            }
            return uiAddr;
        }

        /// <summary>
        /// Returns the PDOut attribute of the group with this number; when no group matches, it
        /// returns false and 0.
        /// </summary>
        private bool GetFunctionGroupOutAttribute(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out uint uiAttribute)
        {
            uiAttribute = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr)
                {
                    uiAttribute = item.PDOut.ulSercosAttribute;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the PDIn attribute of the group with this number; when no group matches, it
        /// returns false and 0.
        /// </summary>
        private bool GetFunctionGroupInAttribute(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out uint uiAttribute)
        {
            uiAttribute = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr)
                {
                    uiAttribute = item.PDIn.ulSercosAttribute;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds a group by number and returns true for any match. Width and count are filled
        /// unless CONSTANT_CONFIGFG_DISABLEOUTPUTS is set. The EIDN is the output block's, or the
        /// group's own when outputs are disabled or the output EIDN is 0, so a disabled group
        /// yields width 0 and count 0.
        /// </summary>
        private bool GetFunctionGroupOut(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN)
        {
            iOutWidth = 0;
            iOutNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr)
                {
                    if ((item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEOUTPUTS) == 0)
                    {
                        iOutNumber = item.PDOut.uiChannelNbr;
                        iOutWidth = item.PDOut.uiChannelWidth;
                        if (item.PDOut.EIDN.Bin != 0)
                        {
                            uiFuncIDN = item.PDOut.EIDN.Bin;
                            return true;
                        }
                    }
                    uiFuncIDN = item.EIDN.Bin;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup for inputs, with CONSTANT_CONFIGFG_DISABLEINPUTS; a disabled group returns
        /// true with width 0 and count 0 and its own EIDN.
        /// </summary>
        private bool GetFunctionGroupIn(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN)
        {
            iInWidth = 0;
            iInNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr)
                {
                    if ((item.uiConfigFG & Sercos3Constants.CONSTANT_CONFIGFG_DISABLEINPUTS) == 0)
                    {
                        iInNumber = item.PDIn.uiChannelNbr;
                        iInWidth = item.PDIn.uiChannelWidth;
                        if (item.PDIn.EIDN.Bin != 0)
                        {
                            uiFuncIDN = item.PDIn.EIDN.Bin;
                            return true;
                        }
                    }
                    uiFuncIDN = item.EIDN.Bin;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only a group that has a diag-in block with nonzero count and width; a group
        /// without one is treated as absent.
        /// </summary>
        private bool GetFunctionGroupDiagIn(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN)
        {
            iInWidth = 0;
            iInNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr &&
                    item.DiagIn.uiChannelNbr > 0 && item.DiagIn.uiChannelWidth > 0)
                {
                    iInNumber = item.DiagIn.uiChannelNbr;
                    iInWidth = item.DiagIn.uiChannelWidth;
                    uiFuncIDN = item.DiagIn.EIDN.Bin;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Matches only a group that has a diag-out block with nonzero count and width; otherwise
        /// it returns false with zeros.
        /// </summary>
        private bool GetFunctionGroupDiagOut(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN)
        {
            iOutWidth = 0;
            iOutNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.uiFunctionGroupNumber == iFunctionGroupNbr &&
                    item.DiagOut.uiChannelNbr > 0 && item.DiagOut.uiChannelWidth > 0)
                {
                    iOutNumber = item.DiagOut.uiChannelNbr;
                    iOutWidth = item.DiagOut.uiChannelWidth;
                    uiFuncIDN = item.DiagOut.EIDN.Bin;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IO monitoring input applies only to enabled groups with input channels. The width is
        /// forced to 1, so the block holds one bit per channel; 8 channels, for example, give 8
        /// bits.
        /// </summary>
        private bool GetFunctionGroupIoMonitoringIn(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iInWidth, out int iInNumber, out uint uiFuncIDN)
        {
            iInWidth = 0;
            iInNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.IoMonitoring.bEnabled &&
                    item.uiFunctionGroupNumber == iFunctionGroupNbr
                   && item.PDIn.uiChannelNbr > 0
                   && item.PDIn.uiChannelWidth > 0)
                {
                    iInNumber = item.PDIn.uiChannelNbr;
                    iInWidth = 1;
                    uiFuncIDN = item.IoMonitoring.EIDN_IN.Bin;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IO monitoring output applies only to enabled groups with output channels, again with one
        /// bit per channel.
        /// </summary>
        private bool GetFunctionGroupIoMonitoringOut(System.Collections.ArrayList functiongroups, int iFunctionGroupNbr, out int iOutWidth, out int iOutNumber, out uint uiFuncIDN)
        {
            iOutWidth = 0;
            iOutNumber = 0;
            uiFuncIDN = 0;
            foreach (FunctionGroupItem item in functiongroups)
            {
                if (item.IoMonitoring.bEnabled &&
                    item.uiFunctionGroupNumber == iFunctionGroupNbr
                    && item.PDOut.uiChannelNbr > 0
                    && item.PDOut.uiChannelWidth > 0)
                {
                    iOutNumber = item.PDOut.uiChannelNbr;
                    iOutWidth = 1;
                    uiFuncIDN = item.IoMonitoring.EIDN_OUT.Bin;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Parameters

        /// <summary>
        /// Converts one startup item into a parameter entry. Write and read carry byteSize and
        /// data, while execute carries neither. The data comes from the item's value text as an IEC
        /// array literal, a bool or an integer. An error jump becomes the item's jump line plus
        /// iLineOffset.
        /// </summary>
        void ConvertParameter(IDNITEM item, ArrayList parameters, int iLineOffset)
        {
            parameterType param = new parameterType();
            param.idn = item.EIDN.ToString();
            switch (item.command)
            {
                case IDNCOMMAND.Write:
                    param.action = actionType.WR;
                    param.byteSize = (byte)item.ulSize;
                    break;
                case IDNCOMMAND.Read:
                    param.action = actionType.RDCMP;
                    param.byteSize = (byte)item.ulSize;
                    break;
                case IDNCOMMAND.Execute:
                    param.action = actionType.EXEC;
                    break;
            }
            if (item.bAbortWhenError)
            {
                param.abortIfError = item.bAbortWhenError;
            }
            // The comment text prefers stComment and falls back to stName.
            if (!String.IsNullOrEmpty(item.stComment))
            {
                param.comment.Value = item.stComment;
            }
            else if (!String.IsNullOrEmpty(item.stName))
            {
                param.comment.Value = item.stName;
            }
            if (item.command != IDNCOMMAND.Execute)
            {
                // Array types are parsed to get the total and element sizes. The value list is
                // rewritten into typed literals, so "1, 2" with a base type whose text is INT
                // becomes "INT#1,INT#2", and each integer is stored at the next element offset.
                if (item.stDataType.Trim().ToLowerInvariant().StartsWith("array"))
                {
                    IScanner scanner = SystemInstances.LanguageModelMgr.CreateScanner(item.stDataType, false, false, false, false);
                    IParser2 parser = SystemInstances.LanguageModelMgr.CreateParser(scanner) as IParser2;
                    ICompiledType compiledType = parser.ParseTypeDeclaration();
                    int size = compiledType.Size(null);

                    int baseSize = compiledType.BaseType.Size(null);
                    param.data = new byte[size];

                    long offset = 0;
                    IToken _idtoken;
                    bool bSigned;
                    ulong ulValue;
                    bool bError;
                    Operator addOperator;

                    if (compiledType.Class == TypeClass.Array)
                    {
                        string stValue = compiledType.BaseType.ToString() + "#" + item.stValue.Replace(" ", "").Replace(",", "," + compiledType.BaseType.ToString() + "#");
                        scanner.Initialize(stValue);
                        scanner.GetNext(out _idtoken);
                        do
                        {
                            if (_idtoken.Type == TokenType.Integer)
                            {
                                scanner.GetInteger(_idtoken, out ulValue, out bSigned, out addOperator, out bError);
                                // An integer the scanner cannot read is skipped without advancing
                                // the offset; continue jumps to the loop test with the next token
                                // already read. The loop stops at the first token that is neither
                                // a comma nor an integer.
                                if (bError)
                                {
                                    scanner.GetNext(out _idtoken);
                                    continue;
                                }
                                if (bSigned)
                                {
                                    // Multiplying by ulong.MaxValue wraps modulo 2^64 to the
                                    // two's-complement negation, so 5 becomes the bit pattern of
                                    // -5.
                                    ulValue = ulong.MaxValue * ulValue;
                                }
                                PrmDataUtil.SetValue(param.data, offset, new DataType("", baseSize, bSigned), (long)ulValue);
                                // offset shall be adapted
                                offset += baseSize;
                            }
                            scanner.GetNext(out _idtoken);
                        } while (_idtoken.Type == TokenType.Comma || _idtoken.Type == TokenType.Integer); // ParsingError or LiteralEqual or Colon and so on
                    }
                    // The data mask follows the same parsing rules and has the same size as the
                    // data.
                    if (!String.IsNullOrEmpty(item.stDataMask))
                    {
                        offset = 0;
                        param.dataMask = new byte[size];
                        string stValue = compiledType.BaseType.ToString() + "#" + item.stDataMask.Replace(" ", "").Replace(",", "," + compiledType.BaseType.ToString() + "#");
                        scanner.Initialize(stValue);
                        scanner.GetNext(out _idtoken);
                        do
                        {
                            if (_idtoken.Type == TokenType.Integer)
                            {
                                scanner.GetInteger(_idtoken, out ulValue, out bSigned, out addOperator, out bError);
                                if (bError)
                                {
                                    scanner.GetNext(out _idtoken);
                                    continue;
                                }
                                if (bSigned)
                                {
                                    ulValue = ulong.MaxValue * ulValue;
                                }
                                PrmDataUtil.SetValue(param.dataMask, offset, new DataType("", baseSize, bSigned), (long)ulValue);
                                // offset shall be adapted
                                offset += baseSize;
                            }
                            scanner.GetNext(out _idtoken);
                        } while (_idtoken.Type == TokenType.Comma || _idtoken.Type == TokenType.Integer); // ParsingError or LiteralEqual or Colon and so on
                    }
                }
                else
                {
                    // Bool values use only the first byte: 1 for "true" in any letter case and 0
                    // otherwise; the remaining bytes stay 0.
                    if (item.stDataType.ToLowerInvariant() == "bool")
                    {
                        param.data = new byte[item.ulSize];
                        param.data[0] = (item.stValue.ToLowerInvariant() == "true") ? (byte)1 : (byte)0;
                        if (!String.IsNullOrEmpty(item.stDataMask))
                        {
                            param.dataMask = new byte[item.ulSize];
                            param.dataMask[0] = (item.stDataMask.ToLowerInvariant() == "true") ? (byte)1 : (byte)0;
                        }
                    }
                    else
                    {
                        param.data = ConvertToByteArray(item.stValue, (int)item.ulSize);
                        if (!String.IsNullOrEmpty(item.stDataMask))
                            param.dataMask = ConvertToByteArray(item.stDataMask, (int)item.ulSize);
                    }
                }
            }
            if (item.bJumpLineWhenError)
            {
                param.gotoIfError = (int)item.uiJumpLine + iLineOffset;
            }
            parameters.Add(param);
        }

        /// <summary>
        /// Writes integer text little-endian into iSize bytes: "258" with size 2 gives 02 01, and
        /// "-2" parses as long and gives FE FF. Text that parses as neither gives all zeros, bits
        /// beyond iSize bytes are dropped, and bytes past the eighth stay 0.
        /// </summary>
        byte[] ConvertToByteArray(string stValue, int iSize)
        {
            ulong data = 0;
            if (!ulong.TryParse(stValue, out data))
            {
                long signed;
                long.TryParse(stValue, out signed);
                data = (ulong)signed;
            }

            byte[] bytes = new byte[iSize];
            for (int i = 0; i < iSize; i++)
            {
                bytes[i] = (byte)(data & 0xff);
                data = data >> 8;
            }
            return bytes;
        }

        #endregion

        #region Device Info

        /// <summary>
        /// Reads master settings from every connector that has host parameters into the master
        /// element and into instance fields: topology mode, IP address and netmask, hot plug,
        /// timing method, cycle time and cross-communication. Later connectors overwrite earlier
        /// ones, and a connector without the hot plug or timing parameter resets it to false or 1.
        /// </summary>
        internal void GetMasterSettings(IDeviceObject masterdevice, masterType master)
        {
            if (masterdevice != null)
            {
                IParameter info = null;
                _bTopoloyByIndex = Sercos3ConfigHelper.TopologyAddressByIndex(masterdevice);

                foreach (IConnector con in masterdevice.Connectors)
                {
                    if (con.HostParameterSet.Count > 0)
                    {
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERIPADDRESS))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERIPADDRESS);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                // The address parameter is converted to 4 bytes and written as
                                // dotted decimal, byte 0 first; any other length leaves ipAddress
                                // unset.
                                byte[] bytes = SercosPropritaryParameterSet.ConvertStringToArray(info.Value, 4);
                                if (bytes != null && bytes.Length == 4)
                                {
                                    String stValue = String.Empty;
                                    for (int i = 0; i < 4; i++)
                                    {
                                        stValue += bytes[i].ToString();
                                        if (i < 3)
                                        {
                                            stValue += ".";
                                        }
                                    }
                                    master.config.ipConfig.ipAddress = stValue;
                                }
                            }
                        }
                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERSUBNETMASK))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERSUBNETMASK);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                byte[] bytes = SercosPropritaryParameterSet.ConvertStringToArray(info.Value, 4);

                                String stValue = String.Empty;
                                for (int i = 0; i < 4; i++)
                                {
                                    stValue += bytes[i].ToString();
                                    if (i < 3)
                                    {
                                        stValue += ".";
                                    }
                                }
                                master.config.ipConfig.netmask = stValue;
                            }
                        }

                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERHOTPLUGENABLE);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                master.config.hotplugEnable = String.Compare(info.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
                            }
                        }
                        else
                        {
                            master.config.hotplugEnable = false;
                        }

                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERTIMINGMETHOD);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                byte method = 0;
                                byte.TryParse(info.Value, out method);
                                master.config.timingMethod = method;
                            }
                        }
                        else
                        {
                            master.config.timingMethod = 1;
                        }

                        if (con.HostParameterSet.Contains(Sercos3Constants.SERCOS_MASTERCYCLETIME))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_MASTERCYCLETIME);
                            // The cycle time is also kept in _lMasterCycleTime for the connection
                            // cycle times; text that does not parse sets it to 0.
                            long.TryParse(info.Value, out _lMasterCycleTime);
                            master.mandatoryRingParameters.commCycleTime = (uint)_lMasterCycleTime;
                        }

                        // Cross-communication is read only when the adaption layer reports
                        // support, and the list is loaded only when the flag parses as true.
                        if (SercosIIIAdaption.IsCCSupported && con.HostParameterSet.Contains(Sercos3Constants.SERCOS_SUPPORTSCC))
                        {
                            info = con.HostParameterSet.GetParameter(Sercos3Constants.SERCOS_SUPPORTSCC);
                            if (!String.IsNullOrEmpty(info.Value))
                            {
                                bool.TryParse(info.Value, out _bCCEnabled);
                            }
                            // read CC configuration
                            if (_bCCEnabled)
                            {
                                _liCrossComm = Sercos3CrossConfigHelper.LoadConfig(con);
                            }

                        }

                    }
                }
            }
        }

        #endregion
    }
}
