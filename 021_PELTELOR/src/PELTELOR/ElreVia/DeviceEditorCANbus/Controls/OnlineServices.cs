/*
 * A Windows Forms control that sends CANopen NMT commands and SDO read and write requests to the
 * slave node of the edited device, and shows the replies. The constructor resolves the CAN bus
 * master, the online device of the master's topmost ancestor and the network ID once. Each button
 * handler then checks bus access, creates a single CANopenOnlineService on first use, connects and
 * sends an asynchronous request with SdoServiceFinished as its callback. That callback moves to
 * the primary thread and writes the outcome into the read-only result box. The value and
 * bit-length controls keep each other's ranges in step, and an open connection is released when
 * the window handle is destroyed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.FdtCommunicationManager;
using FdtCommunicationManager = PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls{
  /// <summary>
  /// the control for the CANopen Online Services
  /// </summary>
  public class OnlineServices : UserControl{
    /// <summary>
    /// Constructor for this class
    /// </summary>
    /// <param name="editor">the editor where the controls for the statuspage (OnlineServices control) will be added</param>
    public OnlineServices(CANopenStatusPageAdditionalControl editor){
      _editor = editor;
      InitializeComponent();
      //erst mal den Master holen (vom ConnectorEditorFrame aus):
      IDeviceObject device = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
      //Zur Sicherheit noch mal alle Defaults laden falls mit Alt-Projekten gearbeitet wird.
      CheckCANbusSettings ch = new CheckCANbusSettings();
      // The master, its online device and the network ID are fixed here for the lifetime of the
      // control, while the node ID is read again on every request.
      _master = CANHelper.GetCANBusDevice(device);
      _onlineDevice = GetOnlineDevice(_master);
      _uiNetworkID = CANopenFDTService.GetCANNetworkIdFrom(device,_master);
      IConnector connector = CANHelper.GetRemoteDeviceConnector(device);
      // The SDO channel is only folded into the network ID when the connector carries the channel
      // config length and the installed driver library is new enough. Otherwise the ID keeps the
      // default channel.
      if(connector!=null &&
        connector.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH) &&
        LibrarySupportsSecondSdoChannel(_master)) {
          uint sdoChannelToUse = GetSdoChannelToUse(connector);
          _uiNetworkID = SetSdoChannelToNetworkID(_uiNetworkID,sdoChannelToUse);
      }
    }
    
    /// <summary>
    /// Handle created-event
    /// </summary>
    /// <param name="e"></param>
    protected override void OnHandleCreated(EventArgs e){
      // These ranges match the casts in the SDO click handlers: the index must fit a ushort
      // (0..65535), the subindex a byte (0..255), and the bit length is 8, 16, 24 or 32.
      base.OnHandleCreated (e);
      _numSdoIndex.Maximum = 65535;
      _numSdoIndex.Minimum = 0;
      _numSdoIndex.Increment = 1;
      _numSdoSubIndex.Maximum = 255;
      _numSdoSubIndex.Minimum = 0;
      _numBitLength.Minimum = 8;
      _numBitLength.Maximum = 32;
      _numBitLength.Increment = 8;
    }
    
    protected override void OnHandleDestroyed(EventArgs e){
      base.OnHandleDestroyed (e);
      // Disconnect is only attempted when a connection is open, so destroying a control that never
      // sent anything touches nothing.
      if(_onlineDevice != null && _onlineDevice.IsConnected) {
        Disconnect();
      }
    }
    
    #region online methods
    /// <summary>
    /// The network ID may carry an SDO channel number in the bits above bit 5, as set by
    /// SetSdoChannelToNetworkID.
    /// </summary>
    uint _uiNetworkID;
    /// <summary>
    /// Created lazily by the first NMT or SDO request and reused for all later requests.
    /// </summary>
    CANopenOnlineService _onlineService;
    IDeviceObject _master;
    IOnlineDevice _onlineDevice;
    /// <summary>
    /// Token passed to SharedConnect and SharedDisconnect, so the shared connection opened here is
    /// released under the same identity.
    /// </summary>
    object _connectObject = new object();
    /// <summary>
    /// Records whether Connect ended with a shared connection (true) or had to fall back to an
    /// exclusive one (false).
    /// </summary>
    bool _bShared = true;

    /// <summary>
    /// get the online device of the masterdevice, 
    /// otherwise go on and try to get the root device
    /// </summary>
    /// <param name="masterDevice">the master</param>
    /// <returns>the online device</returns>
    private IOnlineDevice GetOnlineDevice(IDeviceObject masterDevice) {
      // A null master yields null. A master with no parent uses its own online device; otherwise
      // the parent chain is climbed until a stub with an empty parent GUID is reached, and that
      // root's online device is returned.
      if(masterDevice!=null) {
        if(masterDevice.MetaObject.ParentObjectGuid == Guid.Empty) {
          return APEnvironment.OnlineMgr.GetOnlineDevice(masterDevice.MetaObject.ObjectGuid);
        }else {
          IMetaObjectStub parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(masterDevice.MetaObject.ProjectHandle, 
            masterDevice.MetaObject.ParentObjectGuid);
          while(parentObject.ParentObjectGuid != Guid.Empty) {
            parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.ProjectHandle, 
              parentObject.ParentObjectGuid);
          }
          return APEnvironment.OnlineMgr.GetOnlineDevice(parentObject.ObjectGuid);
        }
      }
      return null;
    }
    
    /// <summary>
    /// Connect the Onlinedevice
    /// </summary>
    private void Connect() {
      // Does nothing if already connected. It first tries a shared connection under
      // _connectObject, and if the device is still not connected it opens an exclusive one.
      // Exceptions from either call are caught here, so the caller goes on to send its request
      // either way, and a device that is not an IOnlineDevice3 is not connected at all.
      Debug.Assert(_onlineDevice != null, "Online device for CANopen Online Service is null");
      if (_onlineDevice.IsConnected) {
        return;
      }
      IOnlineDevice3 onlineDevice3 = _onlineDevice as IOnlineDevice3;
      if (onlineDevice3 != null) {
        try {
          if (!onlineDevice3.IsConnected) {
            onlineDevice3.SharedConnect(_connectObject);
            _bShared = true;
          }
          if (!onlineDevice3.IsConnected) {
            _bShared = false;
            onlineDevice3.Connect();
          }
        }catch {
        }
      }
    }

    /// <summary>
    /// Disconnect the Onlinedevice
    /// </summary>
    private void Disconnect() {
      // When a token is present, the shared connection registered under it is released. The plain
      // Disconnect is only reached when there is no token and the connection was exclusive.
      Debug.Assert(_onlineDevice != null, "Online device for CANopen Online Service is null");
      if (!_onlineDevice.IsConnected) {
        return;
      }
      if (_connectObject != null) {
        IOnlineDevice3 onlineDevice3 = _onlineDevice as IOnlineDevice3;
        if (onlineDevice3 != null) {
          onlineDevice3.SharedDisconnect(_connectObject);
        }
      }else if (!_bShared) {
        _onlineDevice.Disconnect();
      }
    }

    #endregion online methods
    
    private IDeviceObject GetDevice{
      get{
        // Queried on every access, so it always reflects the device currently associated with the
        // editor frame.
        return _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);}
    }

    /// <summary>
    /// get the node id of the slave (from the device-objekt)
    /// </summary>
    /// <returns>the node-id</returns>
    private byte GetNodeId(){
      byte nodeId=0;
      // The node ID parameter string of the remote device connector is parsed with the language
      // model's IEC integer converter and then narrowed to a byte.
      IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
      TypeClass tc;
      object value;
      IConnector con = CANHelper.GetRemoteDeviceConnector(GetDevice);
      if(con!=null&&con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID)){
        string szNumber = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;
        if(szNumber!=null&&szNumber!=""){
          converter.GetInteger(szNumber,out value,out tc);
          // Convert.ToByte throws for values outside 0..255, and that error is passed on to the
          // caller. A missing or empty node ID yields 0.
          nodeId = Convert.ToByte(value);
        }
      }
      return nodeId;
    }

    /// <summary>
    /// Returns the SDO channel to use. 0<=result<=4.
    /// 0 if device uses only the first channel.
    /// (for example because it doesn't support a second channel).
    /// </summary>
    /// <param name="con"></param>
    /// <returns></returns>
    internal static uint GetSdoChannelToUse(IConnector con){
      // Returns the 1-based number of the first configured channel whose config byte is non-zero.
      // For example, a count of 3 with config bytes {0, 1, 0} returns 2. A missing parameter, a
      // count of 4 or more, a missing config array or all-zero bytes give 0, and conversion errors
      // are logged and also give 0.
      if(con.HostParameterSet.Contains(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH)) {
        try {
          int channelCount=0;
          byte[] sdoChannelConfigArray=null;
          channelCount = Convert.ToInt32(con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIGLENGTH).Value);
          if(channelCount < 4) {
            IParameter configParam = con.HostParameterSet.GetParameter(CANConstants.CAN_SDOCHANNEL_CONFIG);
            if(configParam!=null) {
              sdoChannelConfigArray = ConvertHelper.ConvertStringToArray(configParam.Value , channelCount);
              if(sdoChannelConfigArray!=null) {
                for(uint u=0;u<channelCount;u++) {
                  if(u<sdoChannelConfigArray.Length && sdoChannelConfigArray[u]!=0) {
                    // SDO channels starts at 1=SDOCLIENT1, 2=SDOCLIENT2 etc
                    return u+1;
                  }
                }
              }
            }
          }
        }catch(Exception exc) {
          // Catch Conversion errors silently and return default
          System.Diagnostics.Debug.WriteLine("Failed to get the SDO channel to use: " + exc.Message);
        }
      }
      return 0; //Default
    }

    internal static bool LibrarySupportsSecondSdoChannel(IDeviceObject deviceObject){
      if(deviceObject!=null) {
        IManagedLibraryRepository rep=null;
        // The lookup string combines the driver library name, a "*" version wildcard and the
        // vendor in parentheses. The repository returned through the out parameter is not used.
        string reqLib = CANConstants.REQUIREDLIB_FDT_CANOPEN_DRIVER + ", * (" + CANConstants.REQUIREDLIB_VENDOR_3S + ")";

        IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(reqLib, out rep);
        // True only when the library is found and its version is at least the required driver
        // version. Apart from its null check, the device object plays no part.
        if(lib!=null && lib.Version >= CANConstants.REQUIREDLIB_FDT_CANOPEN_DRIVER_VERSION) {
          return true;
        }
      }
      return false;
    }
    

    /// <summary>
    /// Modifies the given NetworkId to use the specified SDO channel
    /// The NetworkId will not be modified if no SDO channel is given or the NetworkId is not below 64.
    /// </summary>
    /// <param name="uiNetworkID">The NetworkId which contains the bits of the standard SDO channel 1</param>
    /// <param name="uiSdoChannelToUse">The SDO-Channel to use 0 for default and 1-4 for SDOChannel 1-4</param>
    /// <returns>NetworkId for SDO Channel to use</returns>
    internal static uint SetSdoChannelToNetworkID(uint uiNetworkID,uint uiSdoChannelToUse){
      // The base ID must fit in 6 bits (below 64), and the channel is added in the bits above
      // them. For example, ID 5 with channel 2 gives 5 + (2 << 6) = 133. Channel 0 or an ID of 64
      // or more leaves the ID unchanged.
      if(uiSdoChannelToUse>0 && uiNetworkID<(1<<6)) {
        uint networkId = uiNetworkID + (uiSdoChannelToUse << 6);  // Bitshift SDO channel id to use
        return networkId;
      }else {
        return uiNetworkID;
      }
    }

    #region buttons events and sdo methods
    /// <summary>
    /// Needs a master. Errors from node ID conversion, service creation or sending are only written
    /// to debug output, so the user sees nothing unless the callback later reports a result.
    /// </summary>
    private void SendNMTservice(CANopenNMTTypes nmtservice){
      byte nodeid;
      if (_master != null){
        try{
          nodeid = GetNodeId();
          if (_onlineService == null) {
            _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
          }
          Connect();
          _onlineService.CANopenNMTService(nodeid, System.Guid.NewGuid(), nmtservice,new System.AsyncCallback(this.SdoServiceFinished));
        }catch (System.Exception ex){
          System.Diagnostics.Debug.WriteLine(ex.Message);
        }
      }
    }
    
    /// <summary>
    /// Signature used to marshal FinishInPrimary onto the primary thread.
    /// </summary>
    public delegate void FinishInPrimaryDelegate(IAsyncResult result);

    public void SdoServiceFinished(IAsyncResult result)
    {
      // The callback may arrive on a worker thread. In that case the work is queued to the primary
      // thread with the result packed in an object array, and the early return keeps the result
      // from being processed twice.
      if (APEnvironment.FrameForm.InvokeRequired)
      {
        APEnvironment.Engine.InvokeInPrimaryThread(new FinishInPrimaryDelegate(FinishInPrimary), new object[] { result }, false);
        return;
      }

      FinishInPrimary(result);
    }

    private void FinishInPrimary(IAsyncResult result)
    {
      // A null result is reported as a missing connection. Otherwise the AsyncState must be an
      // IFdtService: the known failure results are shown as error messages, NoError is decoded,
      // and any other result writes nothing.
      if (result != null)
      {
        IFdtService fdtService = result.AsyncState as IFdtService;
        if (fdtService != null){
          if(fdtService.ServiceResult == FdtServiceResults.UnknownService){
            //unknown service
            APEnvironment.Engine.MessageService.Error(Strings.Error_Unkown_service);
          }else if(fdtService.ServiceResult == FdtServiceResults.NoLicense){
            //not licensed
            APEnvironment.Engine.MessageService.Error(Strings.Error_NoLicense);
          }else if(fdtService.ServiceResult == FdtServiceResults.ChannelBlocked){
            //channel blocked
            APEnvironment.Engine.MessageService.Error(Strings.Error_FDT_Blocked);
          }else if(fdtService.ServiceResult == FdtServiceResults.ChannelBusy){
            //channel busy
            APEnvironment.Engine.MessageService.Error(Strings.Error_FDT_Busy);
          }else if(fdtService.ServiceResult == FdtServiceResults.NoError){
            CANopenSDOService sdoService = fdtService.FieldbusService as CANopenSDOService;
            if (sdoService != null){
              // Replies of up to 4 bytes are assembled little-endian by walking from the last byte
              // to the first. For example, bytes {0x34, 0x12} give 0x1234 and display "4660=
              // 16#1234". Longer replies are shown as a hex string.
              if (sdoService.sdoCommand == CANopenSDOCommands.SDOREADRESPONSE && sdoService.byData.Length != 0){
                if (sdoService.byData.Length<=4){
                  ulong val=0;
                  for(int i=sdoService.byData.Length-1;i>=0;i--){
                    val<<=8;
                    val|=sdoService.byData[i];
                  }
                  _tbSDOResult.Text = val.ToString() + "= 16#" + val.ToString("X");
                }else{
                  //else display Result as BinString
                  _tbSDOResult.Text = ConvertHelper.ToBinHexString(sdoService.byData);
                }
              }
              if (sdoService.sdoCommand == CANopenSDOCommands.SDOWRITERESPONSE){
                _tbSDOResult.Text = Strings.Error_SDOWrite_OK;
              }
              // The SDO abort code is assembled little-endian in the same way. Missing or empty
              // data leaves it at 0, which, like the protocol timeout code, gets the timeout
              // message; any other code gets the generic error text with the code in hex.
              if (sdoService.sdoCommand == CANopenSDOCommands.SDOERROR){
                ulong val=0;
                if (sdoService.byData!=null && sdoService.byData.Length!=0){
                  for(int i=sdoService.byData.Length-1;i>=0;i--){
                    val<<=8;
                    val|=sdoService.byData[i];
                  }
                }
                if (val==CANConstants.SDO_PROTOCOL_TIMEOUT || val==0){
                  _tbSDOResult.Text = String.Format(Strings.Error_SDOErrorTimeout,val.ToString("X"));
                }else{
                  /// for all other errors just show the string and additonal data.
                  _tbSDOResult.Text = String.Format(Strings.Error_SDOError,val.ToString("X"));
                }
              }
            }
          }
        }
      }else{
        _tbSDOResult.Text = Strings.Error_NoConnection;
      }
    }

    /// <summary>
    /// Is the access to bus allowed.
    /// If yes CAN_DEVICE_EXPERTSETTINGS = true and the device DTM is not online, scanning, reading or writing
    /// </summary>
    /// <returns>returns true, if access is allowed</returns>
    private bool IsOnlineBusAccessAllowed() {
      // Reads the device object from the object manager and uses only the first child connector
      // whose module type is a remote device. Access needs the expert-settings parameter to be
      // present and parse as true. A null device returns false without a message.
      bool bResult=false;
      try {
        IDeviceObject dev = CANHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(_editor.ConnectorEditorFrame.Editor.ProjectHandle,_editor.ConnectorEditorFrame.Editor.ObjectGuid));
        if(dev!=null) {
          foreach(IConnector connector in dev.Connectors) {
            if(connector.ConnectorRole==ConnectorRole.Child && connector.ModuleType==CANConstants.REMOTE_DEVICE) {
              if(!connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_EXPERTSETTINGS)) {
                //Not Expert Mode Zugriff
                break;
              }

              string szValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EXPERTSETTINGS).Value;
              if(String.IsNullOrEmpty(szValue) || Boolean.TryParse(szValue, out bResult)==false) {
                bResult = false;
                break;
              }
              break;
            }
          }

          if(bResult)
          {
            // With expert mode on, access is still refused while the device's DTM is enabled and
            // in one of the five listed busy states. In that case the reason is written to the
            // result box.
            IFdtIntegration4 fdtIntegration = APEnvironment.FdtIntegrationOrNull;
            if(fdtIntegration != null && fdtIntegration.IsObjectDtmEnabled(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid))
            {
              //Zugriff auf Bus nur möglich, wenn DTM offline ist (Line, Scan, ScanLine)
              string szState = fdtIntegration.GetDtmStateString(dev.MetaObject.ProjectHandle, dev.MetaObject.ObjectGuid);
              if(szState == DtmState.DtmIsContinously.ToString()
                  || szState == DtmState.DtmIsScaning.ToString()
                  || szState == DtmState.DtmIsSingleScaning.ToString()
                  || szState == DtmState.DtmIsWriting.ToString()
                  || szState == DtmState.DtmIsReading.ToString())
              {
                //no bus access with running DTM
                _tbSDOResult.Text = Strings.ErrorOnlineServicesNotPossibleDtmIsOnline;
                bResult = false;
              }
            }
          }else { //Not Expert Mode Zugriff
            _tbSDOResult.Text = Strings.ErrorOnlineServicesNotPossibleNoExpertMode;
          }
        }
      } catch (Exception){
      }
      return bResult;
    }

    /// <summary>
    /// Each NMT button repeats the bus-access check on every click, since expert mode or the DTM
    /// state may change while the control is open.
    /// </summary>
    private void _btStart_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        SendNMTservice(CANopenNMTTypes.STARTNODE);
      }
    }
    
    private void _btStop_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        SendNMTservice(CANopenNMTTypes.STOPNODE);
      }
    }
    
    private void _btPreOp_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        SendNMTservice(CANopenNMTTypes.ENTERPREOPERATIONAL);
      }
    }

    private void _btResetNode_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        SendNMTservice(CANopenNMTTypes.RESETNODE);
      }
    }
    
    private void _btResetCom_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        SendNMTservice(CANopenNMTTypes.RESETCOMMUNICATION);
      }
    }

    private void _btReadSdo_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        // The result box is cleared before sending, so a stale reply is not mistaken for the
        // answer to this request.
        _tbSDOResult.Text = string.Empty;
        try {
          // These casts cannot overflow, because OnHandleCreated bounds the index and subindex
          // controls to the ushort and byte ranges.
          ushort index = (ushort)_numSdoIndex.Value;
          byte subindex = (byte)_numSdoSubIndex.Value;
          byte nodeid = GetNodeId();
          if(_master != null) {
            if(_onlineService == null) {
              _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
            }
            if(_onlineService != null) {
              try {
                Connect();
                _onlineService.CANopenSdoRead(nodeid, System.Guid.NewGuid(), 0, 0, index, subindex, new System.AsyncCallback(this.SdoServiceFinished));
              }catch(SystemException ex) {
                // System exceptions from connecting or sending are shown to the user; any other
                // exception is dropped.
                APEnvironment.Engine.MessageService.Error(ex.Message);
              }catch(Exception) {
              }
            }
          }
        }catch(Exception) {
        }
      }
    }

    private void _btWriteSdo_Click(object sender, EventArgs e) {
      if(IsOnlineBusAccessAllowed()) {
        _tbSDOResult.Text = string.Empty;
        try {
          ushort index = (ushort)_numSdoIndex.Value;
          byte subindex = (byte)_numSdoSubIndex.Value;
          //byte bitlength ermitteln: 
          byte bitlength = (byte)(_numBitLength.Value / 8);
          byte[] data = new byte[bitlength];
          uint value = (uint)_numSdoDataHex.Value;
          for(int i = 0; i < bitlength; i++) {
            data[i] = (byte)(value & 0xFF);
            value >>= 8;
          }
          byte nodeid = GetNodeId();
          if(_master != null) {
            if(_onlineService == null) {
              _onlineService = new CANopenOnlineService(_master, _uiNetworkID, _onlineDevice);
            }
            if(_onlineService != null) {
              try {
                Connect();
                _onlineService.CANopenSdoWrite(nodeid, Guid.NewGuid(), 0, 0, index, subindex, data, new AsyncCallback(this.SdoServiceFinished));
              } catch(SystemException ex) {
                APEnvironment.Engine.MessageService.Error(ex.Message);
              }catch(Exception) {
              }
            }
          }
        }catch(Exception) {
        }
      }
    }

    /// <summary>
    /// Synchronisiert numSdoDataDec mit numSdoDataHex
    /// Die Parameter werden in updown-Felder weitergereicht. Es wird keine Überprüfung auf Gültigkeit der Werte vorgenommen.
    /// </summary>
    private void _numSdoDataDec_ValueChanged(object sender, EventArgs e) {
      // Setting the hex control raises its own ValueChanged handler, which then finds both values
      // equal and stops, so the update happens once in each direction.
      if(_numSdoDataDec.Value != _numSdoDataHex.Value) {
        _numSdoDataHex.Value = _numSdoDataDec.Value;
      }
    }

    /// <summary>
    /// Synchronisiert numSdoDataHex mit numSdoDataDec.
    /// Die Parameter werden in updown-Felder weitergereicht. Es wird keine Überprüfung auf Gültigkeit der Werte vorgenommen.
    /// </summary>
    private void _numSdoDataHex_ValueChanged(object sender, EventArgs e) {
      if(_numSdoDataDec.Value != _numSdoDataHex.Value) {
        _numSdoDataDec.Value = _numSdoDataHex.Value;
      }
    }

    /// <summary>
    /// Bei Änderung der Bitlänge müssen die Min und Max Werte der darunter liegenden Felder angepasst werden
    /// </summary>
    private void _numBitLength_ValueChanged(object sender, EventArgs e) {
      // The value is clamped to 8..32 and rounded down to a multiple of 8, and a mask of that many
      // low bits becomes the maximum of both data controls. For example, 16 gives 0xFFFF = 65535,
      // and 32 shifts by 0, giving 0xFFFFFFFF. Writing the rounded value back raises this handler
      // again, and that second pass computes the same result.
      byte iBitlength = (byte)_numBitLength.Value;
      if(iBitlength < 8)
        iBitlength = 8;
      if(iBitlength > 32)
        iBitlength = 32;

      iBitlength = (byte)(iBitlength/8*8);
      uint mask = (uint)(0xFFFFFFFF >> (32 - iBitlength));

      _numSdoDataHex.Maximum = (decimal)mask;
      _numSdoDataHex.Minimum = 0;
      _numSdoDataHex.Increment = 256;
      _numSdoDataDec.Maximum = (decimal)mask;
      _numSdoDataDec.Minimum = 0;
      _numSdoDataDec.Increment = 100;
      _numBitLength.Value = (decimal)iBitlength;
    }

    // Label Content may have been set to ErrorOnlineServicesNotPossibleNoExpertMode so we must reset it
    private void OnVisibleChanged(object sender, EventArgs e)
    {
      // Only the expert-mode message is cleared, so a real SDO result or the DTM-busy message
      // stays visible.
      if (_tbSDOResult.Text == Strings.ErrorOnlineServicesNotPossibleNoExpertMode) {
        _tbSDOResult.Text = string.Empty;
      }
      // The editor is saved before the check, and the check reads the device object from the
      // object manager rather than from the editor.
      APEnvironment.Engine.EditorManager.SaveEditor(((PELTELOR.ElreVia.Core.Views.IEditorView)_editor.ConnectorEditorFrame).Editor, true);

      UpdateControlStates(IsOnlineBusAccessAllowed());
    }

    /// <summary>
    /// One flag drives every input, button and the result box, so when access is denied the user
    /// can only read the message.
    /// </summary>
    private void UpdateControlStates(bool bEnabled)
    {
      _numBitLength.Enabled = bEnabled;
      _numSdoDataDec.Enabled = bEnabled;
      _numSdoDataHex.Enabled = bEnabled;
      _numSdoSubIndex.Enabled = bEnabled;
      _numSdoIndex.Enabled = bEnabled;
      _btPreOp.Enabled = bEnabled;
      _btReadSdo.Enabled = bEnabled;
      _btResetCom.Enabled = bEnabled;
      _btResetNode.Enabled = bEnabled;
      _btStart.Enabled = bEnabled;
      _btStop.Enabled = bEnabled;
      _btWriteSdo.Enabled = bEnabled;
      _tbSDOResult.Enabled = bEnabled;
    }
    #endregion buttons
    /// <summary>
    /// Supplies the connector editor frame, which provides the associated device, the project
    /// handle and object GUID for the access check, and the editor to save.
    /// </summary>
    private CANopenStatusPageAdditionalControl _editor;

    #region designer
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Button _btStart;
    private System.Windows.Forms.Button _btStop;
    private System.Windows.Forms.Button _btPreOp;
    private System.Windows.Forms.Button _btResetNode;
    private System.Windows.Forms.Button _btResetCom;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Button _btReadSdo;
    private System.Windows.Forms.Button _btWriteSdo;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label1;
    private NumericalHexControl _numSdoSubIndex;
    private NumericalHexControl _numSdoIndex;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox _tbSDOResult;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.NumericUpDown _numSdoDataDec;
    private System.Windows.Forms.Panel panel1;
    private NumericalHexControl _numSdoDataHex;
    private System.Windows.Forms.Label label9;
    private NumericalHexControl _numBitLength;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed</param>
    protected override void Dispose(bool disposing){
      if(disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. Besides placing controls, it wires the button Click events, the
    /// ValueChanged events of the bit-length and both data controls, and VisibleChanged, which
    /// connect the UI to the handlers above. It also gives the index control its starting value of
    /// 4096.
    /// </summary>
    private void InitializeComponent(){
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineServices));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this._btResetCom = new System.Windows.Forms.Button();
      this._btResetNode = new System.Windows.Forms.Button();
      this._btPreOp = new System.Windows.Forms.Button();
      this._btStop = new System.Windows.Forms.Button();
      this._btStart = new System.Windows.Forms.Button();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.label9 = new System.Windows.Forms.Label();
      this._numBitLength = new NumericalHexControl();
      this._numSdoDataHex = new NumericalHexControl();
      this.label8 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this._numSdoDataDec = new System.Windows.Forms.NumericUpDown();
      this.label3 = new System.Windows.Forms.Label();
      this._tbSDOResult = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this._numSdoSubIndex = new NumericalHexControl();
      this._numSdoIndex = new NumericalHexControl();
      this._btReadSdo = new System.Windows.Forms.Button();
      this._btWriteSdo = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.groupBox1.SuspendLayout();
      this.groupBox3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numBitLength)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoDataHex)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoDataDec)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoSubIndex)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoIndex)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this._btResetCom);
      this.groupBox1.Controls.Add(this._btResetNode);
      this.groupBox1.Controls.Add(this._btPreOp);
      this.groupBox1.Controls.Add(this._btStop);
      this.groupBox1.Controls.Add(this._btStart);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // _btResetCom
      // 
      resources.ApplyResources(this._btResetCom, "_btResetCom");
      this._btResetCom.Name = "_btResetCom";
      this._btResetCom.UseVisualStyleBackColor = true;
      this._btResetCom.Click += new System.EventHandler(this._btResetCom_Click);
      // 
      // _btResetNode
      // 
      resources.ApplyResources(this._btResetNode, "_btResetNode");
      this._btResetNode.Name = "_btResetNode";
      this._btResetNode.UseVisualStyleBackColor = true;
      this._btResetNode.Click += new System.EventHandler(this._btResetNode_Click);
      // 
      // _btPreOp
      // 
      resources.ApplyResources(this._btPreOp, "_btPreOp");
      this._btPreOp.Name = "_btPreOp";
      this._btPreOp.UseVisualStyleBackColor = true;
      this._btPreOp.Click += new System.EventHandler(this._btPreOp_Click);
      // 
      // _btStop
      // 
      resources.ApplyResources(this._btStop, "_btStop");
      this._btStop.Name = "_btStop";
      this._btStop.UseVisualStyleBackColor = true;
      this._btStop.Click += new System.EventHandler(this._btStop_Click);
      // 
      // _btStart
      // 
      resources.ApplyResources(this._btStart, "_btStart");
      this._btStart.Name = "_btStart";
      this._btStart.UseVisualStyleBackColor = true;
      this._btStart.Click += new System.EventHandler(this._btStart_Click);
      // 
      // groupBox3
      // 
      resources.ApplyResources(this.groupBox3, "groupBox3");
      this.groupBox3.Controls.Add(this.label9);
      this.groupBox3.Controls.Add(this._numBitLength);
      this.groupBox3.Controls.Add(this._numSdoDataHex);
      this.groupBox3.Controls.Add(this.label8);
      this.groupBox3.Controls.Add(this.label7);
      this.groupBox3.Controls.Add(this._numSdoDataDec);
      this.groupBox3.Controls.Add(this.label3);
      this.groupBox3.Controls.Add(this._tbSDOResult);
      this.groupBox3.Controls.Add(this.label2);
      this.groupBox3.Controls.Add(this.label1);
      this.groupBox3.Controls.Add(this._numSdoSubIndex);
      this.groupBox3.Controls.Add(this._numSdoIndex);
      this.groupBox3.Controls.Add(this._btReadSdo);
      this.groupBox3.Controls.Add(this._btWriteSdo);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.TabStop = false;
      // 
      // label9
      // 
      resources.ApplyResources(this.label9, "label9");
      this.label9.Name = "label9";
      // 
      // _numBitLength
      // 
      resources.ApplyResources(this._numBitLength, "_numBitLength");
      this._numBitLength.Name = "_numBitLength";
      this._numBitLength.ValueChanged += new System.EventHandler(this._numBitLength_ValueChanged);
      // 
      // _numSdoDataHex
      // 
      this._numSdoDataHex.Hexadecimal = true;
      resources.ApplyResources(this._numSdoDataHex, "_numSdoDataHex");
      this._numSdoDataHex.Name = "_numSdoDataHex";
      this._numSdoDataHex.ValueChanged += new System.EventHandler(this._numSdoDataHex_ValueChanged);
      // 
      // label8
      // 
      resources.ApplyResources(this.label8, "label8");
      this.label8.Name = "label8";
      // 
      // label7
      // 
      resources.ApplyResources(this.label7, "label7");
      this.label7.Name = "label7";
      // 
      // _numSdoDataDec
      // 
      resources.ApplyResources(this._numSdoDataDec, "_numSdoDataDec");
      this._numSdoDataDec.Name = "_numSdoDataDec";
      this._numSdoDataDec.ValueChanged += new System.EventHandler(this._numSdoDataDec_ValueChanged);
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // _tbSDOResult
      // 
      resources.ApplyResources(this._tbSDOResult, "_tbSDOResult");
      this._tbSDOResult.Name = "_tbSDOResult";
      this._tbSDOResult.ReadOnly = true;
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // _numSdoSubIndex
      // 
      this._numSdoSubIndex.Hexadecimal = true;
      resources.ApplyResources(this._numSdoSubIndex, "_numSdoSubIndex");
      this._numSdoSubIndex.Name = "_numSdoSubIndex";
      // 
      // _numSdoIndex
      // 
      this._numSdoIndex.Hexadecimal = true;
      resources.ApplyResources(this._numSdoIndex, "_numSdoIndex");
      this._numSdoIndex.Name = "_numSdoIndex";
      this._numSdoIndex.Value = new decimal(new int[] {4096, 0, 0, 0});
      // 
      // _btReadSdo
      // 
      resources.ApplyResources(this._btReadSdo, "_btReadSdo");
      this._btReadSdo.Name = "_btReadSdo";
      this._btReadSdo.UseVisualStyleBackColor = true;
      this._btReadSdo.Click += new System.EventHandler(this._btReadSdo_Click);
      // 
      // _btWriteSdo
      // 
      resources.ApplyResources(this._btWriteSdo, "_btWriteSdo");
      this._btWriteSdo.Name = "_btWriteSdo";
      this._btWriteSdo.UseVisualStyleBackColor = true;
      this._btWriteSdo.Click += new System.EventHandler(this._btWriteSdo_Click);
      // 
      // panel1
      // 
      this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panel1.Controls.Add(this.groupBox1);
      this.panel1.Controls.Add(this.groupBox3);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // OnlineServices
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.panel1);
      this.Name = "OnlineServices";
      this.VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
      this.groupBox1.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numBitLength)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoDataHex)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoDataDec)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoSubIndex)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._numSdoIndex)).EndInit();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion designer
  }
}
