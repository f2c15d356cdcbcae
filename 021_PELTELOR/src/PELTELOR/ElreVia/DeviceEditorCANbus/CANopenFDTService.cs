/*
 * Connects FDT clients to a CANopen online service. Incoming connect, disconnect and transaction
 * requests arrive as XML FDT frames. The class reads node, SDO and emergency identifiers from them
 * into fields and issues matching calls on a CANopenOnlineService. It then answers through the
 * IFdtComServiceCallback with XML response frames. Connect and disconnect answers are sent from
 * 100 ms one-shot timers, and transactions are processed 5 ms later on a timer thread. SDO, NMT
 * and emergency results come back through the three *ServiceFinished callbacks. ConnectRequest
 * must run before any transaction or disconnect, because it creates _onlineService, which every
 * later path uses.
 */
#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Threading;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.FdtIntegration;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// CANopenFDTService implements the <see cref="IFdtComService"/> interface. 
    /// </summary>
    public class CANopenFDTService : IFdtComService2, IFdtComService
    {
        #region Private members
        /// <summary>
        /// CAN bus device resolved from the constructor's device. It is used for the network ID
        /// lookup, to create the online service, and for the project handle and object GUID when
        /// DTMs are set offline after a connection loss.
        /// </summary>
        private IDeviceObject _CANBusDevice;
        /// <summary>
        /// Device passed to the constructor. UpdateNetworkID searches its connectors for the
        /// CANopen manager, and it is handed to LibrarySupportsSecondSdoChannel.
        /// </summary>
        private IDeviceObject _manager;
        /// <summary>
        /// Receives every connect, disconnect, transaction and abort answer. It is dereferenced
        /// without a null check, and any exception it throws is swallowed by the surrounding catch
        /// blocks.
        /// </summary>
        private IFdtComServiceCallback _callback;                           // client callback
        /// <summary>
        /// Replaced by each ConnectRequest. The transaction, disconnect and emergency paths all
        /// call it, so none of them can run before a connect.
        /// </summary>
        private CANopenOnlineService _onlineService;
        /// <summary>
        /// One-shot timer that delays the connect answer by 100 ms. OnConnectResponse disposes it
        /// when it fires.
        /// </summary>
        private System.Threading.Timer _connectTimer;
        /// <summary>
        /// One-shot timer that delays the disconnect answer by 100 ms. OnDisconnectResponse
        /// disposes it when it fires.
        /// </summary>
        private System.Threading.Timer _disconnectTimer;
        /// <summary>
        /// New GUID per instance, written as communicationReference into every response frame. A
        /// DisconnectRequest that carries the attribute replaces it.
        /// </summary>
        private Guid _guidCommunicationReference = Guid.Empty;
        /// <summary>
        /// One-shot 5 ms timer for the pending transaction. TimedTransactionRequest disposes it and
        /// sets it back to null.
        /// </summary>
        private System.Threading.Timer _transactionTimer;
        /// <summary>
        /// Set from ConnectRequest's nodeID and overwritten by the fdt:nodeId of each SDO request.
        /// It is sent as a byte, so only the low byte is kept: 300 becomes 44.
        /// </summary>
        private uint _uiNodeID = 0;                                         // Node ID of the CAN device
        /// <summary>
        /// Read from sdoTransmitId and sent as a ushort. A non-numeric value such as "0x581" fails
        /// UInt32.TryParse and leaves 0.
        /// </summary>
        private uint _uiTransmitID = 0;                                     // Transmit ID
        /// <summary>
        /// Read from sdoReceiveId; the same ushort cast and the same parse rules as the transmit ID
        /// apply.
        /// </summary>
        private uint _uiReceiveID = 0;                                      // Receive ID
        /// <summary>
        /// Object dictionary index from the last SDO upload or download request, sent as a ushort.
        /// </summary>
        private uint _uiIndex = 0;
        /// <summary>
        /// Sub-index from the last SDO request. byte.TryParse sets it to 0 for text outside 0..255.
        /// </summary>
        private byte _bySubIndex = 0;
        /// <summary>
        /// Read from emcyCANId at connect and used for every emergency read, including each
        /// re-armed one.
        /// </summary>
        private uint _uiEmcyId = 0;
        /// <summary>
        /// Set in the constructor from the bus configuration. UpdateNetworkID may then recode it
        /// with the SDO channel to use, and it is passed to every new CANopenOnlineService.
        /// </summary>
        private uint _uiNetworkID;
        /// <summary>
        /// True from the moment an SDO call is issued until SdoServiceFinished runs, the call is
        /// refused, or a disconnect answer clears it. While true, new transactions are refused.
        /// </summary>
        private bool _bSDORequestPending = false;
        /// <summary>
        /// True while DelayedTransactionRequest is parsing and dispatching; its finally block and
        /// OnDisconnectResponse clear it.
        /// </summary>
        private bool _bPending = false;
        /// <summary>
        /// Decides whether EmcyServiceFinished reports an emergency and issues the next emergency
        /// read.
        /// </summary>
        private bool _bEmcySubscripted = false;                             // Has the Emergency Messages been subscribed (or are they)?
        /// <summary>
        /// Also overwritten by each DisConnectRequest and DelayedTransactionRequest. The completion
        /// handlers parse it as a Guid for their fallback invoke ID, and error frames are sent
        /// under it.
        /// </summary>
        private string _stInvokeID = string.Empty;                          // The InvokeId that was sent in the last connect
        #endregion

        #region Constructor

        /// <summary>
        /// This constructor is not longer supported
        /// </summary>
        /// <param name="device"></param>
        public CANopenFDTService(IDeviceObject device)
        {
            // Always throws, so an instance can only be created through the overload that takes a
            // callback.
            throw new System.InvalidOperationException("This service does not support this constructor. Use the other overload!");
        }

        /// <summary>
        ///  Constructs a new CANopenFDTService.
        /// </summary>
        /// <param name="device">The device object</param>
        public CANopenFDTService(IDeviceObject device, IFdtComServiceCallback callback)
        {
            new CheckCANbusSettings();
            // If no CAN bus device is found, GetCANNetworkIdFrom gets null and yields network ID
            // 0.
            _CANBusDevice = CANHelper.GetCANBusDevice(device);

            // Stored separately from the bus device because UpdateNetworkID looks for the manager
            // connector on this device, not on the bus.
            _manager = device;

            // Yields 0 when no network ID parameter matches or its value is not a decimal number.
            _uiNetworkID = CANopenFDTService.GetCANNetworkIdFrom(device, _CANBusDevice);
            // Fresh for each service instance, so two instances never share a communication
            // reference unless a disconnect frame sets one.
            _guidCommunicationReference = Guid.NewGuid();
            _callback = callback;
        }

        /// <summary>
        /// Reads the bus network ID from one of two layouts. If the bus's own type is the CAN type,
        /// it takes the NETID host parameter of the first CAN connector that holds one. Otherwise
        /// it goes from the first explicit CAN connector's I/O parent to the NETID child that lists
        /// this device or its parent, and takes that child's parameter. It returns 0 for null
        /// inputs, no match or a non-numeric value.
        /// </summary>
        internal static uint GetCANNetworkIdFrom(IDeviceObject device, IDeviceObject CANBus)
        {
            uint uiNetworkID = 0;
            bool bFound = false;

            // Returns 0 at once when either device is missing.
            if (CANBus == null || device == null)
                return uiNetworkID;

            if (CANBus.DeviceIdentification.Type == CANConstants.CAN_TYPE)
            { // new style CAN Fieldbus
                foreach (IConnector connector in CANBus.Connectors)
                {
                    // The first connector with both the CAN type and the NETID parameter ends the
                    // search either way. A value of "2" yields 2, while "x2" fails TryParse and
                    // yields 0.
                    if ((connector.ModuleType == CANConstants.CAN_TYPE) && connector.HostParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
                    {
                        if (UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID)).Value, out uiNetworkID))
                            break;
                        else
                            uiNetworkID = 0;
                        break;
                    }
                }
            }
            else
            { // old style CAN Fieldbus (used to store attributes in NetID IoChannel object)
                // Parent of the explicit CAN connector; its children are the NETID channel objects
                // searched below.
                IIoProvider onlNetID = null;
                foreach (IConnector connector in CANBus.Connectors)
                {
                    // Only explicit CAN connectors that are also I/O providers with a non-null
                    // parent can start the search; the first such parent is used.
                    if ((connector.ModuleType == CANConstants.CAN_TYPE) && connector.IsExplicit)
                    {
                        onlNetID = connector as IIoProvider;
                        if (onlNetID != null)
                        {
                            onlNetID = onlNetID.Parent;
                            if (onlNetID != null)
                                break;
                        }
                    }
                }
                if (onlNetID != null)
                {
                    // Only children of the CAN type that carry the NETID parameter are examined
                    // further.
                    foreach (IIoProvider netID in onlNetID.Children)
                    {
                        if ((netID.TypeId == CANConstants.CAN_TYPE) && netID.ParameterSet.Contains(CANConstants.CAN_CANBUS_NETID))
                        {
                            foreach (IIoProvider child in netID.Children)
                            {
                                // Matches either the device itself or its parent object, so a
                                // device placed one level below the bus entry is found as well.
                                if (child.GetMetaObject().ObjectGuid == device.MetaObject.ParentObjectGuid || child.GetMetaObject().ObjectGuid == device.MetaObject.ObjectGuid)
                                {
                                    // On a non-numeric value the result is 0, but the search still
                                    // counts as found and stops.
                                    if (!UInt32.TryParse(((IDataElement)netID.ParameterSet.GetParameter(CANConstants.CAN_CANBUS_NETID)).Value, out uiNetworkID))
                                        uiNetworkID = 0;
                                    bFound = true;
                                    break;
                                }
                            
                            }
                        }
                        // Stops the outer loop after the first match, so a device listed under two
                        // NETID entries gets the first one.
                        if (bFound)
                            break;
                    }
                }
            }
            // Still 0 when nothing matched in either layout.
            return uiNetworkID;
        }
        #endregion

        #region IFdtComService2 Members_

        /// <summary>
        /// Forwards to the four-argument overload with no online device.
        /// </summary>
        public bool ConnectRequest(object callBack, string invokeId, string fieldbusFrame)
        {
            return ConnectRequest(callBack, invokeId, fieldbusFrame, null);
        }

        /// <summary>
        /// This method is called by the Device Software and passes the FDT Protocol Fieldbus Frame.
        /// Implements the interface method of IFdtComService.
        /// The method returns a boolean that indicates whether the method accepted the request.
        /// The method interprets the fieldbusFrame instructions.
        /// It connects peer-to-peer if possible and if so responds in a StringThread with the fieldbusResponse, 
        /// Correlation Identifier and a communication reference.
        /// </summary>
        /// <param name="callback">Pointer of the callback via which the method should respond.</param>
        /// <param name="invokeId">Correlation Identifier that is to be given in case of a (StringThread) response.</param>
        /// <param name="fieldbusFrame">Fieldbus Frame for Fieldbus-specific connection.</param>
        /// <param name="onlineDevice">this is currently NULL, in future versions of the FDT specification, this parameter can be used</param>
        public bool ConnectRequest(object callback, string invokeId, string fieldbusFrame, IOnlineDevice onlineDevice)
        {
            // Kept so that later error frames can be sent under this invoke ID.
            _stInvokeID = invokeId;

            // read attributes
            XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
            // Looks for a non-empty FDT element and then reads every remaining node of the frame.
            // Only ConnectRequest elements are used, and every other element is skipped with its
            // subtree. A missing attribute keeps the field's previous value. A non-numeric one
            // sets it to 0, because TryParse always assigns its out argument.
            while (reader.Read())
            {
                // A self-closing <FDT/> or any other empty element is ignored, so such a frame
                // leaves all identifiers unchanged.
                if ( !reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element )
                {
                    if (reader.Name.Equals("FDT"))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("ConnectRequest"))
                                {
                                    string stValue = reader.GetAttribute("nodeID");
                                    if (stValue != null)
                                        UInt32.TryParse(stValue, out _uiNodeID);

                                    stValue = reader.GetAttribute("sdoTransmitId");
                                    if (stValue != null)
                                        UInt32.TryParse(stValue, out _uiTransmitID);

                                    stValue = reader.GetAttribute("sdoReceiveId");
                                    if (stValue != null)
                                        UInt32.TryParse(stValue, out _uiReceiveID);

                                    stValue = reader.GetAttribute("emcyCANId");
                                    if (stValue != null)
                                        UInt32.TryParse(stValue, out _uiEmcyId);
                                }
                                else
                                    reader.Skip();
                            }
                        }
                    }
                    else
                        reader.Skip();
                }
            }

            // Must follow parsing, because the remote device is matched by the node ID just read.
            // The network ID may then carry the SDO channel before the online service is created.
            UpdateNetworkID(_uiNodeID);
            // The service is only created here. Its Connect runs later on the primary thread, from
            // OnConnectResponse.
            _onlineService = new CANopenOnlineService(_CANBusDevice, _uiNetworkID, onlineDevice);

            // build connect response
            try
            {
                // The response frame holds a single ConnectResponse element with the stored
                // communication reference inside the FDT root, which carries the CANopen and data
                // type schema namespaces.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("FDT");
                xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                // use stored ConnectionReference guid
                xmlWriter.WriteStartElement("ConnectResponse");
                xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();

                // The invoke ID is joined to the XML with "=" so that the timer callback can split
                // it at the first "=", for example "1234=<?xml version=...". This only works while
                // the invoke ID itself contains no "=".
                string response = invokeId + "=" + stringWriter.ToString();
                
                // call callback after 100 milliseconds
                _connectTimer = new Timer(new TimerCallback(OnConnectResponse), response, 100, Timeout.Infinite);
            }
            catch
            {
                // Any failure while building the frame disposes a timer if one exists and reports
                // the request as not accepted.
                if (_connectTimer != null)
                    _connectTimer.Dispose();
                return false;
            }


            // True only means the request was accepted. The actual answer goes to the callback
            // about 100 ms later on a timer thread.
            return true;
        }

        /// <summary>
        /// Finds the parent-role CANopen manager connector of _manager. Among its remote or safe
        /// remote children, it looks for the one whose numeric node ID equals uiNodeID. If that
        /// child has an SDO channel length parameter and the library supports a second SDO channel,
        /// the chosen channel is coded into _uiNetworkID. In every other case the network ID stays
        /// as it is.
        /// </summary>
        private void UpdateNetworkID(uint uiNodeID)
        {
            IIoProvider onlNetID = null;
            UInt32 DeviceNodeId = 0;


            // find online channel
            foreach (IConnector connector in _manager.Connectors)
            {
                // The loop does not break, so the last matching connector is used when several
                // exist.
                if (     (connector.ModuleType == CANConstants.CANOPEN_MANAGER)
                      && (connector.ConnectorRole == ConnectorRole.Parent))
                {
                    onlNetID = connector as IIoProvider;
                }
            }
            if (onlNetID != null)
            {
                // find remote device using node id
                foreach (IIoProvider child in onlNetID.Children)
                {
                    if (child.TypeId == CANConstants.REMOTE_DEVICE || child.TypeId == CANConstants.SAFE_REMOTE_DEVICE)
                    {
                        if (child.ParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID))
                        {
                            if (UInt32.TryParse(((IDataElement)child.ParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID)).Value, out DeviceNodeId))
                            {
                                // A node ID parameter that does not parse is skipped, and so is
                                // every non-matching device.
                                if (DeviceNodeId == uiNodeID)   // found matching remote device
                                {
                                    IConnector conn = child as IConnector;
                                    // All three conditions must hold; otherwise the search goes on
                                    // and may end without any change.
                                    if (conn != null && conn.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) && Controls.OnlineServices.LibrarySupportsSecondSdoChannel(_manager))
                                    {
                                        uint uiSdoChannel = Controls.OnlineServices.GetSdoChannelToUse(conn);
                                        // Recodes the current network ID with the channel returned
                                        // by GetSdoChannelToUse.
                                        _uiNetworkID = Controls.OnlineServices.SetSdoChannelToNetworkID(_uiNetworkID, uiSdoChannel);                                        
                                        // Stops at the first matching remote device.
                                        return;
                                    }                                      
                                }
                            }
                        }
                    }
                }
            }
        }

        
        /// <summary>
        /// Signature used to marshal Connect onto the primary thread through the engine.
        /// </summary>
        private delegate void ConnectInPrimaryDelegate(CANopenOnlineService onlineService);
        /// <summary>
        /// Runs on a timer thread. It disposes the connect timer, queues the online service's
        /// Connect on the primary thread, and then passes the split invoke ID and frame to the
        /// client's ConnectResponse.
        /// </summary>
        private void OnConnectResponse(object response)
        {
			// dispose timer
			if (_connectTimer != null)
				_connectTimer.Dispose();

			((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).InvokeInPrimaryThread(new ConnectInPrimaryDelegate(ConnectInPrimary), new object[] { _onlineService }, false);


            // The state object is the "invokeId=frame" string built in ConnectRequest.
            string stResponse = response as string;
            if (stResponse != null)
            {
                try
                {
                    // For "1234=<?xml ...>" this gives invoke ID "1234", and the remainder is the
                    // XML. Any exception here or in the callback is swallowed.
                    string stInvokeId = stResponse.Substring(0, stResponse.IndexOf("="));
                    stResponse = stResponse.Substring(stResponse.IndexOf("=") + 1);
                    _callback.ConnectResponse(stInvokeId, stResponse);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Executed on the primary thread.
        /// </summary>
        private void ConnectInPrimary(CANopenOnlineService onlineService)
        {
            onlineService.Connect();
        }
         
        /// <summary>
        /// This method is called by the Device Software and passes the FDT Protocol Fieldbus Frame.
        /// Implements the interface method of IFdtComService.
        /// The method returns a boolean that indicates whether the method accepted the request.
        /// The method interprets the fieldbusFrame instructions.
        /// It starts the disconnection and if so responds in a StringThread with the fieldbusResponse 
        /// and the correlation Identifier and a communication reference.
        /// </summary>
        /// <param name="invokeId">Correlation Identifier that is to be given in case of a (StringThread) response.</param>
        /// <param name="fieldbusFrame">Fieldbus Frame for Fieldbus-specific disconnection.</param>
        public bool DisConnectRequest(string invokeId, string fieldbusFrame)
        {
            // Replaces the invoke ID that error frames use until the next transaction.
            _stInvokeID = invokeId;

            // read attributes
            XmlReader reader = new XmlTextReader(new StringReader(fieldbusFrame)) { XmlResolver = null };
            // Same scan as ConnectRequest. Only a DisconnectRequest element is read; parsing
            // happens outside the try, so errors here reach the caller.
            while (reader.Read())
            {
                if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name.Equals("FDT"))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (reader.Name.Equals("DisconnectRequest"))
                                {
                                    // Text that is not a GUID makes the Guid constructor throw,
                                    // and that exception leaves this method.
                                    string strValue = reader.GetAttribute("communicationReference");
                                    if (strValue != null)
                                        _guidCommunicationReference = new Guid(strValue);
                                }
                                else
                                    reader.Skip();
                            }
                        }
                    }
                    else
                        reader.Skip();
                }
            }

            // build disconnect response
            try
            {
                // The answer frame holds one DisconnectResponse element with the communication
                // reference, and it is delayed like the connect answer.
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("FDT");
                xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                xmlWriter.WriteStartElement("DisconnectResponse");
                xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();

                // Uses the same "invokeId=frame" layout that OnDisconnectResponse splits.
                string response = invokeId + "=" + stringWriter.ToString();
                
                // call callback after 100 milliseconds
                _disconnectTimer = new Timer(new TimerCallback(OnDisconnectResponse), response, 100, Timeout.Infinite);
            }
            catch
            {
                // If the frame cannot be built, the online service is disconnected right away on
                // the calling thread and the request is reported as not accepted.
                _onlineService.Disconnect();
                if (_disconnectTimer != null)
                    _disconnectTimer.Dispose();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Signature used to marshal Disconnect onto the primary thread.
        /// </summary>
        private delegate void DisconnectInPrimaryDelegate( CANopenOnlineService onlineService);
        private void DisconnectInPrimary(CANopenOnlineService onlineService)
        {
            onlineService.Disconnect();
        }

        /// <summary>
        /// Runs on a timer thread. It disposes the timer, clears both pending flags, queues
        /// Disconnect on the primary thread, and then sends the answer to the client.
        /// </summary>
        private void OnDisconnectResponse(object response)
        {
			// dispose timer
			if( _disconnectTimer != null )
				_disconnectTimer.Dispose();

            // Clearing both flags here keeps a request that was in progress when the link dropped
            // from blocking transactions after the next connect.
            _bPending = false;
            _bSDORequestPending = false;

			((PELTELOR.ElreVia.Core.IEngine)APEnvironment.Engine).InvokeInPrimaryThread(new DisconnectInPrimaryDelegate(DisconnectInPrimary), new object[] { _onlineService }, false);

            string stResponse = response as string;
            if (stResponse != null)
            {
                try
                {
                    // The split works the same way as in OnConnectResponse; a callback exception
                    // is swallowed.
                    string stInvokeId = stResponse.Substring(0, stResponse.IndexOf("="));
                    stResponse = stResponse.Substring(stResponse.IndexOf("=") + 1);
                    _callback.DisconnectResponse(stInvokeId, stResponse);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// This method is called by the Device Software and passes the FDT Protocol Fieldbus Frame.
        /// Implements the interface method of IFdtComService.
        /// The method returns a boolean that indicates whether the method accepted the request.
        /// The method interprets the fieldbusFrame instructions.
        /// For the actual queries, it communicates with the online service(s).
        /// It responds to DTMs in a StringThread with the fieldbusResponse and the Correlation Identifier.
        /// The response frame is given via the callback pointer.
        /// </summary>
        /// <param name="invokeId">Correlation Identifier that is to be given in case of a (StringThread) response.</param>
        /// <param name="fieldbusFrame">Fieldbus Frame for Fieldbus-specific connection.</param>
        public bool TransactionRequest(string stInvokeId, string stFieldbusFrame)
        {
            // Asking twice at the same time to CANopenSDOService
            if (_bPending || _bSDORequestPending)
            {
                // A refused request returns false and sends no frame; the client must retry.
                System.Diagnostics.Debug.WriteLine("ERROR: TransactionRequest denied, a request is already in progress!");
                return false;
            }

            // This timeout is really needed because of the Online Device DTM uses this "simultaneous" two transactions too!
            // This is a workaround for a synchronisation issue (see FBTppm42559 for more informations)!
            _transactionTimer = new Timer(new TimerCallback(TimedTransactionRequest), new TempTransactionRequest(stInvokeId, stFieldbusFrame), 5, Timeout.Infinite);           
            // Only scheduling happens here. _bPending is set in DelayedTransactionRequest, so two
            // calls inside the 5 ms window both pass the check above, and the second check in
            // DelayedTransactionRequest is what refuses the later one.
            return true;
        }

        /// <summary>
        /// Timer callback. It disposes and clears the timer, then unpacks the stored invoke ID and
        /// frame.
        /// </summary>
        private void TimedTransactionRequest(object tempTransactionRequest)
        {
            if (_transactionTimer != null)
            {
                _transactionTimer.Dispose();
                _transactionTimer = null;
            }
            TempTransactionRequest request = tempTransactionRequest as TempTransactionRequest;
            if (request != null)
                DelayedTransactionRequest(request.InvokeID, request.FieldbusFrame);
        }

        /// <summary>
        /// Parses one transaction frame into request flags and the node, index, sub-index and
        /// payload fields. It then issues the matching online service calls, whose results come
        /// back through the *ServiceFinished callbacks. Subscribe and unsubscribe are answered here
        /// directly, and a caught system exception is answered with an error frame.
        /// </summary>
        private void DelayedTransactionRequest(string stInvokeID, string stFieldbusFrame)
        {
            // Asking twice at the same time to CANopenSDOService
            if (_bPending || _bSDORequestPending)
            {
                // Refused requests are only logged; the client gets no answer.
                System.Diagnostics.Debug.WriteLine("ERROR: DelayedTransactionRequest denied, a request is already in progress!");
                return;
            }

            try
            {
                // Set before parsing so that parallel timer callbacks are refused; the finally
                // block clears it on every exit.
                _bPending = true;

                // Default payload, so a download without CommunicationData sends zero bytes.
                byte[] byData = new byte[0];

                // read attributes
                XmlReader reader = new XmlTextReader(new StringReader(stFieldbusFrame)) { XmlResolver = null };

                bool bSdoWrite = false;
                bool bSdoRead = false;
                bool bSdoAbort = false;
                bool bNmtServiceRequest = false;
                bool bEmergencies = false;
                bool bEmergenciesEnd = false;
                _stInvokeID = stInvokeID;
                // The invoke ID must be GUID text. Otherwise the Guid constructor throws, only the
                // finally block runs, and no answer is sent.
                Guid guid = new Guid(stInvokeID);

                // Default used when an NMTRequest has no nmtType or an unknown one.
                CANopenNMTTypes nmtRequestType = CANopenNMTTypes.ENTERPREOPERATIONAL;

                // One frame may set several request flags; they are all acted on below in a fixed
                // order.
                while (reader.Read())
                {
                    if (!reader.IsEmptyElement && reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("FDT"))
                        {
                            while (reader.Read())
                            {
                                if (reader.NodeType == XmlNodeType.Element)
                                {
                                    if (reader.Name.Equals("SDOUploadRequest"))
                                    {
                                        // Attributes are looked up by their prefixed name exactly
                                        // as written, so fdt:nodeId with a different prefix is not
                                        // found.
                                        string strValue = reader.GetAttribute("fdt:nodeId");
                                        if (strValue != null)
                                            UInt32.TryParse(strValue, out _uiNodeID);

                                        strValue = reader.GetAttribute("index");
                                        if (strValue != null)
                                            UInt32.TryParse(strValue, out _uiIndex);

                                        strValue = reader.GetAttribute("subIndex");
                                        if (strValue != null)
                                            byte.TryParse(strValue, out _bySubIndex);

                                        bSdoRead = true;
                                    }
                                    else if (reader.Name.Equals("SDODownloadRequest"))
                                    {
                                        string strValue = reader.GetAttribute("fdt:nodeId");
                                        if (strValue != null)
                                            UInt32.TryParse(strValue, out _uiNodeID);

                                        strValue = reader.GetAttribute("index");
                                        if (strValue != null)
                                            UInt32.TryParse(strValue, out _uiIndex);

                                        strValue = reader.GetAttribute("subIndex");
                                        if (strValue != null)
                                            byte.TryParse(strValue, out _bySubIndex);

                                        // This inner loop reads to the end of the frame and only
                                        // looks at fdt:CommunicationData. Any request element
                                        // after SDODownloadRequest is therefore never seen by the
                                        // outer loop.
                                        while (reader.Read())
                                        {
                                            if (reader.NodeType == XmlNodeType.Element)
                                            {
                                                if (reader.Name.Equals("fdt:CommunicationData"))
                                                {
                                                    strValue = reader.GetAttribute("byteArray");
                                                    // The BinHex text is decoded to bytes; an empty
                                                    // attribute keeps the empty payload.
                                                    if (strValue != null && strValue != string.Empty)
                                                        byData = ConvertHelper.FromBinHexString(strValue);
                                                }
                                                else
                                                    reader.Skip();
                                            }
                                        }

                                        bSdoWrite = true;
                                    }
                                    else if (reader.Name.Equals("Abort"))
                                    {
                                        string strAbortId = reader.GetAttribute("communicationReference");
                                        if (strAbortId != null && strAbortId != string.Empty)
                                        {
                                            Guid guidAbort = new Guid(strAbortId);
                                        }

                                        // The abort is sent with the node, index and sub-index
                                        // stored from earlier requests, not with values from this
                                        // element.
                                        bSdoAbort = true;
                                    }
                                    else if (reader.Name.Equals("NMTRequest"))
                                    {
                                        bNmtServiceRequest = true;
                                        string strNmtType = reader.GetAttribute("nmtType");
                                        if (strNmtType != null)
                                        {
                                            // Matching is exact and case-sensitive, so "StartNode"
                                            // falls back to the default.
                                            if (strNmtType == "startNode")
                                                nmtRequestType = CANopenNMTTypes.STARTNODE;
                                            if (strNmtType == "stopNode")
                                                nmtRequestType = CANopenNMTTypes.STOPNODE;
                                            if (strNmtType == "enterPreOperational")
                                                nmtRequestType = CANopenNMTTypes.ENTERPREOPERATIONAL;
                                            if (strNmtType == "resetNode")
                                                nmtRequestType = CANopenNMTTypes.RESETNODE;
                                            if (strNmtType == "resetCommunication")
                                                nmtRequestType = CANopenNMTTypes.RESETCOMMUNICATION;
                                        }
                                    }
                                    else if (reader.Name.Equals("SubscribeRequest"))
                                    {
                                        string strStartEmergencyId = reader.GetAttribute("communicationReference");
                                        if (strStartEmergencyId != null && strStartEmergencyId != string.Empty)
                                        {
                                            Guid guidEmergencyID = new Guid(strStartEmergencyId);
                                        }

                                        bEmergencies = true;
                                    }
                                    else if (reader.Name.Equals("UnsubscribeRequest"))
                                    {
                                        string strStopEmergencyId = reader.GetAttribute("communicationReference");
                                        if (strStopEmergencyId != null && strStopEmergencyId != string.Empty)
                                        {
                                            Guid guidEmergencyID = new Guid(strStopEmergencyId);
                                        }

                                        bEmergenciesEnd = true;
                                    }
                                    else
                                        reader.Skip();
                                }
                            }
                        }
                        else
                            reader.Skip();
                    }
                }

                bool bOnlineServiceResult = false;
                string error = string.Empty;
                try
                {
                    // Write, read and abort are tried in that order. The first one issued sets the
                    // pending flag, so at most one SDO call goes out per frame; a frame with both
                    // a download and an upload sends only the download.
                    if (bSdoWrite && !_bSDORequestPending)
                    {
                        _bSDORequestPending = true;
                        // A false result means the call was refused; the flag is cleared again and
                        // no completion is expected.
                        bOnlineServiceResult =
                            _onlineService.CANopenSdoWrite((byte)_uiNodeID, guid, (ushort)_uiTransmitID, (ushort)_uiReceiveID, (ushort)_uiIndex, _bySubIndex, byData, new AsyncCallback(SdoServiceFinished));
                        if (!bOnlineServiceResult)
                            _bSDORequestPending = false;
                    }

                    if (bSdoRead && !_bSDORequestPending)
                    {
                        _bSDORequestPending = true;
                        bOnlineServiceResult =
                            _onlineService.CANopenSdoRead((byte)_uiNodeID, guid, (ushort)_uiTransmitID, (ushort)_uiReceiveID, (ushort)_uiIndex, _bySubIndex, new AsyncCallback(SdoServiceFinished));
                        if (!bOnlineServiceResult)
                            _bSDORequestPending = false;
                    }

                    if (bSdoAbort && !_bSDORequestPending)
                    {
                        _bSDORequestPending = true;
                        bOnlineServiceResult =
                            _onlineService.CANopenSdoAbort((byte)_uiNodeID, guid, (ushort)_uiTransmitID, (ushort)_uiReceiveID, (ushort)_uiIndex, _bySubIndex, new AsyncCallback(SdoServiceFinished));
                        if (!bOnlineServiceResult)
                            _bSDORequestPending = false;
                    }

                    // The NMT call's return value is not used. Its answer is sent only by
                    // NmtServiceFinished.
                    if (bNmtServiceRequest)
                    {
                        _onlineService.CANopenNMTService((byte)_uiNodeID, guid, nmtRequestType, new AsyncCallback(NmtServiceFinished));
                    }

                    if (bEmergencies)
                    {
                        // Starts one emergency read. EmcyServiceFinished issues the next read each
                        // time while subscribed.
                        _onlineService.CANopenEmergency((byte)_uiNodeID, guid, (ushort)_uiEmcyId, new AsyncCallback(EmcyServiceFinished));
                        _bEmcySubscripted = true;
                    }

                    if (bEmergenciesEnd)
                    {
                        // Unsubscribing only clears the flag. A read still pending completes but
                        // neither reports nor issues another read.
                        _bEmcySubscripted = false;
                    }
                }
                catch (System.SystemException ex)
                { 
                    // The message is kept so that an error frame can be sent below.
                    bOnlineServiceResult = false;
                    error = ex.Message;
                }

                // bOnlineServiceResult is assigned only by the SDO calls above, so this answer
                // goes out only when an SDO call in the same frame was accepted.
                if ((bOnlineServiceResult && (bEmergencies || bEmergenciesEnd)))
                {
                    try
                    {
                        StringWriter stringWriter = new StringWriter();
                        XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                        xmlWriter.Formatting = Formatting.Indented;
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("FDT");
                        xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                        xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                        if (bEmergencies)
                        {
                            xmlWriter.WriteStartElement("SubscribeResponse");
                            xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                            xmlWriter.WriteEndElement();
                        }

                        if (bEmergenciesEnd)
                        {
                            xmlWriter.WriteStartElement("UnsubscribeResponse");
                            xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                            xmlWriter.WriteEndElement();
                        }

                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();

                        string frame = stringWriter.ToString();
                        // Sent under the invoke ID as received, while the completion handlers send
                        // an upper-cased GUID string.
                        _callback.TransactionResponse(stInvokeID, frame);
                    }
                    catch
                    {
                        // A failure here skips the error answer below, and the finally block still
                        // clears _bPending.
                        return;
                    }
                }

                // An error frame goes out only for a caught exception with a message. A refused
                // call without an exception sends nothing here.
                if (!bOnlineServiceResult && error != string.Empty)
                {
                    // Not a slave timeout, so the frame says timeout only if the message equals
                    // the no-connection text.
                    RespondErrorAndSetDtmsOffline(error, false);
                }
            }
            finally
            {
                // Runs on every exit, including the early return and uncaught exceptions.
                _bPending = false;
            }
        }

        /// <summary>
        /// This method is called by the Device Software and passes the AbortFdtProtocol Frame.
        /// Implements the interface method of IFdtComService.
        /// </summary>
        /// <param name="fieldbusFrame">Fieldbus Frame for Fieldbus-specific connection.</param>
        public void Abort(string fieldbusFrame)
        {
        }

        /// <summary>
        /// Sends the client a CommunicationError frame with the error text as its tag, under the
        /// last invoke ID. For the no-connection error it also sets the DTMs of the bus's top-level
        /// device offline. That step sits in the finally block, so it runs even when building or
        /// sending the frame fails.
        /// </summary>
        private void RespondErrorAndSetDtmsOffline(string stError, bool bSlaveTimeout)
        {
            try
            { 
                StringWriter stringWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                xmlWriter.Formatting = Formatting.Indented;
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement("FDT");
                xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                xmlWriter.WriteStartElement("fdt:CommunicationError");
                // "timeout" is used for slave timeouts and for the no-connection text; every other
                // error is reported as "notSupportedFeature".
                if (bSlaveTimeout || stError == Strings.Error_NoConnection)
                    xmlWriter.WriteAttributeString("communicationError", "timeout");
                else
                    xmlWriter.WriteAttributeString("communicationError", "notSupportedFeature");
                xmlWriter.WriteAttributeString("tag", stError);
                xmlWriter.WriteEndElement();

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();

                string frame = stringWriter.ToString();
                // Uses _stInvokeID rather than the reference from the completed service.
                _callback.TransactionResponse(_stInvokeID, frame);
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // in case we have a connection loss, we set all DTMs to Offline
                if (stError == Strings.Error_NoConnection && APEnvironment.FdtIntegrationOrNull != null)
                {
                    // The DTMs are set offline for the root object of the project tree that
                    // contains the bus device, not for the bus device itself.
                    Guid guidTopLevelDeviceObject = GetTopLevelDeviceObjectGuid(_CANBusDevice.MetaObject.ProjectHandle, _CANBusDevice.MetaObject.ObjectGuid);
                    if (guidTopLevelDeviceObject != Guid.Empty)
                        ((IFdtIntegration2)APEnvironment.FdtIntegrationOrNull).SetDtmOffline(_CANBusDevice.MetaObject.ProjectHandle, guidTopLevelDeviceObject);
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain from objectGuid until an object has no parent GUID and returns
        /// that object. For bus, then controller, then root, it returns the root. A missing stub or
        /// any exception gives Guid.Empty, and the caller then skips setting DTMs offline.
        /// </summary>
        private Guid GetTopLevelDeviceObjectGuid(int nProjectHandle, Guid objectGuid)
        {
            try
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (stub != null)
                {
                    while (stub != null)
                    {
                        if (stub.ParentObjectGuid == Guid.Empty)
                        {
                            return stub.ObjectGuid;
                        }
                        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid);
                    }
                }
                
            }
            catch
            {
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Completion callback for NMT requests. Four framework failure results are turned into
        /// error frames. Success sends an NMTResponse, and any other result, or a null result,
        /// sends nothing.
        /// </summary>
        public void NmtServiceFinished(IAsyncResult result)
        {
            bool bSuccess = false;
            // Fallback invoke ID; it throws if _stInvokeID is not GUID text.
            Guid guidInvokeId = new Guid(_stInvokeID);

            if (result != null)
            {
                IFdtService service = result.AsyncState as IFdtService;
                if (service != null)
                {
                    // The service's reference number replaces the fallback, so the answer matches
                    // the request that finished.
                    guidInvokeId = service.ReferenceNumber;
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.FdtFrameWorkNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.DeviceDriverBusy)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackBlocked)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.Success)
                    {
                        bSuccess = true;
                    }
                }
            }

            try
            {
                if (bSuccess)
                {
                    StringWriter stringWriter = new StringWriter();
                    XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                    xmlWriter.Formatting = Formatting.Indented;
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("FDT");
                    xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                    xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                    xmlWriter.WriteStartElement("NMTResponse");
                    xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();

                    string frame = stringWriter.ToString();
                    // Default GUID format in upper case, e.g. "0A1B2C3D-...".
                    string invokeId = guidInvokeId.ToString().ToUpperInvariant();

                    _callback.TransactionResponse(invokeId, frame);
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Completion callback for SDO upload, download and abort. It clears the pending flag
        /// first, so that error paths also unblock the next transaction. Then, according to the
        /// returned command, it sends a download or upload answer, reports an abort to the client,
        /// or sends an error frame.
        /// </summary>
        public void SdoServiceFinished(IAsyncResult result)
        {
            bool bSuccess = false;
            Guid guidInvokeId = new Guid(_stInvokeID);
            byte[] byData = new byte[0];
            _bSDORequestPending = false;

            CANopenSDOCommands objCommand = CANopenSDOCommands.SDOERROR;

            // A null result keeps command SDOERROR, which leads below to the no-connection error
            // and to the DTMs being set offline.
            if (result == null) // it seems that we don't receive an answer => timeout
            {
                bSuccess = true;
            }
            else
            {
                IFdtService service = result.AsyncState as IFdtService;
                if (service != null)
                {
                    guidInvokeId = service.ReferenceNumber;
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.FdtFrameWorkNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.DeviceDriverBusy)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackBlocked)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
                        return;
                    }
                    // Results other than the listed failures and Success leave bSuccess false, and
                    // nothing is sent.
                    if (service.ServiceResult == FdtServiceResults.Success)
                    {
                        bSuccess = true;
                        // The command and data come from the finished SDO service; null data keeps
                        // the empty array.
                        CANopenSDOService sdoService = service.FieldbusService as CANopenSDOService;
                        if (sdoService != null)
                        {
                            objCommand = sdoService.sdoCommand;
                            if (sdoService.byData != null)
                                byData = sdoService.byData;
                        }
                    }
                }
            }

            try
            {
                if (bSuccess)
                {
                    // An abort answer goes to the client as TransactionAbort with the
                    // communication reference instead of a frame.
                    if (objCommand != CANopenSDOCommands.SDOABORTRESPONSE)
                    {
                        StringWriter stringWriter = new StringWriter();
                        XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                        xmlWriter.Formatting = Formatting.Indented;
                        xmlWriter.WriteStartDocument();
                        xmlWriter.WriteStartElement("FDT");
                        xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                        xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                        if (objCommand == CANopenSDOCommands.SDOWRITERESPONSE)
                        {
                            xmlWriter.WriteStartElement("SDODownloadResponse");
                            xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                            xmlWriter.WriteEndElement();
                        }

                        if (objCommand == CANopenSDOCommands.SDOREADRESPONSE)
                        {
                            xmlWriter.WriteStartElement("SDOUploadResponse");
                            xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                            xmlWriter.WriteStartElement("fdt:CommunicationData");
                            // The read bytes are sent as BinHex text inside CommunicationData.
                            xmlWriter.WriteAttributeString("byteArray", ConvertHelper.ToBinHexString(byData));
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteEndElement();
                        }
                                                
                        // The error bytes are combined with the last byte as most significant. For
                        // {0x00,0x00,0x04,0x05} the loop gives 0x05, then 0x504, 0x50400 and
                        // finally 0x5040000. Beyond eight bytes the shifts drop the higher ones,
                        // leaving bytes 0 to 7.
                        if (objCommand == CANopenSDOCommands.SDOERROR)
                        {
                            UInt64 uiErrorVal = 0;
                            if (result != null)
                            {
                                for (int nCntr = (byData.Length - 1); nCntr>=0 ; nCntr--)
                                {
                                    uiErrorVal <<= 8;
                                    uiErrorVal += byData[nCntr];
                                }
                                // Both the protocol timeout code and zero are reported as a slave
                                // timeout, which gives a "timeout" frame.
                                if (uiErrorVal == CANConstants.SDO_PROTOCOL_TIMEOUT || uiErrorVal == 0)
                                    RespondErrorAndSetDtmsOffline(string.Format(Strings.Error_SDOErrorTimeout, uiErrorVal.ToString("X")), true);
                                else
                                    RespondErrorAndSetDtmsOffline(string.Format(Strings.Error_SDOError, uiErrorVal.ToString("X")), false);
                            }
                            else
                                RespondErrorAndSetDtmsOffline(Strings.Error_NoConnection, false);
                                
                            // The partly written response frame is dropped; only the error frame
                            // goes out.
                            return;
                        }

                        // Reached only for the write and read answers; any other command gives an
                        // FDT element with no child.
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndDocument();

                        string frame = stringWriter.ToString();
                        string invokeId = guidInvokeId.ToString().ToUpperInvariant();

                        _callback.TransactionResponse(invokeId, frame);
                    }
                    else
                    {
                        _callback.TransactionAbort(_guidCommunicationReference.ToString());
                    }
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Completion callback for emergency reads. While subscribed, a successful read is sent to
        /// the client as an EMCYWrite frame and a new read is issued, so reads keep looping until
        /// _bEmcySubscripted is cleared. Three failure results send an error frame and still issue
        /// the next read; a blocked stack sends an error frame and stops the loop.
        /// </summary>
        public void EmcyServiceFinished(IAsyncResult result)
        {
            ushort uiEmergencyErrorCode;
            byte byErrorRegister;
            byte[] abyManufacturerSpecificErrorCode;
            // Fallback reference; it throws if _stInvokeID is not GUID text.
            Guid guidInvokeId = new Guid(_stInvokeID);

                IFdtService service = result.AsyncState as IFdtService;

                // With no subscription, nothing is reported and, by the check at the end, no
                // further read is issued.
                if (service != null && _bEmcySubscripted)
                {
                    guidInvokeId = service.ReferenceNumber;
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_Unkown_service, false);
                    }
                    else if (service.ServiceResult == FdtServiceResults.FdtFrameWorkNotInstalled)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_NoLicense, false);
                    }
                    else if (service.ServiceResult == FdtServiceResults.DeviceDriverBusy)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Busy, false);
                    }
                    // Only this failure returns early, so the three failures above still reach the
                    // re-arm step.
                    if (service.ServiceResult == FdtServiceResults.FieldbusStackBlocked)
                    {
                        RespondErrorAndSetDtmsOffline(Strings.Error_FDT_Blocked, false);
                        return;
                    }
                    if (service.ServiceResult == FdtServiceResults.Success)
                    {
                        CANopenEmergencyReadService emcyService = service.FieldbusService as CANopenEmergencyReadService;

                        if (emcyService != null)
                        {
                            uiEmergencyErrorCode = emcyService.uiEmergencyErrorCode;
                            byErrorRegister = emcyService.byErrorRegister;
                            abyManufacturerSpecificErrorCode = emcyService.abyManufacturerSpecificErrorCode;

                            try
                            {
                                StringWriter stringWriter = new StringWriter();
                                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

                                xmlWriter.Formatting = Formatting.Indented;
                                xmlWriter.WriteStartDocument();
                                xmlWriter.WriteStartElement("FDT");
                                xmlWriter.WriteAttributeString("xmlns", "x-schema:FDTCANopenCommunicationSchema.xml");
                                xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");

                                xmlWriter.WriteStartElement("EMCYWrite");
                                xmlWriter.WriteAttributeString("communicationReference", _guidCommunicationReference.ToString());
                                // The error code and error register are written as decimal text;
                                // the manufacturer-specific bytes are written as BinHex.
                                xmlWriter.WriteAttributeString("emergencyErrorCode", uiEmergencyErrorCode.ToString());
                                xmlWriter.WriteAttributeString("errorRegister", byErrorRegister.ToString());
                                xmlWriter.WriteAttributeString("manufacturerSpecificErrorCode", ConvertHelper.ToBinHexString(abyManufacturerSpecificErrorCode));
                                xmlWriter.WriteEndElement();

                                xmlWriter.WriteEndElement();
                                xmlWriter.WriteEndDocument();

                                string frame = stringWriter.ToString();
                                string invokeId = guidInvokeId.ToString().ToUpperInvariant();

                                _callback.TransactionResponse(invokeId, frame);
                            }
                            catch
                            {
                                // A failure while building or sending returns before the re-arm,
                                // which ends the read loop.
                                return;
                            }
                        }
                    }
                }

            // The next read uses the reference of the finished service, so every read in the loop
            // keeps the same invoke ID.
            if (_bEmcySubscripted)
                _onlineService.CANopenEmergency((byte)_uiNodeID, guidInvokeId, (ushort)_uiEmcyId, new AsyncCallback(EmcyServiceFinished));
        }

        #endregion
    }
}
