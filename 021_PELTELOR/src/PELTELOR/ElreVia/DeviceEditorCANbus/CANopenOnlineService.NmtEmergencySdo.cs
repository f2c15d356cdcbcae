/*
 * Sends CANopen NMT, emergency-subscription and SDO requests to a device through an asynchronous
 * FDT communication service, and decodes the replies. The constructor keeps the project handle,
 * root device GUID and network ID. When no online device was passed in, the first request or
 * Connect finds the gateway by walking up from the root device to the first device that has a
 * gateway set, then creates or fetches an online device for it. Each request method fills a
 * fieldbus service object, creates an FDT service with a writer callback that serializes that
 * object and a reader callback that parses the reply, and sends it. SDO transfers are split into
 * fragments of at most 255 bytes, and the reader resends the same FDT service until the transfer
 * ends. Disconnect releases the connection and drops the async service, after which the request
 * methods send nothing.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// One instance serves one device and one network ID; the connection state in the fields below
    /// is shared by all request methods.
    /// </summary>
    public class CANopenOnlineService
    {
        

        #region internals 

        /// <summary>
        /// Created in the constructor and set to null by Disconnect. Every request method checks
        /// it, so null here means requests are not sent; the SDO methods then return false.
        /// </summary>
        private IFdtAsyncService _asyncservice = null;
        
        /// <summary>
        /// Either passed to the constructor or resolved lazily by GetOnlineService from the gateway
        /// device; every request is sent to it.
        /// </summary>
        private IOnlineDevice _onlineDevice = null;

        /// <summary>
        /// Token handed to SharedConnect and SharedDisconnect. It is non-null exactly while this
        /// instance holds a shared registration, so Connect registers only once.
        /// </summary>
        private object _connectObject = null;

        private Guid _guidRootDevice = Guid.Empty;

        /// <summary>
        /// Becomes false once Connect has opened the device connection itself, which tells
        /// Disconnect to close that connection as well as the shared registration.
        /// </summary>
        private bool _bShared = true;

        /// <summary>
        /// Set by GetGatewayGuid to the identification of the device that owns the gateway setting.
        /// </summary>
        private IDeviceIdentification _plcidentification = null;

        private Int32 _nProjectHandle;

        /// <summary>
        /// Network ID passed to every CreateService call.
        /// </summary>
        private UInt32 _uiNetworkID;

         #endregion internals 


        #region helper functions
        /// <summary>
        /// Walks from the given device up the parent chain and returns the GUID of the first device
        /// object whose communication settings name a gateway; for example, a module whose parent
        /// PLC has a gateway yields the PLC's GUID. Returns Guid.Empty when the start object is not
        /// a device, or when the chain reaches an empty parent GUID without finding a gateway.
        /// </summary>
        private Guid GetGatewayGuid(Guid guidRootDevice, Int32 nProjectHandle)
        {
            Guid guidDevice = guidRootDevice;

            IMetaObjectStub rootStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
            if (typeof(IDeviceObject).IsAssignableFrom(rootStub.ObjectType))
            {
                bool bStop = false;

                    while (!bStop)
                    {
                        IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice);

                        // An object that yields no device object is not checked for a gateway, but
                        // the walk still passes through it on the way up.
                        IDeviceObject device = CANHelper.GetDeviceObject(metaObject);  
                        if (device != null)
                        {
                            if (!(device.CommunicationSettings.Gateway == Guid.Empty))
                            {
                                _plcidentification = device.DeviceIdentification;
                                bStop = true;
                            }
                        }              
                        if(!bStop)
                        {
                            // Moves one level up. An empty parent GUID marks the top of the tree
                            // and ends the search, leaving guidDevice empty.
                            guidDevice = metaObject.ParentObjectGuid;
                            if (guidDevice == Guid.Empty)
                            {
                                bStop = true;
                            }
                        }
                    }

                    // bStop is always true here, so guidDevice is either the gateway device or
                    // Guid.Empty from the top of the tree.
                    if(bStop)                
                    { 
                        return guidDevice;
                    }                
            }
            return Guid.Empty;
        }

        #endregion helper functions

        #region online helper functions
        
        /// <summary>
        /// Only records identifiers and creates the async service; no connection is opened here. If
        /// the communication plugin cannot be created, an error is reported and the instance can
        /// still Connect but sends no requests.
        /// </summary>
        public CANopenOnlineService(IDeviceObject device, UInt32 uiNetworkID, IOnlineDevice onlineDevice)
        {
            _nProjectHandle = device.MetaObject.ProjectHandle;
            _guidRootDevice = device.MetaObject.ObjectGuid;
            _uiNetworkID = uiNetworkID;
            _onlineDevice = onlineDevice;
            _asyncservice = APEnvironment.TryCreateFdtCommunication();

            if (_asyncservice == null)
            {
                // Fehler: Das Kommunikations-Plugin fehlt.
                APEnvironment.MessageService.Error(Strings.Error_Plugin_Missing, MessageKeys.Error_Plugin_Missing);
            }
        }

        /// <summary>
        /// Resolves the gateway and tries to create an online device for it, falling back to an
        /// existing one. Exceptions from either call are swallowed, so the only sign of failure is
        /// _onlineDevice staying null.
        /// </summary>
        private void GetOnlineService()
        {
            Guid guidGateway = GetGatewayGuid(_guidRootDevice, _nProjectHandle);
            if (guidGateway != Guid.Empty)
            {
                try
                {
                    _onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(guidGateway);
                }
                catch (Exception)
                { }

                // CreateOnlineDevice may throw or return null; in either case the existing device
                // for the gateway is tried next.
                if (_onlineDevice == null)
                {
                    try
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(guidGateway);
                    }
                    catch (Exception)
                    { }
                }
            }
            else 
            { 
                // Kein Gateway: Onlinefunktionen können nicht ausgeführt werden;
                APEnvironment.MessageService.Error(Strings.No_Gateway, MessageKeys.No_Gateway);
            }
        }




        /// <summary>
        /// Returns false only when no online device can be obtained or a connect call throws. A
        /// device that is not IOnlineDevice3 gives true without any connect call.
        /// </summary>
        public bool Connect()
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }

            if (_onlineDevice == null)
            {
                return false;
            }

            IOnlineDevice3 onlineDevice3 = _onlineDevice as IOnlineDevice3;
            if (onlineDevice3 != null)
            {
                try
                {
                    // The shared registration is made once per instance; repeated Connect calls
                    // skip it while _connectObject is set.
                    if (_connectObject == null)   // noch keine eigene Verbindung
                    {
                        _connectObject = new object();
                        onlineDevice3.SharedConnect(_connectObject);
                        _bShared = true;
                    }
      	            // If the device is not already online, the connection is opened here, and
      	            // Disconnect is told to close it later.
      	            if(!_onlineDevice.IsConnected)                    
                    {
      	                // sonst: ist keine eigene Verbindung  
      	                _onlineDevice.Connect();
      	                _bShared = false; // eigene Verbindung bearbeiten
      	            }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The order matters. The async service is closed first so that a pending call does not
        /// block. The shared registration is released next, and the device connection itself is
        /// closed only if Connect opened it.
        /// </summary>
        public void Disconnect()
        {
            if (_onlineDevice != null)
            {
                // AsyncService evtl. synchronen Service-Call blockieren
                if (_asyncservice != null)
                    _asyncservice.CloseService();

                if (_connectObject != null)
                {
                    ((IOnlineDevice3)_onlineDevice).SharedDisconnect(_connectObject);
                    _connectObject = null;
                }
                // ist die Verbindung exclusiv been
                if (!_bShared)
                   _onlineDevice.Disconnect();
            }
            // Cleared even when there was no online device. After Disconnect, every request method
            // sends nothing for the rest of this instance's life.
            _asyncservice = null;
        }

        #endregion online helper functions

        #region NMT 

        /// <summary>
        /// Writer callback for NMT requests: writes the service type, the node ID and the NMT
        /// command, the last cast to one byte. Any other FieldbusService type writes nothing.
        /// </summary>
        public void NmtWriter(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenNMTService nmtService = fdtservice.FieldbusService as CANopenNMTService;
            if (nmtService != null)
            {
                writer.Write(nmtService.byServiceType);
                writer.Write(nmtService.byNodeId);
                writer.Write((byte) nmtService.nmtType);
            }
        }

        /// <summary>
        /// The NMT reply carries nothing to decode, so it is accepted at once by returning true.
        /// </summary>
        public bool NmtReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            return true;
        }

        /// <summary>
        /// Default end callback for NMT. It reports unknown-service, no-license, busy and blocked
        /// results; every other result, success included, passes silently.
        /// </summary>
        public void NmtServiceFinished(IAsyncResult result)
        {
            if (result != null)
            {
                if (result.AsyncState != null)
                {
                    IFdtService service = result.AsyncState as IFdtService;
                    if (service != null)
                    {
                        if (service.ServiceResult == FdtServiceResults.ErrorUnknownService)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_Unkown_service, MessageKeys.Error_Unkown_service);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorNoLicense)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_NoLicense, MessageKeys.Error_NoLicense);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorFDTBusy)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FDT_Busy, MessageKeys.Error_FDT_Busy);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorFDTBlocked)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FDT_Blocked, MessageKeys.Error_FDT_Blocked);
                        }
                    }
                }
            }
        }

         /// <summary>
         /// CANopen NMT Master Starts/Stops a node.
         /// </summary>
         public void CANopenNMTService( byte byNodeId, 
                                        Guid guidInvokeId, 
                                        CANopenNMTTypes nmttype,
                                        AsyncCallback ServiceEndCallback)
         {
             // Builds the request. When no callback is given, NmtServiceFinished is used so that
             // the listed errors are still reported.
             CANopenNMTService service = new CANopenNMTService();
             service.byNodeId = byNodeId;
             service.nmtType = nmttype;

             if (ServiceEndCallback == null)
             {
                 ServiceEndCallback = new AsyncCallback(NmtServiceFinished);
             }

             if (_onlineDevice == null)
             {
                 GetOnlineService();
             }
             // Without an async service nothing is sent, and the caller is not told because this
             // method returns void.
             if (_asyncservice != null)
             {
                 IFdtService fdtService = _asyncservice.CreateService((uint)CANConstants.CAN_TYPE, _uiNetworkID,
                                                                       guidInvokeId,
                                                                       FdtServiceTypes.ReadWrite,
                                                                       new FdtWriterCallback(NmtWriter), new FdtReaderCallback(NmtReader), ServiceEndCallback);
                 // Must be set before sending, because NmtWriter reads the request from
                 // FieldbusService.
                 fdtService.FieldbusService = service;

                 // Service verschicken
                 _asyncservice.SendAsyncService(_onlineDevice, fdtService);
             }

         }
        #endregion NMT 

        #region EMERGENCY
        /// <summary>
        /// Writer callback for an emergency subscription: writes the service type, the node ID and
        /// the emergency CAN ID given to CANopenEmergency.
        /// </summary>
        public void EmcySubscriber(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenEmergencySubscribeService emcyService = fdtservice.FieldbusService as CANopenEmergencySubscribeService;
            if (emcyService != null)
            {
                writer.Write(emcyService.byServiceType);
                writer.Write(emcyService.byNodeId);
                writer.Write(emcyService.uiEmcyCANId);
            }
        }

        /// <summary>
        /// Reader callback for emergency replies. Only a reply whose first byte is the EMCYREAD
        /// service type is decoded into a new read-service object; that object replaces
        /// FieldbusService so EmcyServiceFinished can find it. Any other type leaves the
        /// subscription object in place. Returns true whenever it does not throw.
        /// </summary>
        public bool EmcyReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            CANopenEmergencyReadService emcyService = new CANopenEmergencyReadService();
            emcyService.byServiceType = reader.ReadByte();

            if (emcyService.byServiceType == (byte)CANopenFdtServices.EMCYREAD)
            {
                emcyService.byNodeId = reader.ReadByte();                    
                emcyService.uiEmergencyErrorCode = (ushort)reader.ReadShort();
                emcyService.byErrorRegister = reader.ReadByte();

                byte[] byValues = reader.ReadBytes();
                // Takes at most five manufacturer-specific bytes. A reply with 8 bytes copies
                // bytes 0 to 4; a reply with 3 bytes copies only those 3 and leaves the rest
                // untouched.
                for (int i = 0; i < 5 && i < byValues.Length; i++)
                { 
                    emcyService.abyManufacturerSpecificErrorCode[i] = byValues[i];
                }
 
                fdtservice.FieldbusService = emcyService;
            }
            

            return true;
        }

        /// <summary>
        /// Default end callback for emergencies. It gives the same error reports as for NMT. On
        /// success it takes the error code, error register and manufacturer-specific bytes out of
        /// the decoded read service, which exists only if EmcyReader saw an EMCYREAD reply.
        /// </summary>
        public void EmcyServiceFinished(IAsyncResult result)
        {
            if (result != null)
            {
                if (result.AsyncState != null)
                {
                    IFdtService service = result.AsyncState as IFdtService;
                    if (service != null)
                    {
                        if (service.ServiceResult == FdtServiceResults.ErrorUnknownService)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_Unkown_service, MessageKeys.Error_Unkown_service);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorNoLicense)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_NoLicense, MessageKeys.Error_NoLicense);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorFDTBusy)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FDT_Busy, MessageKeys.Error_FDT_Busy);
                        }
                        else if (service.ServiceResult == FdtServiceResults.ErrorFDTBlocked)
                        {
                            APEnvironment.MessageService.Error(Strings.Error_FDT_Blocked, MessageKeys.Error_FDT_Blocked);
                        }
                        else if (service.ServiceResult == FdtServiceResults.OK)
                        {
                            CANopenEmergencyReadService emcyService = service.FieldbusService as CANopenEmergencyReadService;
                            if (emcyService != null)
                            {
                                UInt16 iEmergencyCode = emcyService.uiEmergencyErrorCode;
                                byte byEmergenyRegister = emcyService.byErrorRegister;
                                byte[] abyMSEErrorCode = emcyService.abyManufacturerSpecificErrorCode;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Subscribes to a node's emergency messages. The flow mirrors CANopenNMTService, using the
        /// emergency writer, reader and default callback.
        /// </summary>
        public void CANopenEmergency(byte byNodeId,
                                     Guid guidInvokeId,
                                     UInt16 uiEmcyCANId,
                                     AsyncCallback EmcyCallback
                                     )
        {
            CANopenEmergencySubscribeService service = new CANopenEmergencySubscribeService();
            service.byNodeId = byNodeId;
            service.uiEmcyCANId = uiEmcyCANId;

            if (EmcyCallback == null)
            {
                EmcyCallback = new AsyncCallback(EmcyServiceFinished);
            }

            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null)
            {
                IFdtService fdtService = _asyncservice.CreateService((uint)CANConstants.CAN_TYPE, _uiNetworkID, 
                 guidInvokeId,
                 FdtServiceTypes.ReadWrite,
                 new FdtWriterCallback(EmcySubscriber),
                 new FdtReaderCallback(EmcyReader),
                 EmcyCallback
                 );
                fdtService.FieldbusService = service;

                // Service verschicken
                _asyncservice.SendAsyncService(_onlineDevice, fdtService);
            }

        }
        #endregion EMERGENCY

        #region SDO 

        /// <summary>
        /// Writer callback shared by SDO read, write and abort. The layout is: service type, node
        /// ID, transmit and receive IDs, command byte, word fill, index, subindex, word fill,
        /// complete size, packet offset, then packet size and packet bytes. When SdoReader resends
        /// the service, the offset and size it left decide the next fragment.
        /// </summary>
        public void SdoWriter(IDataNodeWriter writer, IFdtService fdtservice)
        {
            CANopenSDOService sdoService = fdtservice.FieldbusService as CANopenSDOService;
            if (sdoService != null)
            {
                writer.Write(sdoService.byServiceType);
                writer.Write(sdoService.byNodeId);
                writer.Write(sdoService.uiSdoTransmitId);
                writer.Write(sdoService.uiSdoReceiveId);
                writer.Write((byte)sdoService.sdoCommand);
                writer.AlignWithFillByte(0); // Alignment auf Word

                writer.Write(sdoService.uiIndex);
                writer.Write(sdoService.bySubIndex);
                writer.AlignWithFillByte(0); // Alignment auf Word

                writer.Write(sdoService.uiCompleteDataSize);
                writer.Write(sdoService.uiPacketOffset);
                // Only a write request carries payload; read and abort send a packet size of zero
                // and no bytes.
                if (sdoService.sdoCommand == CANopenSDOCommands.SDOWRITE)
                {
                    writer.Write(sdoService.byPacketSize);
                    if (sdoService.byPacketSize > 0)
                    {
                        byte[] buffer = new byte[sdoService.byPacketSize];
                        // Copies the current fragment out of the full data. For example, with 600
                        // bytes the second fragment has offset 255 and size 255 and takes bytes
                        // 255 to 509.
                        Buffer.BlockCopy(sdoService.byData, sdoService.uiPacketOffset, buffer, 0, sdoService.byPacketSize);
                        writer.Write(buffer);
                    }
                }
                else
                {
                    writer.Write((byte)0);
                }
            }
        }

        /// <summary>
        /// Reader callback for SDO replies, whose layout starts at the command byte. Returning
        /// false means a further fragment has just been requested with the same FDT service.
        /// Returning true means the transfer has ended, with the final command and size stored in
        /// the service.
        /// </summary>
        public bool SdoReader(IServiceTagReader reader, IFdtService fdtservice)
        {
            CANopenSDOService sdoService = fdtservice.FieldbusService as CANopenSDOService;

            try
            {

                if (sdoService != null)
                {
                    // Read into a local first. The service keeps its request command until the
                    // end, so SdoWriter keeps writing the right kind of request for each follow-up
                    // fragment.
                    CANopenSDOCommands sdoCommand = (CANopenSDOCommands)reader.ReadByte();

                    reader.ReadByte();                                          // Alignment to word
                    sdoService.uiIndex = reader.ReadUShort();
                    sdoService.bySubIndex = reader.ReadByte();
                    reader.ReadByte();                                          // Alignment to word
                    // Read as ushort, so a transfer holds at most 65535 bytes.
                    uint uiCompleteDataSize = reader.ReadUShort();
                    ushort uiPacketOffset = reader.ReadUShort();
                    byte byPacketSize = reader.ReadByte();
                    byte[] dataBuffer = reader.ReadBytes();

                    if (sdoCommand == CANopenSDOCommands.SDOREADRESPONSE)
                    {
                        // The first fragment (offset 0) allocates the whole result buffer; later
                        // fragments are copied into it.
                        if (uiPacketOffset == 0)
                        {
                            sdoService.byData = new byte[uiCompleteDataSize];
                        }
                        // A fragment that would run past the end of the buffer is dropped instead
                        // of copied.
                        if (sdoService.byData.Length >= uiPacketOffset + byPacketSize)
                        {
                            Buffer.BlockCopy(dataBuffer, 0, sdoService.byData, uiPacketOffset, byPacketSize);
                        }
                        // Example: 600 bytes arrive in packets of 255. After offsets 0 and 255
                        // more data remains, so the offset advances to 255 and then to 510 and the
                        // request is resent. The fragment at 510 with 90 bytes reaches 600, and
                        // the transfer ends.
                        if (uiCompleteDataSize > uiPacketOffset + byPacketSize)
                        {
                            // Abholen des nächsten Fragments
                            sdoService.uiPacketOffset += byPacketSize;
                            _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                            return false;
                        }
                    }
                    if (sdoCommand == CANopenSDOCommands.SDOWRITERESPONSE)
                    {
                        // Uses the service's own offset and size, not the reply's. Example: 600
                        // bytes start at 0/255; the replies move this to 255/255, then to 510/90.
                        // The reply after that ends the transfer, because 510 + 90 is not below
                        // 600.
                        if (sdoService.uiPacketOffset + sdoService.byPacketSize < sdoService.uiCompleteDataSize)
                        {
                            sdoService.uiPacketOffset += sdoService.byPacketSize;
                            ushort uiRemaining = (ushort)(sdoService.uiCompleteDataSize - sdoService.uiPacketOffset);
                            // A packet holds at most 255 bytes because its size is sent as a
                            // single byte.
                            if (uiRemaining > 255)
                            {
                                uiRemaining = 255;
                            }
                            sdoService.byPacketSize = (byte)uiRemaining;
                            // Versenden des nächsten Fragments
                            _asyncservice.SendAsyncService(_onlineDevice, fdtservice);
                            return false;
                        }
                    }
                    // An error reply carries its payload in the same layout. It replaces any
                    // partial data, so byData then holds the error bytes.
                    if (sdoCommand == CANopenSDOCommands.SDOERROR)
                    {
                        sdoService.byData = new byte[uiCompleteDataSize];
                        if (sdoService.byData.Length >= uiPacketOffset + byPacketSize)
                        {
                            Buffer.BlockCopy(dataBuffer, 0, sdoService.byData, uiPacketOffset, byPacketSize);
                        }
                    }
                    // Reached only for final replies. Stores the reply's size and command so that
                    // whoever handles the end callback can tell a read response, a write response
                    // and an error apart.
                    sdoService.uiCompleteDataSize = (ushort)uiCompleteDataSize;
                    sdoService.sdoCommand = sdoCommand;
                }
            }
            catch
            {
                // Any exception while parsing or copying, such as a data buffer shorter than the
                // packet size, turns the result into an SDO error with size zero; the method still
                // returns true.
                sdoService.uiCompleteDataSize = 0;
                sdoService.sdoCommand = CANopenSDOCommands.SDOERROR;
            }
            return true;
            
        }

        /// <summary>
        /// Sends an SDO abort for the given index and subindex, with no payload. Returns true once
        /// the request is sent and false when there is no async service. The callback is passed on
        /// as given; unlike NMT and emergency, no default is substituted.
        /// </summary>
        public bool CANopenSdoAbort(byte byNodeId, Guid guidInvokeId, ushort uiSdoTransmitId, ushort uiSdoReceiveId, ushort uiIndex, byte bySubIndex, AsyncCallback ServiceEndCallback)
        {
            CANopenSDOService service = new CANopenSDOService();
            service.byNodeId = byNodeId;

            service.uiSdoTransmitId = uiSdoTransmitId;
            service.uiSdoReceiveId = uiSdoReceiveId;

            
            service.sdoCommand = CANopenSDOCommands.SDOABORT;
            service.uiIndex = uiIndex;
            service.bySubIndex = bySubIndex;
            service.uiCompleteDataSize = 0;
            service.uiPacketOffset = 0;
            service.byPacketSize = 0;

            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null)
            {
                IFdtService fdtService = _asyncservice.CreateService((uint)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId,
                                                                      FdtServiceTypes.ReadWrite,
                                                                      new FdtWriterCallback(SdoWriter), new FdtReaderCallback(SdoReader), ServiceEndCallback);
                fdtService.FieldbusService = service;

                // Service verschicken
                _asyncservice.SendAsyncService(_onlineDevice, fdtService);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts a segmented SDO write. The first fragment is at most 255 bytes, and SdoReader
        /// sends the rest as write responses arrive. An empty array throws. The length is stored as
        /// ushort, so 70000 bytes would be recorded as 4464.
        /// </summary>
        public bool CANopenSdoWrite(byte byNodeId, Guid guidInvokeId, ushort uiSdoTransmitId, ushort uiSdoReceiveId, ushort uiIndex, byte bySubIndex, byte[] byData, AsyncCallback ServiceEndCallback)
        {
            if (byData.Length == 0)
            {
                throw new SystemException(Strings.ErrorSdoWriteWithZeroBytes);
            }
            CANopenSDOService service = new CANopenSDOService();
            service.byNodeId = byNodeId;

            service.uiSdoTransmitId = uiSdoTransmitId;
            service.uiSdoReceiveId = uiSdoReceiveId;

            
            service.sdoCommand = CANopenSDOCommands.SDOWRITE;
            service.uiIndex = uiIndex;
            service.bySubIndex = bySubIndex;
            service.uiCompleteDataSize = (ushort)byData.Length;
            service.uiPacketOffset = 0;
            if (byData.Length < 255)
            {
                service.byPacketSize = (byte)byData.Length;
            }
            else
            {
                service.byPacketSize = 255;
            }
            // The array is kept by reference, not copied; SdoWriter takes each fragment from it at
            // the moment that fragment is sent.
            service.byData = byData;

            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null)
            {
                IFdtService fdtService = _asyncservice.CreateService((uint)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId,
                                                                      FdtServiceTypes.ReadWrite,
                                                                      new FdtWriterCallback(SdoWriter), new FdtReaderCallback(SdoReader), ServiceEndCallback);
                fdtService.FieldbusService = service;

                // Service verschicken
                _asyncservice.SendAsyncService(_onlineDevice, fdtService);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Starts an SDO upload with all sizes at zero. SdoReader allocates byData from the size in
        /// the first reply and requests further fragments until the data is complete.
        /// </summary>
        public bool CANopenSdoRead(byte byNodeId, Guid guidInvokeId, ushort uiSdoTransmitId, ushort uiSdoReceiveId, ushort uiIndex, byte bySubIndex, AsyncCallback ServiceEndCallback)
        {
            CANopenSDOService service = new CANopenSDOService();
            service.byNodeId = byNodeId;

            service.uiSdoTransmitId = uiSdoTransmitId;
            service.uiSdoReceiveId = uiSdoReceiveId;

            service.sdoCommand = CANopenSDOCommands.SDOREAD;
            service.uiIndex = uiIndex;
            service.bySubIndex = bySubIndex;
            service.uiCompleteDataSize = 0;
            service.uiPacketOffset = 0;
            service.byPacketSize = 0;

            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null)
            {
                IFdtService fdtService = _asyncservice.CreateService((uint)CANConstants.CAN_TYPE, _uiNetworkID, guidInvokeId,
                                                                      FdtServiceTypes.ReadWrite,
                                                                      new FdtWriterCallback(SdoWriter), new FdtReaderCallback(SdoReader), ServiceEndCallback);
                fdtService.FieldbusService = service;

                // Service verschicken
                _asyncservice.SendAsyncService(_onlineDevice, fdtService);
                return true;
            }

            return false;
        }

        #endregion SDO 

        #region SAMPLES
        /// <summary>
        /// Starts node 1, using a fresh invoke ID and the default NMT end callback.
        /// </summary>
        private void CANopenNMTServiceExample() { CANopenNMTService(/*byNodeId*/1, Guid.NewGuid(), CANopenNMTTypes.STARTNODE, null); }

        /// <summary>
        /// Subscribes to the emergencies of node 1 with emergency CAN ID 0 and the default
        /// callback.
        /// </summary>
        private void CANopenEmergencyExample() { CANopenEmergency(1, Guid.NewGuid(), 0, null); }

        /// <summary>
        /// Writes four bytes to index 0x2000, subindex 0 of node 1. They fit in one packet, so the
        /// first write response ends the transfer.
        /// </summary>
        private void CANopenSdoWriteExample()
        {
            byte[] values = { 1, 2, 3, 4 };
            CANopenSdoWrite(/*byNodeId*/1, Guid.NewGuid(), /*TransmitId*/0, /*ReceiveId*/0, /*Index*/0x2000, /*SubIndex*/0, values, null);

        }
        #endregion 

    }
}
