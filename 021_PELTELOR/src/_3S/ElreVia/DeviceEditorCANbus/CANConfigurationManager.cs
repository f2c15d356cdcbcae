namespace PELTELOR.ElreVia.DeviceEditorCANbus {
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// Class for reading CANbus-settings.
    /// </summary>
    [TypeGuid("{BB721E61-A03E-47e4-9205-FD7F299972ED}")]
    public class CANConfigurationManager : ICANConfigurationManager2, ICANConfigurationManager {

    private IConverterFromIEC convIEC = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
    private IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, DisplayMode.Decimal);

    /// <summary>
    /// Constructor
    /// </summary>
    public CANConfigurationManager() {
      // The manager subscribes to the shared notification instance for as long as that instance
      // lives. Every instance, including the short-lived ones made by GetNodeID, stays reachable
      // from it.
      CANNotification.SystemInstance.AutoPDOMappingGeneration += new EventHandler<AutoPDOMappingGenerationEventArgs>(this.OnAutoPDOMappingGeneration);
      CANNotification.SystemInstance.ImplicitSDOGeneration += new EventHandler<ImplicitSDOGenerationEventArgs>(this.OnImplicitSDOGeneration);
    }

    private void OnImplicitSDOGeneration(object sender, ImplicitSDOGenerationEventArgs e) {
      if (_ehImplicitSDOGeneration != null) {
        // Handlers are stored in a WeakMulticastDelegate and invoked with this manager as sender,
        // so subscribers see the manager and not the notification source as the sender.
        _ehImplicitSDOGeneration.Invoke(new object[] { this, e });
      }
    }

    private void OnAutoPDOMappingGeneration(object sender, AutoPDOMappingGenerationEventArgs e) {
      if (_ehAutoPDOMappingGeneration != null) {
        _ehAutoPDOMappingGeneration.Invoke(new object[] { this, e });
      }
    }

    WeakMulticastDelegate _ehAutoPDOMappingGeneration;
    /// <summary>
    /// Gets fired when the editor wants to display the AutoPDOMapping Dialog.
    /// </summary>
    public event EventHandler<AutoPDOMappingGenerationEventArgs> AutoPDOMappingGeneration {
      // CombineUnique keeps the same handler from being added twice.
      add { _ehAutoPDOMappingGeneration = WeakMulticastDelegate.CombineUnique(_ehAutoPDOMappingGeneration, value); }
      remove { _ehAutoPDOMappingGeneration = WeakMulticastDelegate.Remove(_ehAutoPDOMappingGeneration, value); }
    }

    WeakMulticastDelegate _ehImplicitSDOGeneration;
    /// <summary>
    /// Gets fired when generating an EDS-file for an Objectlist to ask, if implicitly a SDO should be created
    /// </summary>
    public event EventHandler<ImplicitSDOGenerationEventArgs> ImplicitSDOGeneration {
      add { _ehImplicitSDOGeneration = WeakMulticastDelegate.CombineUnique(_ehImplicitSDOGeneration, value); }
      remove { _ehImplicitSDOGeneration = WeakMulticastDelegate.Remove(_ehImplicitSDOGeneration, value); }
    }


    /// <summary>
    /// Creates a new SDO manager
    /// </summary>
    /// <param name="metaObject">The object for which to create a SDO manager</param>
    /// <returns>The newly created SDO manager</returns>
    public ISDOManager CreateSDOManager(IMetaObject metaObject) {
      return new SDOManager(metaObject);
    }

    /// <summary>
    /// Creates a new PDO manager
    /// </summary>
    /// <param name="metaObject">The object for which to create a PDO manager</param>
    /// <returns>The newly created PDO manager</returns>
    public IPDOManager CreatePDOManager(IMetaObject metaObject) {
      return new PDOManager(metaObject);
    }

    #region ICANConfigurationManager Members

    /// <summary>
    /// Sets the node-ID of the specified device to a new value.
    /// </summary>
    /// <param name="deviceguid">The GUID of the device whose node-ID shall be set.</param>
    /// <param name="uiNodeID">The new node-ID.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetNodeID(Guid deviceguid, UInt32 uiNodeID) {

      int iProjectHandle = 0;
      IMetaObject deviceToModify = null;

      // Valid CANopen node-IDs run from 1 to 127. Anything outside that range is rejected before
      // the object is taken for modification.
      if (deviceguid == Guid.Empty
        || uiNodeID == 0
        || uiNodeID > 127) {
        return false;
      }

      if (APEnvironment.Engine.Projects.PrimaryProject != null) {
        iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      }

      bool bError = false;

      try {
        // If the device is not found, or the overload below fails, bError is set. The finally
        // block hands the object back to ObjectMgr and commits only when there was no error, so a
        // failed change is discarded and not half-saved.
        deviceToModify = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, deviceguid);
        DeviceObject.IDeviceObject device = CANHelper.GetDeviceObject(deviceToModify);

        bError = !this.SetNodeID(device, uiNodeID);


      } catch {
        bError = true;
      } finally {
        if (deviceToModify != null && deviceToModify.IsToModify)
          APEnvironment.ObjectMgr.SetObject(deviceToModify, !bError, null);
      }

      if (bError) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns the specified device's node-ID.
    /// </summary>
    /// <param name="device">The device whose node-ID shall be determined.</param>
    /// <returns>The device's node-ID.</returns>
    public static UInt32 GetNodeID(DeviceObject.IDeviceObject device) {
      // A new manager is created for each call. Its constructor also subscribes to the shared CAN
      // notifications.
      CANConfigurationManager manager = new CANConfigurationManager();
      return manager.ReadNodeID(device);
    }

    /// <summary>
    /// Returns the specified device's node-ID.
    /// </summary>
    /// <param name="device">The device whose node-ID shall be determined.</param>
    /// <returns>The device's node-ID.</returns>
    public uint ReadNodeID(PELTELOR.ElreVia.DeviceObject.IDeviceObject device) {

      UInt32 uiNodeID = 0;
      IConnector connector = null;

      // Only remote, safe remote and CANopen manager devices have a node-ID here. Every other
      // device type returns 0.
      if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE
      || device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE) {

        connector = CANHelper.GetRemoteDeviceConnector(device);

        if (connector != null) {
          if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID)) {

            string strNodeID = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value;

            if (!String.IsNullOrEmpty(strNodeID)) {

              // If the text cannot be parsed, TryParse leaves uiNodeID at 0, which is the same
              // result as "no node-ID".
              UInt32.TryParse(strNodeID, out uiNodeID);
              return uiNodeID;
            }
          }
        }
      } else if (device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER) {

        connector = CANHelper.GetCANManagerConnector(device);

        if (connector != null) {
          if (connector.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID)) {

            string strNodeID = connector.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID).Value;

            if (!String.IsNullOrEmpty(strNodeID)) {

              UInt32.TryParse(strNodeID, out uiNodeID);
              return uiNodeID;
            }
          }
        }
      }

      return 0;
    }

    /// <summary>
    /// Retuns the specified devices Granularity
    /// </summary>
    /// <param name="device">The Device whos Granularity has to be retrieved</param>
    /// <returns>The granularity, or 0 if it could not be determined.</returns>
    public uint ReadGranularity(PELTELOR.ElreVia.DeviceObject.IDeviceObject device) {

      UInt32 uiGranularity = 0;
      IConnector connector = null;

      if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE
      || device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE) {

        try {
          connector = CANHelper.GetRemoteDeviceConnector(device);

          if (connector != null) {
            if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GRANULARITY)) {
              string strGranularity = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GRANULARITY).Value;
              if (!String.IsNullOrEmpty(strGranularity)) {
                object objGranularity;
                PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcGranularity;
                // Granularity is parsed as an IEC literal, unlike the node-ID, which is parsed as
                // plain decimal. Any failure leaves the result at 0.
                this.convIEC.GetInteger(strGranularity, out objGranularity, out tcGranularity);
                uiGranularity = Convert.ToUInt32(objGranularity);
              }
            }
          }
        } catch {
          // ignore error, because we only have to do with a value that is not important
        }
      }

      return uiGranularity;
    }

    /// <summary>
    /// Returns the specified devices nodeguarding parameter. If this parameter could not be queried false will be returned.
    /// </summary>
    /// <param name="device">The device whose nodeguarding parameter shall be determined.</param>
    /// <param name="NodeguardingParams">The nodeguarding parameter.</param>
    /// <returns><code>true</code> if the nodeguard parameter could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadNodeguardingParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, out NodeguardingParameter NodeguardingParams) {

      string strValue = String.Empty;

      NodeguardingParams = new NodeguardingParameter();
      NodeguardingParams.uiGuardTime = 0;
      NodeguardingParams.byLifeTimeFactor = 0;

      try {
        if (!CANHelper.IsCANopenSlave(device.MetaObject)) {
          return false;
        }

        IParameter parameter;

        parameter = CANHelper.GetRemoteDeviceConnector(device).HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
        if (parameter != null) {

          strValue = parameter.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value;
          object objValue;
          PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          NodeguardingParams.uiGuardTime = Convert.ToUInt32(objValue);

          strValue = parameter.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          // Values above 255 are cut down to the low byte by this cast, not rejected.
          NodeguardingParams.byLifeTimeFactor = (Byte)Convert.ToUInt32(objValue);

          return true;
        }
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Sets the nodeguarding parameter of the specified device to a new value.
    /// </summary>
    /// <param name="deviceToModify">The device whose nodeguarding parameter shall be set.</param>
    /// <param name="NodeguardingParams">The new nodeguarding parameter.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetNodeguardingParameter(DeviceObject.IDeviceObject deviceToModify, NodeguardingParameter NodeguardingParams) {

      string strValue = String.Empty;

      try {
        if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {
          return false;
        }

        IParameter parameter;

        parameter = CANHelper.GetRemoteDeviceConnector(deviceToModify).HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEGUARDING);
        // If the nodeguarding parameter is missing, nothing is written but the call still returns
        // true.
        if (parameter != null) {

          parameter.SubElements[CANConstants.CAN_NODEGUARDING_GUARDTIME].Value = this.conv.GetInteger(NodeguardingParams.uiGuardTime, TypeClass.UINT);
          // The lifetime factor is written as USINT to match the byte field it is read back into.
          parameter.SubElements[CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR].Value = this.conv.GetInteger(NodeguardingParams.byLifeTimeFactor, TypeClass.USINT);

        }

        return true;

      } catch {
      }

      return false;
    }

    /// <summary>
    /// Returns the heartbeat producing parameters of specified node. If this parameter could not be queried false will be returned.
    /// </summary>
    /// <param name="device">The device whose heartbeat producing parameters shall be determined.</param>
    /// <returns><code>true</code> if the heartbeat producing parameter could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadHeartbeatProducingParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, out HeartbeatProducingParameter HeartbeatProducingParams) {

      string strValue = String.Empty;
      IConnector connector = null;
      long iIndex = 0;

      HeartbeatProducingParams = new HeartbeatProducingParameter();
      HeartbeatProducingParams.uiNodeID = 0;
      HeartbeatProducingParams.uiProducerTime = 0;

      try {

        bool bIsSlave = CANHelper.IsCANopenSlave(device.MetaObject);

        if (bIsSlave) {
          connector = CANHelper.GetRemoteDeviceConnector(device);
          iIndex = CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME;
        } else {

          connector = CANHelper.GetCANManagerConnector(device);
          iIndex = CANConstants.CAN_HEARRTBEATTIME;
        }

        IParameter parameter = connector.HostParameterSet.GetParameter(iIndex);

        if (parameter != null) {

          strValue = parameter.Value;
          object objValue;
          PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          HeartbeatProducingParams.uiProducerTime = Convert.ToUInt32(objValue);

          if (bIsSlave) {
            
            // A slave has no separate heartbeat node-ID parameter, so its own node-ID is reported.
            HeartbeatProducingParams.uiNodeID = ReadNodeID(device);
          }
          else {
            // Manager: node-id and enable-flag
            strValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_HEARRTBEATNODEID).Value;
            this.convIEC.GetInteger(strValue, out objValue, out tc);
            HeartbeatProducingParams.uiNodeID = Convert.ToUInt32(objValue);

            strValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_HEARTBEATENABLE).Value;
            // A manager with heartbeat disabled is reported with producer time 0, so callers can
            // treat 0 as "not producing" for either device kind.
            if (false == this.convIEC.GetBoolean(strValue)) {
              // disabled producer: producer time is zero
              HeartbeatProducingParams.uiProducerTime = 0;
            }
          }
        
          return true;
        }
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Returns the heartbeat consuming parameter of a specified node. If this parameter could not be queried false will be returned.
    /// </summary>
    /// <param name="device">The device whose heartbeat consuming parameters shall be determined.</param>
    /// <param name="lHeartbeatConsuming">The heartbeat consuming parameters.</param>
    /// <returns><code>true</code> if the heartbeat consuming parameters could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadHeartbeatConsumingParameter(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, out List<HeartbeatConsumingParameter> lHeartbeatConsuming) {

      string strValue = String.Empty;
      IConnector connector = null;

      lHeartbeatConsuming = new List<HeartbeatConsumingParameter>();

      try {
        if (!CANHelper.IsCANopenSlave(device.MetaObject)) {
          return false;
        }

        connector = CANHelper.GetRemoteDeviceConnector(device);
        IParameter parameter;
        int i = 0;

        // Consumer entries are spaced 16 indices apart from CAN_DEVICE_HEARTBEATCONSUMER1. Reading
        // stops at the first missing index, so the list holds only the consumers before the first
        // gap.
        for (i = 0; (parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (i * 16))) != null;i++) {

          HeartbeatConsumingParameter hcp = new HeartbeatConsumingParameter();

          strValue = parameter.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value;

          object objValue;
          PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          hcp.uiNodeID = Convert.ToUInt32(objValue);

          strValue = parameter.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          hcp.uiConsumingTime = Convert.ToUInt32(objValue);

          lHeartbeatConsuming.Add(hcp);
        }

        return true;
      } catch {
        // On failure the caller gets an empty list rather than a partial one, even though entries
        // were already added.
        lHeartbeatConsuming = new List<HeartbeatConsumingParameter>();
      }

      return false;
    }

    /// <summary>
    /// Sets the heartbeat consuming parameters of the specified device to new values.
    /// </summary>
    /// <param name="deviceToModify">The device whose heartbeat consuming parameters shall be set.</param>
    /// <param name="lHeartbeatConsuming">The new heartbeat consuming parameter.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetHeartbeatConsumingParameter(DeviceObject.IDeviceObject deviceToModify, List<HeartbeatConsumingParameter> lHeartbeatConsuming) {

      string strValue = String.Empty;
      IConnector connector = null;
      int i = 0;

      try {
        if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {
          return false;
        }

        connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);

        foreach (HeartbeatConsumingParameter hbcp in lHeartbeatConsuming) {

          // Entries are written to consecutive consumer slots, 16 indices apart, in list order. A
          // list longer than the number of existing slots gets a null parameter, which throws;
          // slots already written keep their new values and the method returns false. Slots past
          // the end of a shorter list are left as they were.
          IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (i * 16));
          parameter.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID].Value = this.conv.GetInteger(hbcp.uiNodeID, TypeClass.USINT);
          parameter.SubElements[CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME].Value = this.conv.GetInteger(hbcp.uiConsumingTime, TypeClass.UINT);
          i++;
        }

        return true;

      } catch {
      }

      return false;
    }

    /// <summary>
    /// Returns the producer-time for the TIME-consumer service. The time interval of the regularly transmitted TIME producer services is determined by this definition. If this value equals 0, then no time message is produced.
    /// </summary>
    /// <param name="device">The device whose TIME-producer time shall be determined.</param>
    /// <param name="uiTIMEProducerTime">The TIME-producer time.</param>
    /// <returns><code>true</code> if the TIME-producer time could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadTIMEProducerTime(PELTELOR.ElreVia.DeviceObject.IDeviceObject device, out uint uiTIMEProducerTime) {

      string strValue = String.Empty;

      uiTIMEProducerTime = 0;

      try {

        if (CANHelper.IsCANopenSlave(device.MetaObject)) {
          return false;
        }

        IConnector connector = CANHelper.GetCANManagerConnector(device);
        // The same fixed index is used by SetTIMEProducerTime, so the two must be changed
        // together.
        long iIndex = CANConstants.CAN_TIMEPRODUCERINTERVALL;

        IParameter parameter = connector.HostParameterSet.GetParameter(iIndex);

        if (parameter != null) {

          strValue = parameter.Value;

          object objValue;
          PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          uiTIMEProducerTime = Convert.ToUInt32(objValue);
          // A time parameter that is not marked for download is reported as 0, meaning no TIME
          // message is produced. The stored value is not changed.
          if( !parameter.Download) {
            uiTIMEProducerTime = 0;
          }

          return true;
        }
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Sets the TIME-producer time parameter of the specified device to a new value.
    /// </summary>
    /// <param name="deviceToModify">The device whose TIME producer time parameter shall be set.</param>
    /// <param name="uiTIMEProducerTime">The new TIME producer time.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetTIMEProducerTime(DeviceObject.IDeviceObject deviceToModify, uint uiTIMEProducerTime) {

      string strValue = String.Empty;

      try {

        if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {
          return false;
        }

        IConnector connector = CANHelper.GetCANManagerConnector(deviceToModify);
        long iIndex = CANConstants.CAN_TIMEPRODUCERINTERVALL;
        IParameter parameter = connector.HostParameterSet.GetParameter(iIndex);
        if (parameter != null) {

          // Only the value is written. The Download flag that ReadTIMEProducerTime checks is left
          // untouched, so a nonzero time can still read back as 0.
          parameter.Value = this.conv.GetInteger(uiTIMEProducerTime, TypeClass.WORD);

          return true;
        }

      } catch {
      }

      return false;
    }

    /// <summary>
    /// Sets the heartbeat producer time parameter of the specified device to a new value.
    /// </summary>
    /// <param name="deviceToModify">The device whose heartbeat producer time shall be set.</param>
    /// <param name="uiHeartbeatTime">The new heartbeat time.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetHeartbeatProducerTime(DeviceObject.IDeviceObject deviceToModify, uint uiHeartbeatTime) {

      string strValue = String.Empty;
      long iIndex = 0;

      IParameter parameter;
      IConnector connector = null;

      try {

        if (CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {
          connector = CANHelper.GetRemoteDeviceConnector(deviceToModify);
          iIndex = CANConstants.CAN_DEVICE_HEARTBEATPRODUCERTIME;
        } else {
          connector = CANHelper.GetCANManagerConnector(deviceToModify);
          iIndex = CANConstants.CAN_HEARRTBEATTIME;
        }

        parameter = connector.HostParameterSet.GetParameter(iIndex);

        if (parameter != null) {

          parameter.Value = this.conv.GetInteger(uiHeartbeatTime, TypeClass.UINT);

          return true;
        }
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Sets the heartbeat producer node-id parameter of the specified device to a new value.
    /// </summary>
    /// <param name="deviceToModify">The device whose heartbeat producer node-id shall be set.</param>
    /// <param name="uiNodeID">The new heartbeat producer node-id.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetHeartbeatProducerNodeID(DeviceObject.IDeviceObject deviceToModify, uint uiNodeID) {

      string strValue = String.Empty;
      long iIndex = 0;

      IParameter parameter;
      IConnector connector = null;

      try {

        if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {

          connector = CANHelper.GetCANManagerConnector(deviceToModify);
          iIndex = CANConstants.CAN_HEARRTBEATNODEID;

          parameter = connector.HostParameterSet.GetParameter(iIndex);

          if (parameter != null) {

            parameter.Value = this.conv.GetInteger(uiNodeID, TypeClass.UINT);

            return true;
          }
        }
      } catch {
      }

      return false;
    }

    #endregion

    #region ICANConfigurationManager2 Members

    /// <summary>
    /// Sets the node-ID of the specified device to a new value.
    /// </summary>
    /// <param name="device">The device whos node-ID shall be set.</param>
    /// <param name="uiNodeID">The new node-ID.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetNodeID(IDeviceObject device, uint uiNodeID) {

      IMetaObjectStub metaObject = null;
      bool bIsManager = false;
      bool bIsSlave = false;

      // The object must already be open for modification. This overload changes parameters in
      // place and does not take or commit the object itself.
      if (device == null || device.MetaObject == null || !device.MetaObject.IsToModify || uiNodeID == 0 || uiNodeID > 0x7F)
        return false;

      // do not change node ids of modules
      if(device.DeviceIdentification is IModuleIdentification) {
        return false;
      }

      int iProjectHandle = 0;
      if (APEnvironment.Engine.Projects.PrimaryProject != null) {
        iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
      }

      metaObject = device.MetaObject as IMetaObjectStub;
      if (metaObject == null || !typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
        return false;

      bIsManager = CANHelper.IsCANopenManager(metaObject);
      if (!bIsManager) {
        bIsSlave = CANHelper.IsCANopenSlave(metaObject);
      }

      if (!bIsManager && !bIsSlave) 
        return false;

      bool bError = false;

      try {

        if (bIsManager) {
          IConnector connector = CANHelper.GetCANManagerConnector(device);

          // If the parameter is missing, nothing is written but the call still returns true.
          if (connector.HostParameterSet.Contains(CANConstants.CAN_CANMANAGERNODEID)) {
            connector.HostParameterSet.GetParameter(CANConstants.CAN_CANMANAGERNODEID).Value = uiNodeID.ToString();
          }
        } else if (bIsSlave) {

          IConnector connector = CANHelper.GetRemoteDeviceConnector(device);

          if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID)) {
            connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = uiNodeID.ToString();

            // For a slave, the COB-IDs are updated and the SDOs regenerated right after the
            // node-ID changes, so that values derived from the old node-ID do not stay behind.
            CobIDHelper.CheckAndChangeCobIds(uiNodeID, false, connector);

            SDOHelper sdoHelper = new SDOHelper(device, false, new EDSFileHelper(device.MetaObject));
            sdoHelper.GenerateAndSaveSDOs();

          }
        }
      } catch {
        bError = true;
      } finally {
        // The bus settings are checked again even after an exception, so the check also reflects a
        // change that was only partly applied.
        CheckCANbusSettings checkCANbusSettings = new CheckCANbusSettings();
        checkCANbusSettings.CheckData();
      }

      if (bError) {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns the specified devices sync parameter. If this parameter could not be queried false will be returned.
    /// </summary>
    /// <param name="device">The device whose sync parameter shall be determined.</param>
    /// <param name="SyncParams">The sync parameter.</param>
    /// <returns><code>true</code> if the sync parameter could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadSyncParameter(IDeviceObject device, out SyncParameter SyncParams) {

      string strValue = String.Empty;
      IConnector connector = null;

      SyncParams = new SyncParameter();
      try {

        if (CANHelper.IsCANopenSlave(device.MetaObject)) {

          IConnector devConnector = CANHelper.GetRemoteDeviceConnector(device);
          // The manager connector is looked up here even though the slave's own sync values come
          // from devConnector. The window length read after the branch needs it.
          connector = CANHelper.GetCANManagerConnector(CANHelper.GetCanOpenManagerDevice(device));

          IParameter parameter = devConnector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC);

          if (parameter != null) {
            strValue = parameter.SubElements[CANConstants.CAN_SYNC_SYNCCOBID].Value;

            object objValue;
            PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
            this.convIEC.GetInteger(strValue, out objValue, out tc);
            SyncParams.uiSyncCOBID = Convert.ToUInt32(objValue);

            // In the slave's sync COB-ID, the 0x40000000 bit marks the device as the sync
            // producer. The bit is cleared after the type is worked out, so the caller gets the
            // plain COB-ID; for example 0x40000080 gives SYNC_PRODUCING and COB-ID 0x80.
            if ((SyncParams.uiSyncCOBID & 0x40000000u) != 0) {
              SyncParams.eSyncType = SyncType.SYNC_PRODUCING;
            } else {
              SyncParams.eSyncType = SyncType.SYNC_CONSUMING;
            }
            SyncParams.uiSyncCOBID &= ~0x40000000u;
            strValue = parameter.SubElements[CANConstants.CAN_SYNC_COMMCYCLEPERIOD].Value;

            this.convIEC.GetInteger(strValue, out objValue, out tc);
            SyncParams.uiSyncCycleTime = Convert.ToUInt32(objValue);

          } else
            return false;

        } else {
          connector = CANHelper.GetCANManagerConnector(device);

          bool bProducer = this.convIEC.GetBoolean(connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value);
          bool bConsumer = this.convIEC.GetBoolean(connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value);

          // If both flags are set, producing wins. If neither is set, eSyncType keeps the default
          // of a new SyncParameter.
          if (bProducer) {
            SyncParams.eSyncType = SyncType.SYNC_PRODUCING;
          } else if( bConsumer) {
            SyncParams.eSyncType = SyncType.SYNC_CONSUMING;
          }

          strValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD).Value;
          object objValue;
          PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          SyncParams.uiSyncCycleTime = Convert.ToUInt32(objValue);

          strValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID).Value;
          this.convIEC.GetInteger(strValue, out objValue, out tc);
          SyncParams.uiSyncCOBID = Convert.ToUInt32(objValue);
        }

        // The window length is always read through the manager connector. For a slave that is the
        // connector of its CANopen manager, set above, so a slave with no manager lands in the
        // catch and returns false.
        strValue = connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH).Value;
        object objWindowLength;
        PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcWindowLength;
        this.convIEC.GetInteger(strValue, out objWindowLength, out tcWindowLength);
        SyncParams.uiWindowLength = Convert.ToUInt32(objWindowLength);

        return true;
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Sets the sync parameter of the specified device to a new value.
    /// </summary>
    /// <param name="deviceToModify">The device, whos sync parameter shall be set.</param>
    /// <param name="SyncParams">The new sync parameter.</param>
    /// <returns><c>true</c> if the request succeeded, <c>false</c> otherwise.</returns>
    public bool SetSyncParameter(IDeviceObject deviceToModify, SyncParameter SyncParams) {

      string strValue = String.Empty;

      try {

        // Sync settings can only be written for a manager. A slave always returns false, even
        // though ReadSyncParameter can read from one.
        if (!CANHelper.IsCANopenSlave(deviceToModify.MetaObject)) {

          IConnector connector = CANHelper.GetCANManagerConnector(deviceToModify);

          // Both enable flags are written from the single sync type, so at most one of them is
          // ever set by this method.
          connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value = this.conv.GetBoolean(SyncParams.eSyncType == SyncType.SYNC_PRODUCING);
          connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER).Value = this.conv.GetBoolean(SyncParams.eSyncType == SyncType.SYNC_CONSUMING);
          connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD).Value = this.conv.GetInteger(SyncParams.uiSyncCycleTime, TypeClass.DWORD);
          connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID).Value = this.conv.GetInteger(SyncParams.uiSyncCOBID, TypeClass.DWORD);
          connector.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH).Value = this.conv.GetInteger(SyncParams.uiWindowLength, TypeClass.UDINT);

          return true;
        }
      } catch {
      }

      return false;
    }

    /// <summary>
    /// Returns the specified devices general parameters.
    /// </summary>
    /// <param name="device">The device whose general parameters shall be determined.</param>
    /// <param name="GeneralParams">The general parameters.</param>
    /// <returns><code>true</code> if the general parameters could be aquired successfully; otherwise <code>false</code></returns>
    public bool ReadGeneralParameters(IDeviceObject device, out GeneralParameters GeneralParams) {

      string strValue = String.Empty;
      IConnector connector = null;

      GeneralParams = new GeneralParameters();
      try {

        // General options exist only for slaves. Managers and other devices always return false.
        if (CANHelper.IsCANopenSlave(device.MetaObject)) {

          connector = CANHelper.GetRemoteDeviceConnector(device);

          if (connector.HostParameterSet.Contains(CANConstants.CAN_DEVICE_GENERALOPTIONS)) {
            IParameter parameter = connector.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_GENERALOPTIONS);

            if (parameter != null) {
              strValue = parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS].Value;
              // Flags that are blank keep the defaults of a new GeneralParameters instead of being
              // parsed.
              if (!String.IsNullOrWhiteSpace(strValue)) {
                GeneralParams.bCreateAllSDOs = this.convIEC.GetBoolean(strValue);
              }
              strValue = parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL].Value;
              if (!String.IsNullOrWhiteSpace(strValue)) {
                GeneralParams.bOptionalDevice = this.convIEC.GetBoolean(strValue);
              }
              strValue = parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE].Value;
              if (!String.IsNullOrWhiteSpace(strValue)) {
                GeneralParams.bNoInit = this.convIEC.GetBoolean(strValue);
              }
              strValue = parameter.SubElements[CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE].Value;
              if (!String.IsNullOrWhiteSpace(strValue)) {
                GeneralParams.bResetNode = this.convIEC.GetBoolean(strValue);
              }
              return true;
            }
          }
        }
      } catch {
      }
      return false;
    }



    /// <summary>
    /// Returns all PDO-mappings of a specific module.
    /// </summary>
    /// <param name="module">The module to query.</param>
    /// <param name="bReceivePDOs">If <c>true</c>, the receive PDOs shall be returned. If <c>false</c>, the transmit PDOs shall be returned.</param>
    /// <param name="lMappings">The list of mappings.</param>
    /// <returns><c>true</c> if successful; otherwise false.</returns>
    public bool ReadModuleMappings(IDeviceObject module, bool bReceivePDOs, out List<PDOMapping> lMappings) {

      lMappings = new List<PDOMapping>();

      try {

        if (CANHelper.IsCANopenModule(module.MetaObject)) {

          IConnector connector = CANHelper.GetCANModuleConnector(module);

          // Receive and transmit mappings sit in two index ranges with the same layout. Each
          // mapping takes a pair of indices: the even one holds the mapping, and the odd one after
          // it holds the optional IO channel.
          long iIndex = bReceivePDOs ? 0x100 : 0x10000100;

          IParameter parameter;

          // The scan stops at the first index that has no parameter, so a gap in the sequence
          // hides every mapping after it. Indices go up by 2 to skip the IO channel slot.
          do {
            parameter = connector.HostParameterSet.GetParameter(iIndex);

            if (parameter != null) {

              PDOMapping mapping = new PDOMapping();
              foreach (IDataElement subElem in parameter.SubElements) {
                // Each sub-element is parsed on its own, so one bad value only leaves that field
                // at its default and the rest of the mapping is still read.
                try { 
                  object objValue;
                  PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc;
                  this.convIEC.GetInteger(subElem.Value, out objValue, out tc);

                  switch (subElem.Identifier) {
                    case "Index":
                      mapping.uiIndex = Convert.ToUInt32(objValue);
                      break;
                    case "Subindex":
                      mapping.usSubIndex = Convert.ToByte(objValue);
                      break;
                    case "Startbit":
                      mapping.usStartbit = Convert.ToByte(objValue);
                      break;
                    case "Endbit":
                      mapping.usEndbit = Convert.ToByte(objValue);
                      break;
                  }
                } catch {
                }
              }

              // Bit positions are inclusive, so a mapping from bit 8 to bit 15 gives 15 - 8 + 1 =
              // 8 bits. If a sub-element is missing or fails to parse, its field keeps its default
              // and the length comes from whatever values are left.
              mapping.uiLength = (UInt32)mapping.usEndbit - (UInt32)mapping.usStartbit + 1;

              mapping.stName = parameter.VisibleName;

              IParameter ioparameter = connector.HostParameterSet.GetParameter(iIndex + 1);
              if(ioparameter != null) {
                mapping.IoChannel = new IOChannelDescription();
                mapping.IoChannel.LoadFromConfig(ioparameter);
              }

              lMappings.Add(mapping);
            }

            iIndex += 2;
          } while (parameter != null);

          return true;
        }
      } catch {
      }

      return false;
    }
    #endregion
  }
}
