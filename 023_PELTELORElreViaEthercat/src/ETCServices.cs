/*
 * Sends EtherCAT online services, such as setting a slave's alias address or an operation mode, to
 * a slave behind a master device and processes the replies. SendETCService resolves the root
 * device above the master, computes the master's instance number and gets the online device of
 * that root. SendAsyncService connects, picks the service group from the referenced IoDrvEtherCAT
 * library version and writes a header tag and an optional data tag. EtcCallback parses the reply
 * and passes matching data to the reader callback. A polling reply makes it resend after a short
 * timer, which refreshes StartTime and animates the progress bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PlugIns;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat
{
  public class ETCServices : DeviceEditorEthercat.IETCServices
  {
    /// <summary>
    /// Token that identifies this instance's shared connection; SharedConnect and SharedDisconnect
    /// must receive the same object.
    /// </summary>
    private Object _ConnectObject = new Object();
    private Guid _masterGuid = Guid.Empty;
    private Guid _slaveGuid = Guid.Empty;
    private IOnlineDevice _onlineDevice = null;
    /// <summary>
    /// Set when the connection was made through SharedConnect, so CloseService releases it with
    /// SharedDisconnect instead of a plain Disconnect.
    /// </summary>
    private bool _bSharedConnect = false;
    private ushort _uiSlaveAddress = 0;
    private ProgressBar _progress = null;
    private DeviceEditorEthercat.EtherCATProgressCallback _callback = null;
    private DateTime _startTime;

    public Guid MasterGuid
    {
      get { return _masterGuid; }
      set { _masterGuid = value; }
    }
    public Guid SlaveGuid
    {
      get { return _slaveGuid; }
      set { _slaveGuid = value; }
    }
    public ushort SlaveAddress
    {
      get { return _uiSlaveAddress; }
      set { _uiSlaveAddress = value; }
    }

    public IOnlineDevice OnlineDevice
    {
      get { return _onlineDevice; }
      set { _onlineDevice = value; }
    }
    public DeviceEditorEthercat.EtherCATProgressCallback ProgressCallback
    {
      get { return _callback; }
      set { _callback = value; }
    }
    /// <summary>
    /// Refreshed on each send and resend, and whenever a reply arrives without the reader callback
    /// reporting completion.
    /// </summary>
    public DateTime StartTime
    {
      get { return _startTime; }
    }
    internal ProgressBar ProgressBar
    {
      get { return _progress; }
      set { _progress = value; }
    }

    /// <summary>
    /// Walks ParentObjectGuid links upward from the master until a stub without a parent is found,
    /// and returns that top-level device (the root that owns the online connection). Returns null
    /// when there is no primary project.
    /// </summary>
    IMetaObjectStub GetHost()
    {
      IProject project = APEnvironment.Engine.Projects.PrimaryProject;
      if (project != null)
      {
        int projecthandle = project.Handle;
        IMetaObjectStub master = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, _masterGuid);
        while (master.ParentObjectGuid != Guid.Empty)
          master = APEnvironment.ObjectMgr.GetMetaObjectStub(projecthandle, master.ParentObjectGuid);
        return master;
      }
      return null;
    }
    /// <summary>
    /// Does nothing if an online device is already held. Any exception from the online manager is
    /// swallowed, which leaves _onlineDevice null, so SendAsyncService later returns false.
    /// </summary>
    void GetOnlineService()
    {
      if (_onlineDevice == null)
      {
        IMetaObjectStub master = GetHost();
        if (master != null && master.ObjectGuid != Guid.Empty)
        {
          try
          {
            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(master.ObjectGuid);
          }
          catch
          { }
        }
        else
          APEnvironment.MessageService.Error(Strings.No_Gateway, "No_Gateway", new object[0]);
      }
    }

    /// <summary>
    /// The finally block clears _onlineDevice even when the disconnect throws, so the next send
    /// fetches a new online device.
    /// </summary>
    public void CloseService()
    {
      try
      {
        if (_onlineDevice == null)
          return;
        if (_bSharedConnect)
        {
          IOnlineDevice3 dev = _onlineDevice as IOnlineDevice3;
          if (dev != null)
            dev.SharedDisconnect(_ConnectObject);
        }
        else
          _onlineDevice.Disconnect();
      }
      catch
      { }
      finally
      {
        _onlineDevice = null;
      }
    }

    #region [Service Sending Functions]
    internal bool SendAliasAddressService(ETCAliasAddressCommand cmd, AsyncCallback ServiceEndCallback)
    {
      return SendETCService(DeviceEditorEthercat.ETCOnlineServiceType.SetAliasAddress, cmd, new DeviceEditorEthercat.EtcWriterCallback(AliasAddressWriter), new DeviceEditorEthercat.EtcReaderCallback(AliasAddressReader), ServiceEndCallback);
    }
    /// <summary>
    /// Sends the alias address followed by the auto-increment value converted to a single byte.
    /// </summary>
    void AliasAddressWriter(IDataNodeWriter writer, DeviceEditorEthercat.IETCOnlineService etcService)
    {
      ETCAliasAddressCommand cmd = etcService.Service as ETCAliasAddressCommand;
      if (cmd != null)
      {
        writer.Write(cmd.AliasAddress);
        writer.Write(Convert.ToByte(cmd.AutoIncrementAddress));
      }
    }
    /// <summary>
    /// Returning true tells EtcCallback the reply is complete, so it stops scanning tags and calls
    /// the service end callback.
    /// </summary>
    bool AliasAddressReader(IServiceTagReader reader, DeviceEditorEthercat.IETCOnlineService etcService)
    {
      return true;
    }

    /// <summary>
    /// Returns false without sending when no master GUID is set or no host is found. The module
    /// instance is the master's position among devices of the same type below the host, from
    /// CalcInstance.
    /// </summary>
    public bool SendETCService(DeviceEditorEthercat.ETCOnlineServiceType serviceType, object service, DeviceEditorEthercat.EtcWriterCallback writercallback, DeviceEditorEthercat.EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback)
    {
      if (_masterGuid != Guid.Empty)
      {
        ETCOnlineService command = new ETCOnlineService(this);
        IMetaObjectStub host = GetHost();
        if (host == null)
          return false;
        IMetaObject metaHost = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid);
        IMetaObject metaMaster = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, _masterGuid);
        command.ModuleInstance = CalcInstance(metaHost.Object as IDeviceObject, metaMaster.Object as IDeviceObject);
        command.SlaveAddress = SlaveAddress;
        command.ServiceType = serviceType;
        command.Service = service;
        command.WriterCallback = writercallback;
        command.ReaderCallback = readercallback;
        command.ServiceEndCallback = ServiceEndCallback;
        GetOnlineService();
        _startTime = DateTime.Now;
        return SendAsyncService(command);
      }

      return false;
    }
    internal void SendOpModeService(ETCopModeCommand opmode)
    {
      // Passes no end callback, so the caller is not notified when the reply arrives.
      SendETCService(DeviceEditorEthercat.ETCOnlineServiceType.opModeSDO, opmode, new DeviceEditorEthercat.EtcWriterCallback(OpModeWriter), new DeviceEditorEthercat.EtcReaderCallback(OpModeReader), null);
    }
    void OpModeWriter(IDataNodeWriter writer, DeviceEditorEthercat.IETCOnlineService etcService)
    {
      ETCopModeCommand cmd = etcService.Service as ETCopModeCommand;
      if (cmd != null)
      {
        writer.Write((byte)cmd.opMode);
      }
    }
    bool OpModeReader(IServiceTagReader reader, DeviceEditorEthercat.IETCOnlineService etcService)
    {
      return true;
    }
    /// <summary>
    /// Returns true once the request has been handed to the online device, not when the target has
    /// answered. Results arrive through EtcCallback.
    /// </summary>
    public bool SendAsyncService(DeviceEditorEthercat.IETCOnlineService etcservice)
    {
      try
      {
        if (_onlineDevice != null)
        {
          // A shared connection is tried first. Connect is only used when the device is not an
          // IOnlineDevice3 or the shared connect left it disconnected.
          if (!_onlineDevice.IsConnected)
          {
            IOnlineDevice3 dev = _onlineDevice as IOnlineDevice3;
            if (dev != null)
            {
              dev.SharedConnect(_ConnectObject);
              _bSharedConnect = true;
            }
          }
          if (!_onlineDevice.IsConnected)
            _onlineDevice.Connect();
        }
      }
      catch (Exception exc)
      {
        // Connection errors are reported but not rethrown; the IsConnected check below then
        // returns false.
        APEnvironment.MessageService.Error(exc.Message, "AsyncServiceException", new object[0]);
      }

      if (_onlineDevice != null && _onlineDevice.IsConnected)
      {
        ushort serviceId = (ushort)ETCOnlineService.CommandGroup.ETC_SG;
        IProject project = APEnvironment.Engine.Projects.PrimaryProject;
        if (project != null)
        {
          int pHandle = project.Handle;
          IMetaObjectStub host = GetHost();
          if (host != null)
          {
            IMetaObject metaHost = APEnvironment.ObjectMgr.GetObjectToRead(pHandle, host.ObjectGuid);
            if (metaHost != null && metaHost.Object is IDeviceObject2)
            {
              IDriverInfo5 driver = (metaHost.Object as IDeviceObject2).DriverInfo as IDriverInfo5;
              if (driver != null)
              {
                IEnumerable<string> asLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(pHandle, driver.IoApplication, null, null, false, true);
                // The trailing comma in the match keeps longer library names that only start with
                // IoDrvEtherCAT from matching.
                foreach (string lib in asLibs)
                {
                  if (lib.ToUpperInvariant().Contains("IODRVETHERCAT,"))
                  {
                    string amLib = null, amVersion = null, amNamespace = null;
                    APEnvironment.LibraryLoader.ParseDisplayName(lib, out amLib, out amVersion, out amNamespace);
                    Version masterVersion = new Version(amVersion);
                    Version maxWOPollingBehaviorChange = new Version(3, 4, 2, 0);
                    Version rterMax = new Version(0, 34, 2, 0);
                    if ((masterVersion.Major > 0 && masterVersion < maxWOPollingBehaviorChange) || masterVersion < rterMax)
                    {
                      serviceId = 17;
                    }
                  }
                }
              }
            }
          }
        }
        ITaggedServiceWriter writer = _onlineDevice.CreateService(serviceId, (ushort)ETCOnlineService.EtcCommands.ETCCommand);
        IComplexNodeWriter complex;
        complex = writer.AddComplexTag(ETCOnlineService.TAG_ETC_SERVICE);
        IDataNodeWriter data;
        data = complex.AddDataTag(ETCOnlineService.TAG_ETC_SENDHEADER, ContentAlignment.Align40);
        // Header layout: module instance, slave address, the 16-byte reference GUID used to match
        // the reply, then the service type as one byte, padded with zero fill bytes.
        data.Write(etcservice.ModuleInstance);
        data.Write(etcservice.SlaveAddress);
        data.Write(etcservice.ReferenceNumber.ToByteArray());
        data.Write((byte)(int)etcservice.ServiceType);
        data.AlignWithFillByte(0);

        // The data tag is only added when a writer callback exists, so a service without payload
        // sends the header alone.
        if (etcservice.WriterCallback != null)
        {
          data = complex.AddDataTag(ETCOnlineService.TAG_ETC_SENDDATA, ContentAlignment.Align40);
          etcservice.WriterCallback(data, etcservice);
          data.AlignWithFillByte(0);
        }

        IAsyncResult result;
        // Task113037: go async only if it could not be completed synchronously
        result = _onlineDevice.BeginExecuteService(writer, new AsyncCallback(EtcCallback), etcservice);
        // A synchronous completion does not trigger the async callback, so EtcCallback is called
        // directly to process the reply.
        if (result.CompletedSynchronously)
        {
          EtcCallback(result);
        }

        return true;
      }
      return false;
    }

    /// <summary>
    /// If EndExecuteService throws, reader stays null; no tags are processed, StartTime is
    /// refreshed and the end callback is not invoked.
    /// </summary>
    void EtcCallback(IAsyncResult result)
    {
      IServiceReader reader = null;
      ETCOnlineService etcservice = result.AsyncState as ETCOnlineService;
      try
      {
        reader = _onlineDevice.EndExecuteService(result);
      }
      catch
      { }
      bool bResend = false;
      if (reader != null)
      {
        Guid RefNumber = Guid.Empty;
        foreach (IServiceTagReader root in reader)
        {
          if (root.IsDataTag && root.TagId == 0xFF7F)
          {
            ushort state = root.ReadUShort();
            // States 0x0301 and 0x0302 end the service: the end callback gets null instead of a
            // result and an error is shown.
            if (state == 0x0302 || state == 0x0301)
            {
              if (etcservice.ServiceEndCallback != null)
                etcservice.ServiceEndCallback(null);
              APEnvironment.MessageService.Error(Strings.ErrorServiceUnknown, "ErrorServiceUnknown", new object[0]);
            }
            else if (state == 0x0a)
            {
              // Target is polling again
              // Do some kind of progress animation
              // Without lying about the transfer status, because it may be longer running than the next fast event
              
              if (_progress != null)
              {
                // The progress bar cycles back to Minimum at Maximum, so it shows activity without
                // claiming a completion percentage.
                if (_progress.Value < _progress.Maximum)
                  _progress.Value += 1;
                else
                  _progress.Value = _progress.Minimum;
              }
              // Trigger callbacks so that the dialog does not close...
              if (_callback != null)
                _callback(0);
              // hold for a short time before resending
              System.Windows.Forms.Timer resentTimer = new System.Windows.Forms.Timer();
              resentTimer.Interval = 10; //ms
              resentTimer.Tick += new EventHandler(resentTimer_Tick);
              resentTimer.Tag = etcservice;
              resentTimer.Start();
              // Returning here skips the end-of-reply handling; the timer tick sends the same
              // service object again.
              return;
            }
          }
          if (!root.IsDataTag && root.TagId == ETCOnlineService.TAG_ETC_SERVICE)
          {
            foreach(IServiceTagReader subnode in root)
            {
              if (subnode.IsDataTag)
              {
                switch ((uint)subnode.TagId)
                {
                  case ETCOnlineService.TAG_ETC_RECEIVEHEADER:
                    byte[] ref1 = subnode.ReadBytes();
                    try
                    {
                      // The GUID constructor throws unless exactly 16 bytes are read; the
                      // exception is swallowed and RefNumber stays Guid.Empty, so the following
                      // data tag will not match.
                      RefNumber = new Guid(ref1);
                    }
                    catch
                    {}
                    break;
                  case ETCOnlineService.TAG_ETC_RECEIVEDATA:
                    // Data is only accepted when the receive header that came before it carried
                    // this service's reference number; replies to other requests are ignored.
                    if (etcservice.ReaderCallback != null && etcservice.ReferenceNumber == RefNumber)
                      bResend = etcservice.ReaderCallback(subnode, etcservice);
                    break;
                  default:
                    break;
                }
              }
            }
          }
          if (bResend)
            break;
        }
      }
      // bResend is true only when the reader callback reported completion, so StartTime is kept
      // and the end callback receives the result. Otherwise StartTime is refreshed and the caller
      // gets no callback.
      if (!bResend)
        _startTime = DateTime.Now;
      if (bResend && etcservice.ServiceEndCallback != null)
        etcservice.ServiceEndCallback(result);
    }
    /// <summary>
    /// Makes the timer one-shot by detaching the handler and stopping it. The resend only happens
    /// if the device is still connected, and its exceptions are swallowed.
    /// </summary>
    private void resentTimer_Tick(object sender, EventArgs e)
    {
      System.Windows.Forms.Timer resentTimer = sender as System.Windows.Forms.Timer;
      if (resentTimer != null)
      {
        resentTimer.Tick -= new EventHandler(resentTimer_Tick);
        resentTimer.Stop();

        ETCOnlineService etcservice = resentTimer.Tag as ETCOnlineService;
        if (etcservice != null && _onlineDevice != null && _onlineDevice.IsConnected)
        {
          try
          {
            _startTime = DateTime.Now;
            SendAsyncService(etcservice);
          }
          catch
          {}
        }
      }
    }
    #endregion

    #region [Helper functions]
    /// <summary>
    /// Returns the number of devices with the master's type id found before the master in a
    /// depth-first, preorder walk from the host. A slot device is looked up by the type id of its
    /// inner device. Example: host (type A), first master (type M), target master (type M). The
    /// walk stores A=0 and M=0, then stops at the target, so the result is 0+1=1. With no earlier
    /// M, the lookup is null and the result is 0.
    /// </summary>
    UInt32 CalcInstance(IDeviceObject host, IDeviceObject masterDevice)
    {
      Hashtable htInstanceCounter = new Hashtable();
      CalcInstance(host as IIoProvider, masterDevice.MetaObject.ObjectGuid, htInstanceCounter);
      UInt32 res = 0;
      object nservice;
      if (masterDevice is ISlotDeviceObject)
        nservice = htInstanceCounter[((masterDevice as ISlotDeviceObject).GetDeviceObject() as IIoProvider).TypeId];
      else
        nservice = htInstanceCounter[(masterDevice as IIoProvider).TypeId];
      if (nservice == null)
        res = 0;
      else
        res = (UInt32)nservice + 1;
      return res;
    }
    /// <summary> 
    /// adds the instance count to htInstanceCounter if a device obejct with GUID masterObjectGuid is found.
    /// This is done by counting the objects from top node in the given IDeviceObject tree structure with the type id of the given
    /// IDeviceObject until a device object with the GUID of the master is found.
    /// </summary>
    /// <param name="ioProvider"> An instance of a device node in the IDeviceObjct tree.</param>
    /// <param name="masterObjectGuid">The GUID of the master to search for.</param>
    /// <param name="htInstanceCounter">The hashtable to add the intance count if the master was found.</param>
    /// <returns>true: if the device object was found; false: otherwise.</returns>
    bool CalcInstance(IIoProvider ioProvider, Guid masterObjectGuid, Hashtable htInstanceCounter)
    {
      // The master itself is not counted; finding it ends the walk at once.
      if (ioProvider.GetMetaObject().ObjectGuid == masterObjectGuid)
        return true;
      UInt32 nInstance;
      object nservice = htInstanceCounter[ioProvider.TypeId];
      if (nservice == null)
        nInstance = 0;       
      else
        nInstance = (UInt32)nservice + 1;
      // Each node's stored value is its count minus one: the first node of a type stores 0 and the
      // second stores 1. This is why the caller adds 1.
      htInstanceCounter[ioProvider.TypeId] = nInstance;
      foreach (IIoProvider provider in ioProvider.Children)
      {
        // Children are searched in order and the search stops at the first subtree that contains
        // the master, so nodes after it are never counted.
        if (CalcInstance(provider, masterObjectGuid, htInstanceCounter))
          return true;
      }
      return false;
    }
    #endregion
  }
}
