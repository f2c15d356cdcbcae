/*
 * Shows a slave's CoE object dictionary as an editable tree and reads and writes its values
 * through online services. The offline dictionary comes from the stored XML, or from the EDS when
 * the XML yields an empty list. The online dictionary is built by a chain of mailbox requests
 * (object list, then each object's description, then each entry's description);
 * MailboxServiceFinished handles every reply, sends the next request and, once the chain ends,
 * converts the collected entries into SDOITEM lists. Value reads and writes wait in
 * readWriteQueue, and a 10 ms timer sends them one at a time while the online application is in
 * run state; _currentNode marks the request in flight until CoEServiceFinished releases it. A 10 s
 * watchdog, started with each mailbox request, ends a stalled dictionary read through Timeout. The
 * timers exist only while the page is shown: the IsHidden setter creates them, and hiding the page
 * or destroying its handle stops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Devices;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Editor page that serves as its own Control and ties the page to its online help topic.
    /// </summary>
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_coe_online.htm")]
    public class EtherCATCoEOnline : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance2, IEditorPageAppearance
    {
        IConnectorEditorFrame _ParentFrame;
        int _ConnectorId;
        EthercatSlaveConnectorEditor _editor;
        /// <summary>
        /// Buffer for a fragmented SDO information reply; null while no fragment is pending. The
        /// first fragment is stored whole, and each later fragment is appended without its first 6
        /// bytes.
        /// </summary>
        byte[] _responseData;
        /// <summary>
        /// List reply to the GetNumberOfObjects request; receiving it triggers the AllObjects
        /// request.
        /// </summary>
        ETCStructCanSdoInfoODList _NumberObjects;
        /// <summary>
        /// Indexes of all objects reported by the slave. The next object to describe is
        /// IndexList[_dictDescriptions.Count].
        /// </summary>
        ETCStructCanSdoInfoODList _AllObjects;
        /// <summary>
        /// Object whose entry descriptions are being requested; its CurrentSubIndex holds the
        /// subindex asked for next.
        /// </summary>
        ETCStructCanSdoInfoObjectDescription _currentDescription;
        /// <summary>
        /// Each received object description with its entry descriptions. Its Count also serves as
        /// the position reached in _AllObjects.IndexList.
        /// </summary>
        LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>> _dictDescriptions = new LDictionary<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>>();
        /// <summary>
        /// Every tree node created by the last FillNodes call; cleared and rebuilt on each call.
        /// </summary>
        LList<SDOSelectNode> _liAllNodes = new LList<SDOSelectNode>();
        /// <summary>
        /// Progress callback of a running dictionary read; non-null only while such a read is
        /// active, and reset by FinishCallBack.
        /// </summary>
        IProgressCallback _cb;
        /// <summary>
        /// Pending value reads and writes, sent one at a time by _readTimer_Tick.
        /// </summary>
        Queue<StackSdoObject> readWriteQueue = new Queue<StackSdoObject>();
        /// <summary>
        /// Set while _readTimer_Tick runs, so that a nested tick returns at once.
        /// </summary>
        bool _bRecursion;
        /// <summary>
        /// Enum text entries still to be read, each packed as (index &lt;&lt; 8) | subindex. For
        /// example, index 0x0801 with subindex 2 becomes 0x080102. The head of the list is the
        /// entry currently being requested.
        /// </summary>
        LList<uint> _liEnumsRead = new LList<uint>();
        /// <summary>
        /// Queue item whose request is in flight; null when the timer may send the next one.
        /// </summary>
        StackSdoObject _currentNode;
        /// <summary>
        /// Offline dictionary: an ArrayList of per-object ArrayLists of SDOITEM, where item 0 of
        /// each inner list becomes the root node.
        /// </summary>
        ArrayList _sdoOffline = new ArrayList();
        /// <summary>
        /// Online dictionary in the same shape as _sdoOffline; filled once the mailbox description
        /// chain finishes.
        /// </summary>
        ArrayList _sdoOnline = new ArrayList();

        private EthercatSDOSelectModel _model;
        /// <summary>
        /// Set by the first UpdateView call that builds the model; later calls only queue missing
        /// values.
        /// </summary>
        private bool _bFirstCreate;
        /// <summary>
        /// Created by PrepareService; stays null until PrepareNodes has found a master.
        /// </summary>
        private IETCServices _services;
        /// <summary>
        /// Shared request object for every SDO read and write; each ReadOnlineValue or
        /// WriteOnlineValue call overwrites its fields.
        /// </summary>
        ETCCoERequestResponse coeCommand = new ETCCoERequestResponse();
        private bool _bIsHidden;
        /// <summary>
        /// True while the timers exist and the model's event handlers are attached.
        /// </summary>
        private bool _bEventSet;
        private Timer _readTimer;
        private Timer _watchdog;

        private IContainer components;
        private TreeTableView _parametersTree;
        public Button btnRead;
        private CheckBox _ckbAutoUpdate;
        private RadioButton _rbOffline;
        private RadioButton _rbOnline;

        public EtherCATCoEOnline()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops both timers and detaches the model handlers, so that no tick or model event
        /// reaches a control whose window is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_readTimer != null)
            {
                _readTimer.Stop();
                _readTimer.Tick -= new EventHandler(_readTimer_Tick);
            }
            if (_watchdog != null)
            {
                _watchdog.Stop();
                _watchdog.Tick -= new EventHandler(_watchdog_Tick);
            }
            if (_model != null)
            {
                _model.DetachEventHandlers();
            }
            // Cleared so that the next IsHidden = false creates fresh timers instead of calling
            // UpdateView alone.
            _bEventSet = false;
            base.OnHandleDestroyed(e);
        }

        #region IEditorPage Members

        /// <summary>
        /// Title of the editor. Goes to the tab in the tab control.
        /// </summary>
        public string PageName
        {
            get
            {
                return Strings.EtherCATCoEOnlinePageName;
            }
        }

        /// <summary>
        /// Icon of the editor. May be null. May go to the tab in the tab control.
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The UI representation of this editor, may be the editor itself.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Indicates if this editor has a specific behaviour in online mode. e.g. the standard online button
        /// has no function any more. 
        /// </summary>
        public bool HasOnlineMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fixed identifier of this page, independent of the localized PageName.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "EthercatCoEOnlinePage";
            }
        }

        /// <summary>
        /// Slave connector editor that supplies the XML helper, the host object, the master
        /// connector and the online state.
        /// </summary>
        internal EthercatSlaveConnectorEditor Editor
        {
            get
            {
                return _editor;
            }
            set
            {
                _editor = value;
            }
        }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;
            }
            set
            {
                _ParentFrame = value;
            }
        }

        public int ConnectorId
        {
            get
            {
                return _ConnectorId;
            }
            set
            {
                _ConnectorId = value;
            }
        }

        /// <summary>
        /// Left empty; the page refreshes through UpdateView and the timers.
        /// </summary>
        public void Reload()
        {
        }

        /// <summary>
        /// Rebuilds the tree from the online or the offline dictionary. For each non-empty inner
        /// list, item 0 becomes a root node and every further item becomes its child. Every node
        /// gets the current IEC converter and is recorded in _liAllNodes. Afterwards the roots are
        /// sorted, the column widths are adjusted, and reads are queued for visible nodes that have
        /// no value.
        /// </summary>
        internal void FillNodes(bool bOnline)
        {
            ArrayList listSDO;
            if (bOnline)
            {
                listSDO = _sdoOnline;
            }
            else
            {
                listSDO = _sdoOffline;
            }
            // _sdoOffline is null when both the XML and the EDS loader returned null in
            // UpdateView.
            if (listSDO == null)
            {
                return;
            }
            _liAllNodes.Clear();
            _model.ClearAll();
            for (int i = 0; i < listSDO.Count; i++)
            {
                ArrayList sdoList = (ArrayList)listSDO[i];
                if (sdoList.Count > 0)
                {
                    SDOSelectNode rootNode = null;
                    for (int j = 0; j < sdoList.Count; j++)
                    {
                        SDOITEM sdo = (SDOITEM)sdoList[j];
                        if (j == 0)
                        {
                            // add root node
                            rootNode = _model.AddSDORootNode((SDOITEM)sdoList[0]);
                            rootNode.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                            _liAllNodes.Add(rootNode);
                        }
                        else
                        {
                            // Reached only when AddSDORootNode returned null for item 0; the root
                            // is tried again before each child, and a child is skipped while no
                            // root exists.
                            if (rootNode == null)
                            {
                                rootNode = _model.AddSDORootNode((SDOITEM)sdoList[0]);
                                rootNode.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                                _liAllNodes.Add(rootNode);
                            }
                            if (rootNode != null)
                            {
                                // add children
                                SDOSelectNode node = _model.AddSDOChild(sdo, rootNode);
                                node.ConverterToIec = GlobalOptionsHelper.GetCurrentConverterToIEC();
                                _liAllNodes.Add(node);
                            }
                        }
                    }
                }
            }
            if (listSDO.Count > 0)
            {
                // Sorts only when at least one object list exists.
                _model.Sort((ITreeTableNode)null, true, new SDOSourceComparer());
            }
            AdjustColumnWidths();
            // Queues reads only for nodes that are displayed, and only while the application is
            // running.
            CollectMissingOnlineValues(false);
        }

        /// <summary>
        /// Refreshes the UI after a change
        /// </summary>
        public void UpdateView()
        {
            // After the first call, showing the page again only queues reads for visible nodes
            // that still lack a value.
            if (_bFirstCreate)
            {
                CollectMissingOnlineValues(false);
                return;
            }
            _bFirstCreate = true;
            bool bIsXMLAvailable = _editor.XmlHelper.HasSdoInfo();
            // Both mode buttons are enabled only when the XML helper reports SDO information.
            _rbOffline.Enabled = bIsXMLAvailable;
            _rbOnline.Enabled = bIsXMLAvailable;

            // The model must exist before PrepareNodes, because FillNodes clears and fills it.
            _model = new EthercatSDOSelectModel(_parametersTree, true);
            _parametersTree.Model = _model;

            // prepare nodes for offline
            // read the information from the stored xml file
            if ((_sdoOffline = _editor.XmlHelper.CreateObjectDirectoryFromXML()) == null)
            {
                return;
            }
            if (_sdoOffline.Count == 0)
            {
                _sdoOffline = _editor.XmlHelper.CreateObjectDirectoryFromEDS();
                if (_sdoOffline == null)
                {
                    return;
                }
            }
            PrepareNodes();
        }

        /// <summary>
        /// Puts all information by creating the required services.
        /// </summary>
        internal void PrepareNodes()
        {
            // Creates the online services for this slave, sets its mailbox address and then fills
            // the tree for the selected mode. The read timer is started here, so IsHidden must
            // have created it before UpdateView calls this method. Without a master connector no
            // services are created, but the tree is still filled.
            IDeviceObject curSlaveDevice = (_editor.GetHost().Object as IDeviceObject);
            IDeviceObject curAssociatedDevice = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            IConnector master = _editor.GetConnectorMaster();
            if (master != null)
            {
                IMetaObject masterDevice = master.GetDeviceObject().MetaObject;
                if (masterDevice != null)
                {
                    // The associated device's GUID is passed as the slave GUID and the master's
                    // device GUID as the master GUID.
                    PrepareService(curAssociatedDevice.MetaObject.ObjectGuid, masterDevice.ObjectGuid, curSlaveDevice);
                    _readTimer.Start();
                }
                if (master.HostParameterSet.Contains(ETCConstants.ETC_AUTOCONFIG))
                {
                    bool bHasAddress = false;
                    IParameter param = master.HostParameterSet.GetParameter(ETCConstants.ETC_AUTOCONFIG);
                    if (!String.IsNullOrEmpty(param.Value))
                    {
                        int autoConfigValue;
                        int.TryParse(param.Value, out autoConfigValue);
                        // Only bit 0 of the autoconfig value is tested. For example, "3" gives 3 &
                        // 1 = 1, which selects the automatic address, while "2" gives 0. A value
                        // that does not parse leaves 0, which selects the address parameter.
                        bHasAddress = ((autoConfigValue & 0x00000001) == 0x00000000) ? false : true;
                    }
                    if (bHasAddress)
                    {
                        // The automatic address is the value computed from the associated device's
                        // GUID and project handle plus 1001; for example, a computed 4 gives
                        // address 1005.
                        IMetaObject masterMetaObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject;
                        if (masterMetaObject != null)
                            _services.SlaveAddress = (ushort)(ETCHelper.CalculateAutoAddress(masterMetaObject.ObjectGuid, masterMetaObject.ProjectHandle) + 1001);
                    }
                    else
                    {
                        IConnector slave = ConnectorEditorFrame.GetConnector(ConnectorId, false);
                        if (slave.HostParameterSet.Contains(ETCConstants.ETC_PHYSADRPARAADR))
                        {
                            string address = slave.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR).Value;
                            if (!String.IsNullOrEmpty(address))
                            {
                                ushort nAddr = 0;
                                // A value that does not parse as ushort makes TryParse set nAddr
                                // to 0, and 0 is then stored as the slave address.
                                ushort.TryParse(address, out nAddr);
                                _services.SlaveAddress = nAddr;
                            }
                        }
                    }
                }
            }
            FillNodes(_rbOnline.Checked);
        }

        /// <summary>
        /// Saves all user input.
        /// </summary>
        public void Save(bool bCommit)
        {
        }

        #endregion

        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            }
        }

        #region Online

        /// <summary>
        /// Defines the settings for the service.
        /// </summary>
        public void PrepareService(Guid guidSlave, Guid GuidMaster, IDeviceObject hostDevice)
        {
            // Uses the service class named in the device description. A null result or an
            // OnlineSettingsException falls back to the default ETCServices, and the exception is
            // also reported to the user.
            try
            {
                object serviceObj = OnlineSettings.CreateCustomClassInstance(OnlineSettings.ETC_SERVICE, hostDevice);
                if (serviceObj != null)
                {
                    _services = serviceObj as IETCServices;
                }
                else
                {
                    _services = new ETCServices();
                }
            }
            catch (OnlineSettingsException e)
            {
                APEnvironment.MessageService.Error("Created standard etc service because of error in device description '" + e.m_dev.DeviceInfo.Name + "':\n" + e.Message, "SafetyParameterOnlineException", new object[0]);
                _services = new ETCServices();
            }
            _services.SlaveGuid = guidSlave;
            _services.MasterGuid = GuidMaster;
        }

        /// <summary>
        /// Serializes a CoE request in this order: command byte, reserved byte, index, subindex,
        /// reserved byte, total data size, packet offset, packet size byte, and, for writes only,
        /// the packet bytes. CoeReader expects replies in the same layout.
        /// </summary>
        private void CoeWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            ETCCoERequestResponse service = etcService.Service as ETCCoERequestResponse;
            if (service != null && writer != null)
            {
                writer.Write((byte)service.bySDOCommand);
                writer.Write((byte)0); //Reserved
                writer.Write(service.uiIndex);
                writer.Write(service.bySubIndex);
                writer.Write((byte)0); //Reserved
                writer.Write(service.uiCompleteDataSize);
                writer.Write(service.uiPacketOffset);
                if (service.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE)
                {
                    writer.Write(service.byPacketSize);
                    if (service.byPacketSize > 0)
                    {
                        // Copies only the current packet out of the whole buffer, starting at
                        // uiPacketOffset; CoeReader advances that offset between packets.
                        byte[] byt = new byte[service.byPacketSize];
                        System.Buffer.BlockCopy(service.byData, service.uiPacketOffset, byt, 0, service.byPacketSize);
                        writer.Write(byt);
                    }
                }
                else
                {
                    // Reads carry no payload, so only a zero packet size is written.
                    writer.Write((byte)0); // byte packet size
                }
            }
        }

        /// <summary>
        /// Parses a CoE reply into the shared request object. It returns false after sending a
        /// follow-up request for the same service, when more packets are due, and true when the
        /// reply is complete or failed to parse.
        /// </summary>
        private bool CoeReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCCoERequestResponse service = etcService.Service as ETCCoERequestResponse;
            try
            {
                if (service != null)
                {
                    ETCCoERequestResponse.ETCCoESDOCommands sdoCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                    reader.ReadByte(); //Reserved
                    service.uiIndex = reader.ReadUShort();
                    service.bySubIndex = reader.ReadByte();
                    reader.ReadByte(); //Reserved
                    uint uiCompleteDataSize = reader.ReadUShort();
                    ushort ucPacketOffset = reader.ReadUShort();
                    byte byPacketSize = reader.ReadByte();
                    byte[] abyDest = reader.ReadBytes();

                    if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // The first packet, at offset 0, allocates the whole result buffer at the
                        // reported total size; later packets fill it in place.
                        if (ucPacketOffset == 0)
                            service.byData = new byte[uiCompleteDataSize];
                        if (service.byData.Length >= ucPacketOffset + byPacketSize)
                            System.Buffer.BlockCopy(abyDest, 0, service.byData, ucPacketOffset, byPacketSize);
                        // Another read is sent while data is missing. For example, with a total of
                        // 300 the first packet of 255 moves the offset to 255, and the second
                        // packet of 45 reaches 300 and completes the read.
                        if (uiCompleteDataSize > ucPacketOffset + byPacketSize)
                        {
                            service.uiPacketOffset += byPacketSize;
                            // request next package
                            _services.SendAsyncService(etcService);
                            return false;
                        }
                    }
                    // Sends the next write packet while the confirmed bytes fall short of the
                    // total; each packet is capped at 255 bytes. For example, a 600-byte value
                    // goes out as 255, 255 and 90 bytes.
                    if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE
                        && service.uiPacketOffset + service.byPacketSize < service.uiCompleteDataSize)
                    {
                        service.uiPacketOffset += service.byPacketSize;
                        ushort packetsize = (ushort)(service.uiCompleteDataSize - service.uiPacketOffset);
                        if (packetsize > 255)
                            packetsize = 255;
                        service.byPacketSize = (byte)packetsize;
                        _services.SendAsyncService(etcService);
                        return false;
                    }
                    if (sdoCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // The error payload is kept in byData; CoEServiceFinished reads its first
                        // 4 bytes as the error code.
                        service.byData = new byte[uiCompleteDataSize];
                        if (service.byData.Length >= ucPacketOffset + byPacketSize)
                            System.Buffer.BlockCopy(abyDest, 0, service.byData, ucPacketOffset, byPacketSize);
                    }
                    // The final size and command are stored only after every packet has arrived,
                    // so CoEServiceFinished sees the completed result.
                    service.uiCompleteDataSize = (ushort)uiCompleteDataSize;
                    service.bySDOCommand = sdoCommand;
                }
            }
            catch
            {
                // A reply that cannot be parsed is turned into an error with size 0.
                service.uiCompleteDataSize = 0;
                service.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR;
            }
            return true;
        }

        /// <summary>
        /// Runs when a CoE exchange ends. It reports errors, stores read values in the current node
        /// or collects enum texts, and then releases _currentNode so the timer can send the next
        /// queued request.
        /// </summary>
        private void CoEServiceFinished(IAsyncResult result)
        {
            if (result == null)
                return;
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            if (etcService != null)
            {
                ETCCoERequestResponse service = etcService.Service as ETCCoERequestResponse;
                if (service != null)
                {
                    if (service.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR)
                    {
                        // The warning shows index, subindex and error code in hexadecimal; the
                        // code is taken from the first 4 bytes of byData.
                        string strMessage = String.Format(Strings.ErrorSdoService, service.uiIndex.ToString("X"), service.bySubIndex.ToString("X"), BitConverter.ToUInt32(service.byData, 0).ToString("X"));
                        IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        EtherCATMessage message = new EtherCATMessage(strMessage, PELTELOR.ElreVia.Core.Messages.Severity.Warning, device.MetaObject.ObjectGuid, 0);
                        APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, (PELTELOR.ElreVia.Core.Messages.IMessage)message);
                        if (_currentNode != null)
                            _currentNode.Node.CurrentValue = "---";
                    }
                    if (service.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE)
                    {
                        // This is the same index range that the dictionary conversion queues in
                        // _liEnumsRead, so these replies are enum texts and not node values.
                        if (service.uiIndex >= 0x800 && service.uiIndex <= 0x0fff)
                        {
                            // string enums
                            _liEnumsRead.RemoveAt(0);

                            // Subindex 0 holds the number of entries. Subindexes 1 up to that
                            // count minus one are queued; for example, index 0x0801 with a count
                            // of 3 adds 0x080101 and 0x080102.
                            if (service.bySubIndex == 0)
                            {
                                // to be read number of entries
                                if (service.byData.Length > 0)
                                {
                                    byte ucEntries = service.byData[0];
                                    for (int i = 1; i < ucEntries; i++)
                                    {
                                        // fill unique value and ignore duplicates
                                        uint ulTrans = service.uiIndex;
                                        ulTrans <<= 8;
                                        ulTrans += (uint)i;
                                        if (!_liEnumsRead.Contains(ulTrans))
                                            _liEnumsRead.Add(ulTrans);
                                    }
                                }
                            }
                            else
                            {
                                // Each text entry is an int value in its first four bytes followed
                                // by ASCII text. The pair is added to every online item whose data
                                // type equals this index.
                                if (service.byData.Length > 4)
                                {
                                    int iValue = BitConverter.ToInt32(service.byData, 0);
                                    string strText = System.Text.Encoding.ASCII.GetString(service.byData, 4, service.byData.Length - 4);
                                    foreach (ArrayList sdoList in _sdoOnline)
                                    {
                                        foreach (SDOITEM sdo in sdoList)
                                        {
                                            if (sdo.wDataType == service.uiIndex)
                                            {
                                                sdo.htEnumTexts.Add(iValue, strText);
                                            }

                                        }
                                    }
                                }
                            }
                            // The enum texts are read one after another; after the last one the
                            // online tree is filled and the progress callback ends. The early
                            // return skips the node refresh at the end.
                            if (_liEnumsRead.Count > 0)
                            {
                                ulong ulVal = _liEnumsRead[0];
                                ushort uiIndex = (ushort)(ulVal >> 8);
                                byte bSubIndex = (byte)(ulVal & 0xff);
                                ReadOnlineValue(uiIndex, bSubIndex);
                            }
                            else
                            {
                                FillNodes(true);
                                FinishCallBack();
                            }
                            return;
                        }
                        else
                        {
                            if (_currentNode != null)
                            {
                                try
                                {
                                    // The node's data type text is normalized before parsing: a
                                    // type beginning with "STRING(" becomes plain STRING, and a
                                    // BIT type becomes BYTE.
                                    string s = _currentNode.Node.ItemData.sDataType.ToUpperInvariant();
                                    if (!String.IsNullOrEmpty(s))
                                    {
                                        if (s.StartsWith("STRING("))
                                        {
                                            //string is generated like this, we read 80 chars
                                            s = "STRING";
                                        }
                                        if (s.StartsWith("BIT"))
                                            s = "BYTE";
                                        ICompiledType t = APEnvironment.LanguageModelMgr.CreateParser(APEnvironment.LanguageModelMgr.CreateScanner(s, false, false, false, false)).ParseTypeDeclaration();
                                        byte[] bBuffer = service.byData;
                                        if (t != null)
                                        {
                                            // A string reply without a terminating zero gets one
                                            // extra zero byte appended.
                                            if (t.Class == TypeClass.String && bBuffer[bBuffer.Length - 1] != 0)
                                            {
                                                byte[] abyTemp = new byte[bBuffer.Length + 1];
                                                bBuffer.CopyTo(abyTemp, 0);
                                                bBuffer = abyTemp;
                                            }
                                            // The buffer is truncated or zero-padded to the type's
                                            // size. For example, a UDINT (size 4) received as 2
                                            // bytes becomes those 2 bytes followed by two zeros.
                                            int nTypeSize = t.Size(null);
                                            if (bBuffer.Length != nTypeSize)
                                            {
                                                byte[] abyResized = new byte[nTypeSize];
                                                nTypeSize = Math.Min(bBuffer.Length, nTypeSize);
                                                System.Buffer.BlockCopy(bBuffer, 0, abyResized, 0, nTypeSize);
                                                bBuffer = abyResized;
                                            }
                                        }
                                        object curVal = APEnvironment.LanguageModelMgr.ConvertRaw(bBuffer, t, Guid.Empty, ByteOrder.IntelOrder);
                                        // The parsed type is stored with the value, because a
                                        // later write of this node converts its WriteValue with
                                        // this CompiledType.
                                        _currentNode.Node.CompiledType = t;
                                        _currentNode.Node.CurrentValue = curVal;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (service.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR && _currentNode != null)
                    {
                        // The data item also gets "---" on error, in addition to the displayed
                        // value set above.
                        _currentNode.Node.ItemData.sValue = "---";
                    }
                }
            }
            if (_currentNode != null)
            {
                // After every CoE exchange the model is told that the node changed, and the node
                // is released. Column widths are adjusted only once the queue is empty, not after
                // each value.
                _model.RaiseChanged(_currentNode.Node);
                _currentNode = null;
                if (readWriteQueue.Count == 0)
                    AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Sends an SDO read of one entry from offset 0 through the shared coeCommand; the reply is
        /// handled by CoeReader and then CoEServiceFinished.
        /// </summary>
        private void ReadOnlineValue(ushort uiIndex, byte bySubIndex)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            coeCommand.uiPacketOffset = 0;
            _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_COE_REQUEST_RESPONSE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished);
        }

        /// <summary>
        /// Sends an SDO write of byData; the first packet carries at most 255 bytes and CoeReader
        /// sends the rest. For example, 10 bytes go out in a single packet of 10.
        /// </summary>
        private void WriteOnlineValue(ushort uiIndex, byte bySubIndex, byte[] byData)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            coeCommand.bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE;
            coeCommand.uiIndex = uiIndex;
            coeCommand.bySubIndex = bySubIndex;
            coeCommand.uiCompleteDataSize = (ushort)byData.Length;
            coeCommand.byPacketSize = byData.Length > 255 ? (byte)255 : (byte)byData.Length;
            coeCommand.uiPacketOffset = 0;
            coeCommand.byData = byData;
            _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_COE_REQUEST_RESPONSE, coeCommand, CoeWriter, CoeReader, CoEServiceFinished);
        }

        /// <summary>
        /// Serializes a mailbox request as type byte, read-only flag byte, packet size and that
        /// many payload bytes. It starts the watchdog first, so a reply that never arrives ends in
        /// Timeout.
        /// </summary>
        private void MailboxWriter(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            _watchdog.Start();
            ETCMailboxRequestResponse service = etcService.Service as ETCMailboxRequestResponse;
            if (service != null && writer != null)
            {
                writer.Write(service.byMailboxType);
                writer.Write((byte)(service.xReadOnlyMailbox ? 1 : 0));
                writer.Write(service.uiPacketSize);
                byte[] byt = new byte[service.uiPacketSize];
                System.Buffer.BlockCopy(service.abyData, 0, byt, 0, service.uiPacketSize);
                writer.Write(byt);
            }
        }

        /// <summary>
        /// Copies the reply's mailbox type, size and payload into the service object. Parse errors
        /// are ignored and the method always returns true.
        /// </summary>
        private bool MailboxReader(IServiceTagReader reader, IETCOnlineService etcService)
        {
            ETCMailboxRequestResponse service = etcService.Service as ETCMailboxRequestResponse;
            try
            {
                if (service != null)
                {
                    byte mailboxType = reader.ReadByte();
                    reader.ReadByte(); //reserved - readOnly Mailbox
                    ushort packetSize = reader.ReadUShort();
                    byte[] src = reader.ReadBytes();

                    service.byMailboxType = mailboxType;
                    service.uiPacketSize = packetSize;
                    service.abyData = new byte[packetSize];
                    System.Buffer.BlockCopy(src, 0, service.abyData, 0, packetSize);
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// _cb is cleared before Finish is called, so code that runs during or after Finish sees no
        /// active dictionary read.
        /// </summary>
        private void FinishCallBack()
        {
            if (_cb != null)
            {
                IProgressCallback cb = _cb;
                _cb = null;
                cb.Finish();
            }
        }

        /// <summary>
        /// Drives the online dictionary read. Each mailbox reply is examined, the next request of
        /// the chain is sent, and when the chain ends the collected descriptions are turned into
        /// _sdoOnline lists. Only one request is outstanding at any time, so the shared fields
        /// _currentDescription, _AllObjects and _responseData describe that request.
        /// </summary>
        private void MailboxServiceFinished(IAsyncResult result)
        {
            // An abort by the user is handled before the watchdog is stopped; Timeout stops it and
            // finishes the progress callback.
            if (_cb != null && _cb.Aborting)
            {
                Timeout();
                return;
            }
            _watchdog.Stop();

            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            if (etcService != null)
            {
                ETCMailboxRequestResponse service = etcService.Service as ETCMailboxRequestResponse;
                // Mailbox type 0xff ends the dictionary read through Timeout.
                if (service.byMailboxType == 0xff)
                {
                    //Mailbox Error
                    Timeout();
                    return;
                }
                ETCStructCanOpenHeader mailboxHeader = new ETCStructCanOpenHeader(service.abyData, 0);
                bool bFinished = false;
                // Here the code 0x06090001 at offset 6 does not stop the read: it continues with
                // the next subindex or with another object of _AllObjects.IndexList. Any other
                // code under this header ends the read.
                if (mailboxHeader.Service == 0x20)
                {
                    if (service.abyData[2] == 0x80)
                    {
                        if (BitConverter.ToUInt32(service.abyData, 6) == 0x06090001)
                        {
                            if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
                            {
                                _currentDescription.CurrentSubIndex++;
                                GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
                            }
                            else
                            {
                                if (_dictDescriptions.Count < _AllObjects.IndexList.Count - 1)
                                {
                                    _AllObjects.IndexList.RemoveAt(_dictDescriptions.Count);
                                    GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                }
                                else
                                    bFinished = true;
                            }
                        }
                        else
                            bFinished = true;
                    }
                }
                if (mailboxHeader.Service == 0x80)
                {
                    // The SDO information header starts at offset 2, after the 2-byte header
                    // parsed above.
                    ETCStructCanSdoInfoHeader respHeader = new ETCStructCanSdoInfoHeader(service.abyData, 2);

                    // A fragment is collected, and an empty read-only request asks for the next
                    // one. For example, a first fragment of 100 bytes is kept whole, and a
                    // following fragment of 50 bytes adds 44 bytes, for 144 bytes in total.
                    if (respHeader.FragmentsFollow == true) //if another fragment was answered
                    {
                        if (_responseData == null)        //if it is the first, copy it into the local buffer
                        {
                            _responseData = new byte[service.abyData.Length];       //create buffer with required size
                            service.abyData.CopyTo(_responseData, 0);
                        }
                        else                                        //else do not overwrite but "append" it
                        {
                            byte[] newContent = new byte[_responseData.Length + service.abyData.Length - 6];										//create buffer with new required size
                            System.Buffer.BlockCopy(_responseData, 0, newContent, 0, _responseData.Length);	//copy first part in new buffer
                            System.Buffer.BlockCopy(service.abyData, 6, newContent, _responseData.Length, service.abyData.Length - 6);		//copy the second part in new buffer 
                            _responseData = newContent;                                     //let local buffer point to new buffer
                        }

                        //request the remaining String (read request)
                        ETCMailboxRequestResponse readRequest = new ETCMailboxRequestResponse();
                        readRequest.byMailboxType = service.byMailboxType;
                        readRequest.xReadOnlyMailbox = true;
                        readRequest.uiPacketSize = 0;
                        readRequest.abyData = new byte[0];
                        _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_MAILBOX_WRITE, readRequest, MailboxWriter, MailboxReader, MailboxServiceFinished);
                        return;
                    }                           //request is finished!

                    byte[] newCont;
                    // The last fragment is appended the same way, and the joined buffer replaces
                    // abyData so the opcode handling below sees the whole reply.
                    if (_responseData != null)
                    {
                        try
                        {
                            newCont = new byte[_responseData.Length + service.abyData.Length - 6];										//create buffer with new required size
                            System.Buffer.BlockCopy(_responseData, 0, newCont, 0, _responseData.Length);	//copy first part in new buffer
                            System.Buffer.BlockCopy(service.abyData, 6, newCont, _responseData.Length, service.abyData.Length - 6);		//copy the second part in new buffer 
                            service.abyData = newCont;
                            _responseData = null;
                        }
                        catch { }
                    }
                    switch (respHeader.OpCode)
                    {
                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ERROR_REQUEST:
                            // The current object continues with its next subindex, or, after its
                            // last subindex, the sequence moves on in _AllObjects.IndexList.
                            if (_currentDescription.CurrentSubIndex < _currentDescription.MaxSubIndex)
                            {
                                _currentDescription.CurrentSubIndex++;
                                GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
                            }
                            else
                            {
                                if (_dictDescriptions.Count < _AllObjects.IndexList.Count - 1)
                                {
                                    _AllObjects.IndexList.RemoveAt(_dictDescriptions.Count);
                                    GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                }
                                else
                                    bFinished = true;
                            }
                            break;

                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_RESPONSE:
                            // The index list starts at offset 6 with one ushort per object;
                            // (Length - 8) / 2 gives the count, so a 20-byte reply holds 6
                            // indexes.
                            ETCStructCanSdoInfoODList list = new ETCStructCanSdoInfoODList(service.abyData, 6, (service.abyData.Length - 8) / 2);
                            switch (list.ListType)
                            {
                                case ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects:
                                    // The first reply only triggers the AllObjects request; the
                                    // AllObjects reply sets the progress length to the number of
                                    // indexes and starts describing the first object.
                                    _NumberObjects = list;
                                    GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.AllObjects);
                                    break;
                                case ETC_SDO_INFO_LIST_TYPE.AllObjects:
                                    _AllObjects = list;
                                    if (_cb != null)
                                        _cb.NextTask(Strings.ReadDictionary, _AllObjects.IndexList.Count, string.Empty);
                                    if (_AllObjects.IndexList.Count > 0)
                                        GetOnlineDescription(_AllObjects.IndexList[0]);
                                    break;
                            }
                            break;

                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_RESPONSE:
                            // Each object description opens a new entry list and requests subindex
                            // 0 of that object; one progress step is counted per object.
                            ETCStructCanSdoInfoObjectDescription objDesc = new ETCStructCanSdoInfoObjectDescription(service.abyData, 6);
                            LList<ETCStructCanSdoInfoEntryDescription> descList = new LList<ETCStructCanSdoInfoEntryDescription>();
                            _currentDescription = objDesc;
                            _dictDescriptions.Add(_currentDescription, descList);
                            GetOnlineEntry(objDesc.Index, 0, 0);
                            if (_cb != null)
                                _cb.TaskProgress(string.Empty);
                            break;

                        case ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_RESPONSE:
                            // Entries are requested one subindex at a time up to MaxSubIndex.
                            // After the last entry the next object is
                            // IndexList[_dictDescriptions.Count], and the chain finishes once
                            // every listed index has a description.
                            ETCStructCanSdoInfoEntryDescription entry = new ETCStructCanSdoInfoEntryDescription(service.abyData, 6);
                            if (_currentDescription != null)
                            {
                                _dictDescriptions[_currentDescription].Add(entry);
                                if (entry.SubIndex < _currentDescription.MaxSubIndex)
                                {
                                    _currentDescription.CurrentSubIndex = (byte)(entry.SubIndex + 1);
                                    GetOnlineEntry(_currentDescription.Index, _currentDescription.CurrentSubIndex, 0);
                                }
                                else
                                {
                                    if (_dictDescriptions.Count < _AllObjects.IndexList.Count)
                                    {
                                        GetOnlineDescription(_AllObjects.IndexList[_dictDescriptions.Count]);
                                    }
                                    else
                                        bFinished = true;
                                }
                            }
                            break;
                    }
                }
                if (bFinished)
                {
                    // Each described object becomes one inner list of _sdoOnline. Entries that are
                    // neither readable nor writable are skipped, as are entries with data type 0
                    // or bit length 0.
                    foreach (KeyValuePair<ETCStructCanSdoInfoObjectDescription, LList<ETCStructCanSdoInfoEntryDescription>> entry in _dictDescriptions)
                    {
                        ArrayList sdoList = new ArrayList();
                        _sdoOnline.Add(sdoList);
                        foreach (ETCStructCanSdoInfoEntryDescription sde in entry.Value)
                        {
                            // Access is masked with 0x2f: any of bits 0 to 2 makes an entry
                            // readable, and bit 3 or bit 5 makes it writable. For example, 0x07
                            // gives "RO", 0x28 gives "WO" and 0x3f gives "RW".
                            int nAccess = sde.ObjectAccess & 0x2f;
                            bool bRead = false;
                            bool bWrite = false;
                            if ((nAccess & 7) != 0)
                            {
                                bRead = true;
                            }
                            if ((nAccess & 0x28) != 0)
                            {
                                bWrite = true;
                            }
                            if (!bWrite && !bRead)
                            {
                                continue;
                            }
                            if (sde.DataType == 0 || sde.BitLength == 0)
                                continue;
                            string strFlags = "RO";
                            string strType = string.Empty;
                            if (bRead && bWrite)
                                strFlags = "RW";
                            else if (bRead)
                                strFlags = "RO";
                            else
                                strFlags = "WO";
                            switch (sde.DataType)
                            {
                                case 0x01:
                                    strType = "BOOL";
                                    break;
                                case 0x02:
                                    strType = "SINT";
                                    break;
                                case 0x03:
                                    strType = "INT";
                                    break;
                                case 0x04:
                                    strType = "DINT";
                                    break;
                                case 0x05:
                                    strType = "USINT";
                                    break;
                                case 0x06:
                                    strType = "UINT";
                                    break;
                                case 0x07:
                                    strType = "UDINT";
                                    break;
                                case 0x08:
                                    strType = "REAL";
                                    break;
                                case 0x09:
                                    strType = "STRING";
                                    break;
                                case 0x0A:
                                    // The array length is the byte count: a BitLength of 48 gives
                                    // ARRAY[0..5] OF USINT.
                                    strType = string.Format("ARRAY[0..{0}] OF USINT", sde.BitLength / 8 - 1);
                                    break;
                                case 0x11:
                                    strType = "LREAL";
                                    break;
                                case 48:
                                case 49:
                                case 50:
                                case 51:
                                case 52:
                                case 53:
                                case 54:
                                case 55:
                                    strType = "BYTE";
                                    break;
                                default:
                                    // Enum types also queue subindex 0 of their type index, so
                                    // their entry count is read before their texts. The IEC type
                                    // follows the bit length: for example, 24 bits gives UDINT and
                                    // 40 bits gives ULINT.
                                    if (sde.DataType >= 0x800 && sde.DataType <= 0xfff)
                                    {
                                        // enum data type; read string list
                                        uint ulTrans = sde.DataType;
                                        ulTrans <<= 8;
                                        if (!_liEnumsRead.Contains(ulTrans))
                                            _liEnumsRead.Add(ulTrans);
                                    }
                                    if (sde.BitLength <= 8)
                                        strType = "USINT";
                                    else
                                        if (sde.BitLength <= 16)
                                            strType = "UINT";
                                        else
                                            if (sde.BitLength <= 32)
                                                strType = "UDINT";
                                            else
                                                strType = "ULINT";
                                    break;
                            }

                            SDOITEM sdoItem = new SDOITEM();
                            // Subindex 0, or an entry without a name, takes the object's name;
                            // item 0 of each list, which becomes the root node, is normally
                            // subindex 0.
                            if (!string.IsNullOrEmpty(sde.Name) && sde.SubIndex > 0)
                            {
                                sdoItem.sName = sde.Name;
                            }
                            else
                            {
                                sdoItem.sName = entry.Key.Name;
                            }
                            sdoItem.uiIndex = sde.Index;
                            sdoItem.sDataType = strType;
                            sdoItem.sFlags = strFlags;
                            sdoItem.usSubIndex = sde.SubIndex;
                            sdoItem.wDataType = sde.DataType;
                            sdoList.Add(sdoItem);
                        }
                    }
                    // Enum texts are read before the tree is filled, so that the online items
                    // already hold their texts; without enums, the tree is filled and the progress
                    // ends at once.
                    if (_liEnumsRead.Count > 0)
                    {
                        ulong ulVal = _liEnumsRead[0];
                        ushort uiIndex = (ushort)(ulVal >> 8);
                        byte bSubIndex = (byte)(ulVal & 0xff);
                        ReadOnlineValue(uiIndex, bSubIndex);
                    }
                    else
                    {
                        FillNodes(true);
                        FinishCallBack();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the dictionary chain with an object list request of the given type. The first
        /// call opens an abortable progress with 2 steps, and each call resets the collected
        /// descriptions and lists. The request consists of a header built with 0x80 (the service
        /// value the reply handler checks), an SDO information header and the list type.
        /// </summary>
        private void GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE odType)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            if (_cb == null)
            {
                _cb = APEnvironment.Engine.StartLengthyOperation();
                _cb.Abortable = true;
                _cb.NextTask(Strings.ReadDictionary, 2, string.Empty);
            }
            _dictDescriptions.Clear();
            _NumberObjects = null;
            _AllObjects = null;
            ETCMailboxRequestResponse service = new ETCMailboxRequestResponse();
            service.byMailboxType = (byte)ETC_MAILBOX_TYPE.ETC_COE;
            service.xReadOnlyMailbox = false;
            LList<byte> byRequest = new LList<byte>();
            ETCStructCanOpenHeader canOpen = new ETCStructCanOpenHeader(0, 0x80);
            byRequest.AddRange(canOpen.ToByteList);
            ETCStructCanSdoInfoHeader sdoInfoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OD_LIST_REQUEST, 0);
            byRequest.AddRange(sdoInfoHeader.ToByteList);
            ETCStructCanSdoInfoODList list = new ETCStructCanSdoInfoODList(odType);
            byRequest.AddRange(list.ToByteList);
            service.uiPacketSize = (ushort)byRequest.Count;
            byte[] byData = new byte[byRequest.Count];
            byRequest.CopyTo(byData);
            service.abyData = byData;
            _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_MAILBOX_WRITE, service, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }

        /// <summary>
        /// Requests the description of one object; the reply arrives in MailboxServiceFinished as
        /// an object description.
        /// </summary>
        private void GetOnlineDescription(ushort wIndex)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            ETCMailboxRequestResponse service = new ETCMailboxRequestResponse();
            service.byMailboxType = (byte)ETC_MAILBOX_TYPE.ETC_COE;
            service.xReadOnlyMailbox = false;
            LList<byte> byRequest = new LList<byte>();
            ETCStructCanOpenHeader canOpen = new ETCStructCanOpenHeader(0, 0x80);
            byRequest.AddRange(canOpen.ToByteList);
            ETCStructCanSdoInfoHeader sdoInfoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_OBJECT_DESCRIPTION_REQUEST, 0);
            byRequest.AddRange(sdoInfoHeader.ToByteList);
            ETCStructCanSdoInfoObjectDescription description = new ETCStructCanSdoInfoObjectDescription(wIndex);
            byRequest.AddRange(description.ToByteList);
            service.uiPacketSize = (ushort)byRequest.Count;
            byte[] byData = new byte[byRequest.Count];
            byRequest.CopyTo(byData);
            service.abyData = byData;
            _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_MAILBOX_WRITE, service, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }

        /// <summary>
        /// Requests the description of one entry of an object; every call in this class passes 0
        /// for byValueInfo.
        /// </summary>
        private void GetOnlineEntry(ushort wIndex, byte bySubIndex, byte byValueInfo)
        {
            if (_services == null)
            {
                PrepareNodes();
            }
            ETCMailboxRequestResponse service = new ETCMailboxRequestResponse();
            service.byMailboxType = (byte)ETC_MAILBOX_TYPE.ETC_COE;
            service.xReadOnlyMailbox = false;
            LList<byte> byRequest = new LList<byte>();
            ETCStructCanOpenHeader canOpen = new ETCStructCanOpenHeader(0, 0x80);
            byRequest.AddRange(canOpen.ToByteList);
            ETCStructCanSdoInfoHeader sdoInfoHeader = new ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE.SDO_INFO_GET_ENTRY_DESCRIPTION_REQUEST, 0);
            byRequest.AddRange(sdoInfoHeader.ToByteList);
            ETCStructCanSdoInfoEntryDescription entry = new ETCStructCanSdoInfoEntryDescription(wIndex, bySubIndex, byValueInfo);
            byRequest.AddRange(entry.ToByteList);
            service.uiPacketSize = (ushort)byRequest.Count;
            byte[] byData = new byte[byRequest.Count];
            byRequest.CopyTo(byData);
            service.abyData = byData;
            _services.SendETCService(ETCOnlineServiceType.ETC_SERVICE_MAILBOX_WRITE, service, MailboxWriter, MailboxReader, MailboxServiceFinished);
        }
        #endregion

        /// <summary>
        /// Showing the page the first time creates the timers before UpdateView, because
        /// PrepareNodes starts _readTimer. Hiding it stops both timers, detaches the model handlers
        /// and drops all queued reads and writes, including edits not yet sent. Showing it again
        /// creates new timers, and UpdateView then only queues missing values.
        /// </summary>
        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden)
                {
                    if (!_bEventSet)
                    {
                        _bEventSet = true;
                        _readTimer = new Timer();
                        _readTimer.Tick += new EventHandler(_readTimer_Tick);
                        _readTimer.Interval = 10;
                        _readTimer.Start();
                        _watchdog = new Timer();
                        _watchdog.Tick += new EventHandler(_watchdog_Tick);
                        // The watchdog is created stopped; MailboxWriter starts it with each
                        // mailbox request.
                        _watchdog.Interval = 10000;
                        UpdateView();
                        if (_model != null)
                        {
                            _model.AttachEventHandlers();
                        }
                    }
                    else
                    {
                        UpdateView();
                    }
                }
                else
                {
                    _bEventSet = false;
                    if (_readTimer != null)
                    {
                        _readTimer.Stop();
                        _readTimer.Tick -= new EventHandler(_readTimer_Tick);
                    }
                    if (_watchdog != null)
                    {
                        _watchdog.Stop();
                        _watchdog.Tick -= new EventHandler(_watchdog_Tick);
                    }
                    if (_model != null)
                    {
                        _model.DetachEventHandlers();
                    }
                    readWriteQueue.Clear();
                }
            }
        }

        /// <summary>
        /// Acts only while a dictionary read is running. It reports an error unless the user
        /// aborted, ends the progress and checks the offline button, which switches the view back
        /// through _rbOffline_CheckedChanged.
        /// </summary>
        private void Timeout()
        {
            if (_cb != null)
            {
                _watchdog.Stop();
                if (!_cb.Aborting)
                {
                    IDeviceObject device = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    EtherCATMessage message = new EtherCATMessage(Strings.ErrorECATFoE_201, PELTELOR.ElreVia.Core.Messages.Severity.Error, device.MetaObject.ObjectGuid, 0);
                    APEnvironment.MessageStorage.AddMessage(EtherCATMessageCategory.Instance, (PELTELOR.ElreVia.Core.Messages.IMessage)message);
                }
                FinishCallBack();
                // set radio button to offline
                _rbOffline.Checked = true;
            }
        }

        void _watchdog_Tick(object sender, EventArgs e)
        {
            Timeout();
        }

        /// <summary>
        /// Sends at most one queued request per tick, and only while no request is in flight and
        /// the online application is in run state. When the queue is empty and auto-update is
        /// checked, it queues a new read of every visible node, so polling continues.
        /// </summary>
        void _readTimer_Tick(object sender, EventArgs e)
        {
            if (_bRecursion)
                return;
            try
            {
                _bRecursion = true;
                if (_cb != null && _cb.Aborting)
                {
                    Timeout();
                    return;
                }
                // A request stays queued until _currentNode is released in CoEServiceFinished, or
                // in the write error path below.
                if (readWriteQueue.Count > 0  && _currentNode == null)
                {
                    bool bDoRequest = false;
                    Guid appID = Guid.Empty;
                    if (_editor != null)
                        appID = _editor.OnlineState.OnlineApplication;
                    if (appID != Guid.Empty && APEnvironment.OnlineMgr.GetApplication(appID).ApplicationState == PELTELOR.ElreVia.Core.Online.ApplicationState.run)
                        bDoRequest = true;
                    // The finally block still clears _bRecursion on this early return.
                    if (!bDoRequest)
                        return;
                    StackSdoObject ssdo = readWriteQueue.Dequeue();
                    if (ssdo != null)
                    {
                        _currentNode = ssdo;
                        if (!ssdo.Write)
                        {
                            ReadOnlineValue((ushort)ssdo.Node.ItemData.uiIndex, (byte)ssdo.Node.ItemData.usSubIndex);
                        }
                        else
                        {
                            try
                            {
                                // The edited value is converted with the type taken from the last
                                // read. A node that was never read has no CompiledType. Conversion
                                // errors are ignored and _currentNode is released.
                                byte[] bData = APEnvironment.LanguageModelMgr.ConvertToRaw(ssdo.Node.WriteValue, ssdo.Node.CompiledType, Guid.Empty, ByteOrder.IntelOrder);
                                WriteOnlineValue((ushort)ssdo.Node.ItemData.uiIndex, (byte)ssdo.Node.ItemData.usSubIndex, bData);
                            }
                            catch
                            {
                                _currentNode = null;
                            }
                        }
                    }
                }
                if (readWriteQueue.Count == 0 && _currentNode == null && _ckbAutoUpdate.Checked)
                    CollectMissingOnlineValues(true);
            }
            finally
            {
                _bRecursion = false;
            }
        }

        /// <summary>
        /// Walks the displayed nodes from the top visible node and queues a read for each node
        /// without a value, or for every node when bRefresh is set. Write-only nodes are skipped,
        /// and so is a node that already has any queued item. Nothing is queued unless the online
        /// application is in run state.
        /// </summary>
        internal void CollectMissingOnlineValues(bool bRefresh)
        {
            bool bDoRequest = false;
            Guid appID = Guid.Empty;
            if (_editor != null)
                appID = _editor.OnlineState.OnlineApplication;
            if (appID != Guid.Empty && APEnvironment.OnlineMgr.GetApplication(appID).ApplicationState == PELTELOR.ElreVia.Core.Online.ApplicationState.run)
                bDoRequest = true;
            if (!bDoRequest)
                return;
            for (TreeTableViewNode ttvNode = _parametersTree.TopNode; ttvNode != null && ttvNode.Displayed; ttvNode = ttvNode.NextVisibleNode)
            {
                SDOSelectNode node = _parametersTree.GetModelNode(ttvNode) as SDOSelectNode;
                if (node != null && (node.CurrentValue == null || bRefresh) && node.ItemData.sFlags.ToLowerInvariant() != "wo")
                {
                    bool bFound = false;
                    foreach (StackSdoObject ssdo in readWriteQueue)
                    {
                        if (ssdo.Node == node)
                        {
                            bFound = true;
                            break;
                        }
                    }
                    if (!bFound)
                    {
                        readWriteQueue.Enqueue(new StackSdoObject(node, false));
                    }
                }
            }
        }

        /// <summary>
        /// Expanding, scrolling and resizing (SizeChanged shares this handler) bring new nodes into
        /// view, so their missing values are queued.
        /// </summary>
        private void _parametersTree_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            CollectMissingOnlineValues(false);
        }

        private void _parametersTree_Scroll(object sender, EventArgs e)
        {
            CollectMissingOnlineValues(false);
        }

        /// <summary>
        /// Queues a fresh read of every visible readable node.
        /// </summary>
        private void btnRead_Click(object sender, EventArgs e)
        {
            CollectMissingOnlineValues(true);
        }



        private void _ckbAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckbAutoUpdate.Checked)
                CollectMissingOnlineValues(true);
        }

        /// <summary>
        /// Since this button is checked, FillNodes receives the online state of the other button,
        /// so the offline dictionary is shown.
        /// </summary>
        private void _rbOffline_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOffline.Checked)
                FillNodes(_rbOnline.Checked);
        }

        /// <summary>
        /// The online dictionary is read from the device only once; later selections reuse
        /// _sdoOnline.
        /// </summary>
        private void _rbOnline_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbOnline.Checked)
            {
                if (_sdoOnline.Count == 0)
                {
                    // if there are no saved sdo fetch from device
                    GetOnlineDictionary(ETC_SDO_INFO_LIST_TYPE.GetNumberOfObjects);
                }
                else
                    FillNodes(_rbOnline.Checked);
            }
        }
        /// <summary>
        /// AfterEditAccepted event handler 
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            // Queues the write and then a read of the same node, so the tree shows the value as
            // read back from the device after the write.
            SDOSelectNode node = _parametersTree.GetModelNode(e.Node) as SDOSelectNode;
            if (node != null)
            {
                try
                {
                    readWriteQueue.Enqueue(new StackSdoObject(node, true));
                    readWriteQueue.Enqueue(new StackSdoObject(node, false));
                }
                catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls. The tree's SizeChanged event is routed to the scroll handler,
        /// and the offline button starts checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCATCoEOnline));
            this._parametersTree = new TreeTableView();
            this.btnRead = new Button();
            this._ckbAutoUpdate = new CheckBox();
            this._rbOffline = new RadioButton();
            this._rbOnline = new RadioButton();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            ((System.Windows.Forms.Control)this._parametersTree).BackColor = SystemColors.Window;
            this._parametersTree.BorderStyle = BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = true;
            ((System.Windows.Forms.Control)this._parametersTree).Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._parametersTree.AfterExpand += new TreeTableViewEventHandler(this._parametersTree_AfterExpand);
            this._parametersTree.Scroll += new EventHandler(this._parametersTree_Scroll);
            ((System.Windows.Forms.Control)this._parametersTree).SizeChanged += new EventHandler(this._parametersTree_Scroll);
            // 
            // btnRead
            // 
            this.btnRead.BackColor = Color.FromArgb(128, 255, 255, 255);
            this.btnRead.FlatAppearance.BorderColor = SystemColors.ControlDark;
            this.btnRead.FlatAppearance.MouseDownBackColor = Color.FromArgb(120, 185, 255);
            this.btnRead.FlatAppearance.MouseOverBackColor = Color.FromArgb(120, 185, 255);
            resources.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = false;
            this.btnRead.Click += new EventHandler(this.btnRead_Click);
            // 
            // _ckbAutoUpdate
            // 
            resources.ApplyResources(this._ckbAutoUpdate, "_ckbAutoUpdate");
            this._ckbAutoUpdate.Name = "_ckbAutoUpdate";
            this._ckbAutoUpdate.UseVisualStyleBackColor = true;
            this._ckbAutoUpdate.CheckedChanged += new EventHandler(this._ckbAutoUpdate_CheckedChanged);
            // 
            // _rbOffline
            // 
            resources.ApplyResources(this._rbOffline, "_rbOffline");
            this._rbOffline.Checked = true;
            this._rbOffline.Name = "_rbOffline";
            this._rbOffline.TabStop = true;
            this._rbOffline.UseVisualStyleBackColor = true;
            this._rbOffline.CheckedChanged += new EventHandler(this._rbOffline_CheckedChanged);
            // 
            // _rbOnline
            // 
            resources.ApplyResources(this._rbOnline, "_rbOnline");
            this._rbOnline.Name = "_rbOnline";
            this._rbOnline.UseVisualStyleBackColor = true;
            this._rbOnline.CheckedChanged += new EventHandler(this._rbOnline_CheckedChanged);
            // 
            // EtherCATCoEOnline
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._rbOnline);
            this.Controls.Add(this._rbOffline);
            this.Controls.Add(this._ckbAutoUpdate);
            this.Controls.Add(this.btnRead);
            this.Controls.Add(this._parametersTree);
            this.Name = "EtherCATCoEOnline";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
