using System;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Xml;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{

  #region helper CLS
  /// <summary>
  /// Summary description for CANHelper.
  /// </summary>
  public static partial class CANHelper
  {
    /// <summary>
    /// Get the IDeviceObject from an META Object.
    /// </summary>
    public static IDeviceObject GetDeviceObject(this IMetaObject meta)
    {
      IDeviceObject device = null;

      //if the meta and the device are not null
      if ((meta != null) && (meta.Object != null))
      {
        //check if the object is a explicit connector
        if (meta.Object is IExplicitConnector)
        {
          IExplicitConnector exp = meta.Object as IExplicitConnector;

          //then the device is the device object assigned with the connector
          if (exp != null)
            device = exp.GetDeviceObject();
        }

        //check if the object is a Iddo
        if (meta.Object is ISlotDeviceObject)
        {
          device = (meta.Object as ISlotDeviceObject).GetDeviceObject();
        }
        //check if the object is a IDeviceObject
        else if (meta.Object is IDeviceObject)
        {
          device = meta.Object as IDeviceObject;
        }

      }

      // Null when meta or its object is null, or when the object is none of the three supported
      // kinds.
      return device;
    }

    /// <summary>
    /// Gets the ProjectLoadFinished property, which indicates if all projects are loaded.
    /// </summary>
    /// <value>True if all projects are loaded, false if not.</value>
    public static bool ProjectLoadFinished
    {
      get
      {
        int iCompileID;

        // The first project still loading makes the result false; with no projects at all it is
        // true.
        foreach (IProject objCurrentProject in APEnvironment.Engine.Projects.Projects)
        {
          if (!(APEnvironment.ObjectMgr.IsLoadProjectFinished(objCurrentProject.Handle, out iCompileID)))
          {
            return false;
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Optimize the used parameter set
    /// </summary>
    /// <param name="deviceToModify">IDeviceObject</param>
    public static void OptimizeConfig(IDeviceObject deviceToModify)
    {

      IConverterFromIEC ILangConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

      //Get CAN Connector
      IConnector slavecon = GetRemoteDeviceConnector(deviceToModify);

      //CHECK flag to optimize the Config
      //considered the new parameter
      bool bDeviceFunctionNotSupportedTypeOK = true;

      IParameter4 PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS) as IParameter4;
      if (PDF != null)
      {
        // A supported-functions parameter that already had download switched off marks the device
        // as unable to take the trimmed configuration; the removals below are then skipped and
        // only the SDO timeout rule applies.
        if (!(PDF.Download))
          bDeviceFunctionNotSupportedTypeOK = false;

        //Disable download for this parameter in the config
        PDF.SetDownload(false);
      }

      //Disables download of the SDO timeout parameter if it is default (1000000)
      PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SDOTIMEOUT) as IParameter4;

      object vobj = null;
      TypeClass tclass = default(TypeClass);

      if (PDF != null)
      {
        try
        {
          ILangConv.GetLiteralValue(PDF.Value, out vobj, out tclass);
          uint timeout = Convert.ToUInt32(vobj);

          // Download stays on only for a non-default timeout; a default of 1000000 is not sent.
          PDF.SetDownload((timeout == 1000000) ? false : true);
        }
        catch
        {
        }
      }

      //calc if this device support the new configuration values
      if (bDeviceFunctionNotSupportedTypeOK)
      {

        //remove the Device Type Param
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_DEVICETYPE) as IParameter4;
        if (PDF != null)
        {
          PDF.SetDownload(false);
        }

        //remove the PDO Param
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NROFRXPDO) as IParameter4;
        if (PDF != null)
        {
          PDF.SetDownload(false);
        }

        //remove Heartbeat 1-4
        int icount = 0;

        // Heartbeat consumer parameters are read at ids spaced 16 apart, starting at
        // HEARTBEATCONSUMER1 (offset 0, 16, 32, ...). The loop stops at the first id that is
        // missing, so a gap ends the sweep.
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (icount * 16)) as IParameter4;

        while (PDF != null)
        {
          PDF.SetDownload(false);
          icount++;
          PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_HEARTBEATCONSUMER1 + (icount * 16)) as IParameter4;
        }

        //remove Sync,EMCY,Timestamp,SDOTimeouts
        long[] paramGuid = new long[] { CANConstants.CAN_DEVICE_SYNCTIMEOUTCONSUMER,
                 CANConstants.CAN_DEVICE_EMCYTIMEOUTCONSUMER,
                 CANConstants.CAN_DEVICE_TIMESTAMPTIMEOUTCONSUMER,
                 CANConstants.CAN_DEVICE_SDOTIMEOUT };
        // Contains is checked first so that only parameters present in the set are removed. The
        // SDO timeout is among them, so in this branch it is removed after its download flag was
        // set above.
        foreach (long id in paramGuid)
        {
          if (slavecon.HostParameterSet.Contains(id))
            slavecon.HostParameterSet.RemoveParameter(id);
        }

        //disable Timeout parameter
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNC) as IParameter4;
        if (PDF != null)
        {
          PDF.SetDownload(false);
        }
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SYNCWINDOWLENGTH) as IParameter4;
        if (PDF != null)
        {
          PDF.SetDownload(false);
        }
        PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_EMCYINHIBITTIME) as IParameter4;
        if (PDF != null)
        {
          PDF.SetDownload(false);
        }
      }
    }

    /// <summary>
    /// for a given plc project return the library manager object's Guid
    /// </summary>		
    public static Guid GetLibraryManagerGuid(int ProjectHandle, Guid ApplicationGuid)
    {
      IMetaObjectStub appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ApplicationGuid);
      if (appStub != null)
      {
        foreach (Guid SubObjectGuid in appStub.SubObjectGuids)
        {
          IMetaObjectStub testMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(appStub.ProjectHandle, SubObjectGuid);
          // The first sub-object of the application whose type is a library manager wins;
          // Guid.Empty means none was found or the application stub is missing.
          if ((typeof(ILibManObject).IsAssignableFrom(testMetaStub.ObjectType)))
            return SubObjectGuid;
        }
      }

      return Guid.Empty;
    }


    /// <summary>
    /// determine the CANopen device type from the given object properties
    /// </summary>
    /// <param name="iProjectHandle">project handle</param>
    /// <param name="ParentObjectGuid">guid of the parent object</param>
    /// <param name="properties">object properties</param>
    /// <returns>CANopenDeviceType</returns>
    private static CANopenDeviceType GetCANopenDeviceType(int iProjectHandle, Guid ParentObjectGuid, IObjectProperty[] properties)
    {
      try
      {
        //search device properties
        foreach (IObjectProperty property in properties)
        {
          if (property is IDeviceProperty)
          {
            IDeviceProperty dProp = property as IDeviceProperty;

            if (dProp.DeviceIdentification != null)
            {
              IDeviceIdentification ident = dProp.DeviceIdentification;

              // A remote device whose parent is itself a remote device is a module plugged into
              // that slave, not a separate slave.
              if ((ident.Type == CANConstants.REMOTE_DEVICE) || (ident.Type == CANConstants.SAFE_REMOTE_DEVICE))
              {
                //Find slave at CAN Manager
                CANopenDeviceType parentType = GetCANopenDeviceType(iProjectHandle, ParentObjectGuid);
                if ((parentType == CANopenDeviceType.CANOPEN_REMOTEDEVICE) || (parentType == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE))
                {
                  return CANopenDeviceType.CAN_MODULE;
                }
                else
                {
                  if (ident.Type == CANConstants.REMOTE_DEVICE)
                    return CANopenDeviceType.CANOPEN_REMOTEDEVICE;
                  else
                    return CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;
                }
              }
              else if (ident.Type == CANConstants.CAN_TYPE)
              {
                return CANopenDeviceType.CANBUS;
              }
              else if (ident.Type == CANConstants.CANOPEN_MANAGER)
              {
                return CANopenDeviceType.CANOPEN_MANAGER;
              }
            }
          }

          // The same property is tested both as a device property and as an explicit connector
          // property; a property that matches neither type is skipped.
          if (property is IExplicitConProperty)
          {
            IExplicitConProperty eProp = property as IExplicitConProperty;

            if (eProp.ModuleType == CANConstants.REMOTE_DEVICE)
            {
              return CANopenDeviceType.CANOPEN_REMOTEDEVICE;
            }
            else if (eProp.ModuleType == CANConstants.SAFE_REMOTE_DEVICE)
            {
              return CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;
            }
            else if (eProp.ModuleType == CANConstants.CAN_TYPE)
            {
              return CANopenDeviceType.CANBUS;
            }
            else if (eProp.ModuleType == CANConstants.CANOPEN_MANAGER)
            {
              return CANopenDeviceType.CANOPEN_MANAGER;
            }
          }
        }
      }
      catch
      {
      }

      // Exceptions while reading properties are swallowed, and any unknown type, empty list or
      // failure gives NONE.
      return CANopenDeviceType.NONE;
    }

    /// <summary>
    /// Determine type of CANopen device with the entity
    /// </summary>
    /// <param name="meta">meta object of the device</param>
    /// <returns>CANopenDeviceType</returns>
    public static CANopenDeviceType GetCANopenDeviceType(IMetaObject meta)
    {
      CANopenDeviceType StubAbstraction = CANopenDeviceType.NONE;

      try
      {
        if ((meta != null) && (meta.Object != null) && typeof(IDeviceObject).IsAssignableFrom(meta.Object.GetType()))
        {
          IObjectProperty[] properties = null;
          // For slot devices the stub's own properties are not used; the device plugged into the
          // slot is loaded and its meta object's properties are read instead.
          if (typeof(ISlotDeviceObject).IsAssignableFrom(meta.Object.GetType()))//not fall into Multimode 
          {
            if (APEnvironment.ObjectMgr.ExistsObject(meta.ProjectHandle, meta.ObjectGuid))
            {
              IDeviceObject device = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid));
              if (device != null)
                properties = device.MetaObject.Properties;
            }
          }
          else
            properties = meta.Properties;

          if (properties != null)
            StubAbstraction = GetCANopenDeviceType(meta.ProjectHandle, meta.ParentObjectGuid, properties);
        }
      }
      catch
      { }

      return StubAbstraction;
    }

    /// <summary>
    /// Determine type of CANopen device with the entity
    /// </summary>
    /// <param name="metastub">meta object stub of the device</param>
    /// <returns>CANopenDeviceType</returns>
    public static CANopenDeviceType GetCANopenDeviceType(IMetaObjectStub metastub)
    {
      CANopenDeviceType StubAbstraction = CANopenDeviceType.NONE;

      try
      {
        if ((metastub != null) && typeof(IDeviceObject).IsAssignableFrom(metastub.ObjectType))
        {
          IObjectProperty[] properties = null;
          // Same rule as the IMetaObject overload: slot devices are resolved to their plugged
          // device before the properties are read.
          if (typeof(ISlotDeviceObject).IsAssignableFrom(metastub.ObjectType))//not fall into Multimode 
          {
            if (APEnvironment.ObjectMgr.ExistsObject(metastub.ProjectHandle, metastub.ObjectGuid))
            {
              IDeviceObject device = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metastub.ProjectHandle, metastub.ObjectGuid));
              if (device != null)
                properties = device.MetaObject.Properties;
            }
          }
          else
            properties = metastub.Properties;

          if (properties != null)
            StubAbstraction = GetCANopenDeviceType(metastub.ProjectHandle, metastub.ParentObjectGuid, properties);
        }
      }
      catch
      {
      }

      return StubAbstraction;
    }

    /// <summary>
    /// Determine type of CANopen device with the entity
    /// </summary>
    /// <param name="iProjectHandle">project handle</param>
    /// <param name="ObjectGuid">object guid</param>
    /// <returns>CANopenDeviceType</returns>
    public static CANopenDeviceType GetCANopenDeviceType(int iProjectHandle, Guid ObjectGuid)
    {
      try
      {
        // An unknown guid gives NONE instead of an error.
        if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, ObjectGuid))
        {
          return GetCANopenDeviceType(APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid));
        }
      }
      catch
      {
      }
      return CANopenDeviceType.NONE;
    }

    /// <summary>
    /// checks given valuestring
    /// </summary>
    /// <param name="byLength">length</param>
    /// <param name="stDatatype">one of the following Datatype BOOL, SINT, INT, DINT, USINT, UINT, UDINT</param>
    /// <param name="stValues">valuestring</param>
    /// <returns>true if valuestring is valid</returns>
    public static bool CheckValues(byte byLength, string stDatatype, string stValues)
    {
      // Hex literals written as "0x.." are turned into the IEC form "16#.." before checking, and
      // the whole string is upper-cased.
      stValues = stValues.ToUpperInvariant().Replace("0X", "16#");

      // Array types are always accepted because their values are not checked here.
      return stDatatype.ToUpper().StartsWith("ARRAY") ? true : CheckValues(stDatatype, stValues);  //at this point we cannot check the arrays
    }

    /// <summary>
    /// Checks that each of the comma separated values is a literal of the IEC type (BOOL, the
    /// integer types in their range, REAL/LREAL, STRING); other types are not checked.
    /// </summary>
    public static bool CheckValues(string stDatatype, string stValues)
    {
      foreach (string stPart in stValues.Split(','))
      {
        string stValue = stPart.Trim().ToUpperInvariant();
        if (stValue.Length == 0)
          return false;
        int nHash = stValue.IndexOf('#');
        // A typed literal such as UINT#5 carries its own type prefix.
        if (nHash > 0 && !char.IsDigit(stValue[0]))
          stValue = stValue.Substring(nHash + 1);
        switch (stDatatype.Trim().ToUpperInvariant())
        {
          case "BOOL":
            if (stValue != "TRUE" && stValue != "FALSE" && stValue != "0" && stValue != "1")
              return false;
            break;
          case "SINT": if (!CheckIntegerValue(stValue, sbyte.MinValue, sbyte.MaxValue)) return false; break;
          case "USINT": case "BYTE": if (!CheckIntegerValue(stValue, 0, byte.MaxValue)) return false; break;
          case "INT": if (!CheckIntegerValue(stValue, short.MinValue, short.MaxValue)) return false; break;
          case "UINT": case "WORD": if (!CheckIntegerValue(stValue, 0, ushort.MaxValue)) return false; break;
          case "DINT": if (!CheckIntegerValue(stValue, int.MinValue, int.MaxValue)) return false; break;
          case "UDINT": case "DWORD": if (!CheckIntegerValue(stValue, 0, uint.MaxValue)) return false; break;
          case "LINT": if (!CheckIntegerValue(stValue, long.MinValue, long.MaxValue)) return false; break;
          case "ULINT": case "LWORD": if (!CheckIntegerValue(stValue, 0, long.MaxValue)) return false; break;
          case "REAL":
          case "LREAL":
            double dValue;
            if (!double.TryParse(stValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dValue))
              return false;
            break;
        }
      }
      return true;
    }

    /// <summary>
    /// An integer literal (decimal, 2#, 8# or 16#, with _ separators) within the bounds.
    /// </summary>
    private static bool CheckIntegerValue(string stValue, long lMin, long lMax)
    {
      stValue = stValue.Replace("_", string.Empty);
      bool bNegative = stValue.StartsWith("-");
      if (bNegative || stValue.StartsWith("+"))
        stValue = stValue.Substring(1);
      int nBase = 10;
      int nHash = stValue.IndexOf('#');
      if (nHash > 0)
      {
        if (!int.TryParse(stValue.Substring(0, nHash), out nBase) || (nBase != 2 && nBase != 8 && nBase != 10 && nBase != 16))
          return false;
        stValue = stValue.Substring(nHash + 1);
      }
      ulong ulValue;
      try
      {
        ulValue = Convert.ToUInt64(stValue, nBase);
      }
      catch (Exception)
      {
        return false;
      }
      if (bNegative)
        return ulValue <= (ulong)(-(lMin + 1)) + 1 && lMin < 0;
      return ulValue <= (ulong)lMax;
    }

    #region IOHelpers
    /// <summary>
    /// gets the Communication Parameters at the Can Manager device, These Parameters are used for building the Bustask and the Sync-Settings
    /// </summary>
    /// <param name="manager">reference at the IDeviceObject which represents the Can Manager</param>
    /// <param name="bSyncEnable">is SYNC enabled</param>
    /// <param name="uiSyncCobID">SYNC CobId</param>
    /// <param name="uiSyncCycleTime">Cycle Time in μs</param>
    /// <param name="bSuppress1006h">Suppress-Flag</param>
    /// <param name="uiSyncWindowLength">Sync Windows Length in μs</param>
    public static void GetCANManagerSyncParameters(IDeviceObject manager
                                                  , out bool bSyncEnable
                                                  , out uint uiSyncCobID
                                                  , out uint uiSyncCycleTime
                                                  , out bool bSuppress1006h
                                                  , out uint uiSyncWindowLength)
    {
      bSyncEnable = false;
      uiSyncCobID = 0;
      uiSyncCycleTime = 0;
      bSuppress1006h = false;
      uiSyncWindowLength = 0;

      if (manager != null)
      {
        try
        {
          IConnector manCon = GetCANManagerConnector(manager);


          // Each value is read only if the parameter exists and is non-empty; a failed parse
          // leaves the default, false or 0.
          if (manCon.HostParameterSet.Contains(CANConstants.CAN_SUPPRESS1006H))
          {
            IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SUPPRESS1006H);
            if (!string.IsNullOrEmpty(param.Value))
              bool.TryParse(param.Value, out bSuppress1006h);
          }
          if (manCon.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
          {
            IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE);
            if (!string.IsNullOrEmpty(param.Value))
              bool.TryParse(param.Value, out bSyncEnable);
          }

          // The consumer enable is read only when the producer enable is false or missing, so
          // either one enables SYNC.
          if (!bSyncEnable)
          {
            if (manCon.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLECONSUMER))
            {
              IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLECONSUMER);
              if (!string.IsNullOrEmpty(param.Value))
                bool.TryParse(param.Value, out bSyncEnable);
            }
          }

          if (manCon.HostParameterSet.Contains(CANConstants.CAN_SYNCCOBID))
          {
            IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCCOBID);
            if (!string.IsNullOrEmpty(param.Value))
              uint.TryParse(param.Value, out uiSyncCobID);
          }

          if (manCon.HostParameterSet.Contains(CANConstants.CAN_SYNCPERIOD))
          {
            IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD);
            // Cycle time and window length are taken only when the parameter is writable;
            // read-only values give 0.
            if ((param.GetAccessRight(false) == AccessRight.ReadWrite) && !string.IsNullOrEmpty(param.Value))
              uint.TryParse(param.Value, out uiSyncCycleTime);
          }

          if (manCon.HostParameterSet.Contains(CANConstants.CAN_SYNCWINDOWLENGTH))
          {
            IParameter param = manCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCWINDOWLENGTH);
            if ((param.GetAccessRight(false) == AccessRight.ReadWrite) && !string.IsNullOrEmpty(param.Value))
              uint.TryParse(param.Value, out uiSyncWindowLength);
          }
        }
        catch
        {
        }
      }
    }
    #endregion IOHelpers

    #region PLCObjectName
    /// <summary>
    /// Change the Bust-Task name to a valid Iec-Identifier
    /// </summary>
    /// <param name="stBase">the new name</param>
    /// <returns>cleared Iec-Identifier</returns>
    private static readonly System.Collections.Generic.HashSet<string> IecReservedWords = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
      "ABS", "ACTION", "AND", "ANY", "ARRAY", "AT", "BIT", "BOOL", "BY", "BYTE", "CASE", "CONFIGURATION", "CONSTANT", "DATE", "DATE_AND_TIME", "DINT", "DO", "DT", "DWORD", "ELSE", "ELSIF",
      "END_ACTION", "END_CASE", "END_FOR", "END_FUNCTION", "END_FUNCTION_BLOCK", "END_IF", "END_PROGRAM", "END_REPEAT", "END_STRUCT", "END_TYPE", "END_VAR", "END_WHILE", "EXIT", "FALSE",
      "FOR", "FUNCTION", "FUNCTION_BLOCK", "IF", "INT", "LDATE", "LDT", "LINT", "LREAL", "LTIME", "LTOD", "LWORD", "MOD", "NOT", "OF", "OR", "POINTER", "PROGRAM", "REAL", "REFERENCE",
      "REPEAT", "RETURN", "SINT", "STRING", "STRUCT", "THEN", "TIME", "TIME_OF_DAY", "TO", "TOD", "TRUE", "TYPE", "UDINT", "UINT", "ULINT", "UNTIL", "USINT", "VAR", "VAR_CONFIG",
      "VAR_EXTERNAL", "VAR_GLOBAL", "VAR_IN_OUT", "VAR_INPUT", "VAR_OUTPUT", "VAR_STAT", "VAR_TEMP", "WHILE", "WORD", "WSTRING", "XOR"
    };

    public static string BuildIecIdentifier(string stBase)
    {
      bool bStartofIdentifier = false;
      StringBuilder sbName = new StringBuilder();

      //Is Digit as first character then Prefix is '_'
      if ("0123456789".IndexOf(stBase[0]) >= 0)
      {
        sbName.Append('_');
        bStartofIdentifier = true;
      }

      //search the right object name
      for (int nI = 0; nI < stBase.Length; nI++)
      {
        char cChar = stBase[nI];

        //Add characters
        if ((cChar >= '0' && cChar <= '9') || (cChar >= 'a' && cChar <= 'z') || (cChar >= 'A' && cChar <= 'Z'))
        {
          sbName.Append(cChar);
          bStartofIdentifier = false;
        }
        else
        {
          if (!bStartofIdentifier)
          {
            sbName.Append('_');
            bStartofIdentifier = true; // No more than one "_" in a row
          }
        }
      }
      string groupName = sbName.ToString();

      //Remove all postfixes typed by the user
      while (groupName.EndsWith("_"))
        groupName = groupName.Remove(groupName.Length - 1);

      IToken token;
      ILanguageModelManager languagemodell = APEnvironment.LanguageModelMgr;
      IScanner scanner = languagemodell.CreateScanner(groupName, false, false, false, false);
      if (scanner == null)
      {
        // Without the compiler's scanner (the language model gives none here) the name is
        // checked against the IEC keywords and types that it could collide with.
        return IecReservedWords.Contains(groupName) ? groupName + "_" : groupName;
      }
      scanner.GetNext(out token);
      //Check whether the given symbol is scanned as a plain identifier
      if (token.Type != TokenType.Identifier)
        return groupName + "_";

      return groupName;
    }

    /// <summary>
    /// Creats a new unique name
    /// <para><example> if <param name ="stBaseName"> arg is "MyName" and the method finds a existing name the new name could be "MyName_1", if the "MyName_1" also exists it will creat "MyName_2" ...</example></para>
    /// </summary>
    /// <param name="nProjectHandle">project handle</param>
    /// <param name="stBaseName">Base-Name</param>
    /// <param name="hostStub">Reference at master device stub</param>
    /// <returns>new unique name</returns>
    public static string CreateUniqueIdentifier(int nProjectHandle, string stBaseName, IMetaObjectStub hostStub)
    {
      int j = 1;
      string newName = stBaseName;

      // Suffixes start at 1 and count up until a free name is found; a base ending in '_' gets the
      // number with no extra '_', so "Name_" gives "Name_1".
      while (!(CheckUniqueIdentifier(nProjectHandle, newName, hostStub)))
      {

        if (stBaseName.EndsWith("_"))
          newName = stBaseName + j.ToString();
        else
          newName = stBaseName + "_" + j.ToString();
        j++;
      }

      return newName;
    }

    /// <summary>
    /// Checks the identifier name whether it is not used or it is not a PLC-Device, if it is a plc device the master must be checked
    /// <para>all devices on the same Can-master must have a unique name</para>
    /// <para>bus tasks must have a uniue name too, but the method is it only useful for the devices</para>
    /// <para>the bustask validation and the check of unique name would delegete to the Configuration editor</para>
    /// </summary>
    /// <param name="nProjectHandle">project handle</param>
    /// <param name="stIdentifier">Device name</param>
    /// <param name="hostStub">Reference at master device stub</param>
    /// <returns>true if the name is not used</returns>
    public static bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier, IMetaObjectStub hostStub)
    {
      //no valid name
      if (stIdentifier == string.Empty)
        return false;

      Guid[] objObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier);

      //check every name object
      foreach (Guid ObjectGuid in objObjects)
      {
        IMetaObjectStub testStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);

        //if the test name object is an IDevie-Entity the use of the name is not available
        if (typeof(IDeviceObject).IsAssignableFrom(testStub.ObjectType))
        {
          //test a new Device
          if (hostStub == null)
            return false;

          //get the stub of the test device master device
          testStub = GetHostStub(nProjectHandle, ObjectGuid);

          if (testStub == null)
            return false;

          //if the tested master is the searching master so we have a name conflict
          if (hostStub.ObjectGuid == testStub.ObjectGuid)
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// get the host stub from a can device stub
    /// <para>a host is the last element in the hierarchie which have no parent guids</para>
    /// </summary>
    /// <param name="nProjectHandle">project handle</param>
    /// <param name="ObjectGuid">device stub</param>
    /// <returns>host stub</returns>
    internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
    {
      if (ObjectGuid != Guid.Empty)
      {
        if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
        {
          IMetaObjectStub retStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);

          // Parents are followed until one has no parent guid, so the result is the root of the
          // tree.
          while (retStub.ParentObjectGuid != Guid.Empty)
          {
            retStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, retStub.ParentObjectGuid);
          }

          return retStub;
        }
      }

      // Null for an empty or unknown guid.
      return null;
    }
    #endregion PLCObjectName

    #region CANGUIDs
    /// <summary>
    /// get the CAN Bus from a given device this method works only for CAN Devices (CANBus connected) 
    /// </summary>
    /// <param name="device">IDeviceObject of the CAN-Device</param>
    /// <returns>IDeviceObject of the CAN Bus or null if nothing found</returns>
    public static IDeviceObject GetCANBusDevice(IDeviceObject device)
    {
      // device must not be null; a null argument throws here.
      IMetaObject meta = device.MetaObject;

      while (meta != null && meta.ParentObjectGuid != Guid.Empty)
      {
        IMetaObject hostmeta = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
        if (hostmeta != null)
        {
          device = null;

          try
          {
            //CANopen Device connected to CAN Bus directly. It provides the connector that can be used to plug the CANopen Device into the CAN Bus.
            //The connector has the ModuleType CAN
            if (hostmeta.Object is IExplicitConnector)
            {
              IExplicitConnector con = hostmeta.Object as IExplicitConnector;
              if (con != null && con.ModuleType == CANConstants.CAN_TYPE)
              {
                device = con.GetDeviceObject();
                return device;
              }
            }

            if (hostmeta.Object is IDeviceObject)
            {
              device = GetDeviceObject(hostmeta);

              if (device != null)
              {
                // A parent device of CAN bus type is returned directly.
                if (device.DeviceIdentification.Type == CANConstants.CAN_TYPE)
                  return device;

                //Old connection method. The connector is not provided. Only device with type "CAN_TYPE" are valid CAN Busses
                if (device != null && hostmeta.ParentObjectGuid == Guid.Empty)
                {
                  foreach (IConnector containercon in device.Connectors)
                  {
                    if (containercon.ModuleType == CANConstants.CAN_TYPE)
                      return device;
                  }
                  return device;
                }
              }
            }
          }
          catch
          { }
        }

        meta = hostmeta;
      }

      return null;
    }

    /// <summary>
    /// method for optimize the cmm of the Object. Get a slaves manager device object.
    /// </summary>
    /// <param name="slavedevice">Device</param>
    /// <returns>manager device object or null</returns>
    public static IDeviceObject GetCanOpenManagerDevice(this IDeviceObject slavedevice)
    {
      IMetaObject meta = slavedevice.MetaObject;

      while (meta != null && meta.ParentObjectGuid != Guid.Empty)
      {
        IMetaObject hostmeta = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
        if (hostmeta != null)
        {
          try
          {
            IDeviceObject device = GetDeviceObject(hostmeta);

            // Only a parent identified as a CANopen manager ends the search; other parents are
            // skipped.
            if (device != null && device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER)
            {
              // Check for open editor which has valid content (e.g. connection has been established)
              IDeviceEditorFrame editor = null;
              IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors();
              IDeviceObject deviceInternal = null;

              if (editors != null)
              {
                foreach (IEditor i in editors)
                {
                  if (i.ObjectGuid == hostmeta.ObjectGuid)
                  {
                    editor = i as IDeviceEditorFrame;
                    // An editor open for the manager that is not a device editor stops the editor
                    // search, and the stored device is returned.
                    if (editor == null) break;
                    deviceInternal = editor.GetDeviceObject(false);
                    // The editor's copy is used only while its meta object is still open for
                    // changes; otherwise the stored device is returned.
                    if (deviceInternal != null && deviceInternal.MetaObject != null && !deviceInternal.MetaObject.IsToModify)
                    {
                      deviceInternal = null;
                    }
                    break;
                  }
                }
              }

              if (deviceInternal != null)
                return deviceInternal;
              else
                return device;
            }
          }
          catch
          { }
        }

        meta = hostmeta;
      }

      return null;
    }

    /// <summary>
    /// check if the device is a DTM device
    /// </summary>
    /// <param name="device">device</param>
    /// <returns>true if it is a DTM device</returns>
    public static bool IsDTMDevice(IDeviceObject device)
    {
      if (device != null && device.Attributes != null)
      {
        try
        {
          string dtmType = device.Attributes["dtmType"];
          string dtmProgID = device.Attributes["dtmProgID"];
          // Both attributes must exist to count as a DTM device; any exception while reading them
          // gives false.
          if (dtmType != null && dtmProgID != null)
            return true;
        }
        catch { }
      }
      return false;
    }

    /// <summary>
    /// Checks if this is a CAN module with expansion capability (all expansion modules must have the same ModuleType)
    /// </summary>
    /// <param name="candevice">CAN module </param>
    /// <returns>true if this CAN module has expansion capability</returns>
    public static bool IsModularCANDevice(IDeviceObject candevice)
    {
      foreach (IConnector incon in candevice.Connectors)
      {
        // One connector with the module type is enough.
        if (incon.ModuleType == CANConstants.CAN_DEVICE_MODULE_CONTYPE)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Get the Baudrate from device meta, returns the default value 0 is baudrate is not defined or not found
    /// </summary>
    /// <param name="device_meta">meta object of a device</param>
    /// <returns>the baudrate</returns>
    public static uint GetBaudrate(IMetaObject device_meta)
    {
      try
      {
        // device_meta or its object being null throws and is caught, giving 0.
        if (typeof(IDeviceObject).IsAssignableFrom(device_meta.Object.GetType()))
          return GetBaudrate(GetDeviceObject(device_meta));
        return 0;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Get the Baudrate from device, returns the default value 0 is baudrate is not defined or not found
    /// </summary>
    /// <param name="device">the device</param>
    /// <returns>the baudrate</returns>
    public static uint GetBaudrate(IDeviceObject device)
    {
      uint baudrate = 0;

      IConnector con = null;
      // A CAN bus reads the baud rate from its provider connector; a value that does not parse
      // gives 0.
      if (device.DeviceIdentification.Type == CANConstants.CAN_TYPE)
      {
        con = GetCANBusConnector(device);

        if (con != null)
        {
          if (con.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
          {
            string strbudrate = con.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE).Value;
            if (!string.IsNullOrEmpty(strbudrate))
            {
              uint.TryParse(strbudrate, out baudrate);
              return baudrate;
            }
          }
        }
      }

      if (device.DeviceIdentification.Type == CANConstants.CANOPEN_MANAGER ||
          device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE ||
          device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE ||
          device.DeviceIdentification.Type == CANConstants.CAN_MODULE)
      {
        // Managers, slaves and modules take the baud rate from their parent: either a CAN
        // connector or, through recursion, the parent device.
        IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, device.MetaObject.ParentObjectGuid);

        if (meta != null)
        {
          if (meta.Object is IExplicitConnector)
          {
            IExplicitConnector excon = meta.Object as IExplicitConnector;
            if (excon != null && excon.ModuleType == CANConstants.CAN_TYPE && excon.HostParameterSet.Contains(CANConstants.CAN_CANBUS_BAUDRATE))
            {
              string strbudrate = excon.HostParameterSet.GetParameter(CANConstants.CAN_CANBUS_BAUDRATE).Value;
              if (!String.IsNullOrEmpty(strbudrate))
              {
                uint.TryParse(strbudrate, out baudrate);
                return baudrate;
              }
            }
          }
          else
          {
            IDeviceObject dev = GetDeviceObject(meta);
            if (dev != null)
            {
              // The recursion goes up one parent at a time, and each level looks again at its own
              // type.
              baudrate = GetBaudrate(dev);
            }
          }
        }
      }

      return baudrate;
    }
    #endregion CANGUIDs

    #region SupportHelper

    /// <summary>
    /// gets the bus task cycle time
    /// </summary>
    /// <param name="canmanagerdevice">can manager device</param>
    /// <returns>bus task cycle time</returns>
    public static long GetBusTaskCycleTime(IDeviceObject canmanagerdevice)
    {
      if (canmanagerdevice is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)canmanagerdevice).IsFunctionAvailable("GetBusTaskCycleTime"))
      {
        XmlDocument XmlGetBusTaskCycleTime = new XmlDocument();
        XmlGetBusTaskCycleTime.AppendChild(XmlGetBusTaskCycleTime.CreateElement("Input"));
        // The reply is expected to be an XML document whose root text is an Int32; a missing root
        // or non-numeric text throws out of this method, since there is no catch here.
        long period = XmlConvert.ToInt32(((IGenericInterfaceExtensionProvider)canmanagerdevice).CallFunction("GetBusTaskCycleTime", XmlGetBusTaskCycleTime).DocumentElement.InnerText);
        // -1 from the device means it has no fixed bus cycle of its own; the period is then taken
        // from the SYNC period of the manager connector, and only while SYNC is enabled.
        if (period == -1)
        {
          bool bSyncEnable = false;
          IConnector catmanCon = GetCANManagerConnector(canmanagerdevice);
          if (catmanCon != null)
          {
             
            if (catmanCon.HostParameterSet.Contains(CANConstants.CAN_SYNCENABLE))
            {
              string sbSyncEnable = string.Empty;
              sbSyncEnable = catmanCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCENABLE).Value;
              if (!string.IsNullOrEmpty(sbSyncEnable))
              {
                bool.TryParse(sbSyncEnable, out bSyncEnable);
              }
            }

            if (bSyncEnable && catmanCon.HostParameterSet.Contains(CANConstants.CAN_SYNCPERIOD))
            {
              IParameter SyncTime = catmanCon.HostParameterSet.GetParameter(CANConstants.CAN_SYNCPERIOD);
              if (!string.IsNullOrEmpty(SyncTime.Value))
              {
                long.TryParse(SyncTime.Value, out period);
              }
            }
          }
          // With SYNC off, or with no usable SYNC period, the result is 0 rather than -1, so
          // callers never see -1 from this method.
          if ((period == -1 || !bSyncEnable))
          {
            period = 0;
          }
        }
        return period;
      }
      // A manager that does not offer the "GetBusTaskCycleTime" function always gives 0.
      return 0;
    }

    /// <summary>
    /// is the device scan for the current master supported
    /// </summary>
    /// <param name="managerdevice">manager device</param>
    /// <returns>true if supported</returns>
    public static bool IsDeviceScanSupported(IDeviceObject2 managerdevice)
    {
      if (managerdevice != null)
      {
        if (CANConfigVersionManager.GetConfigVersion(managerdevice) >= new Version(3, 5, 1, 0))
        {
          if (managerdevice.DriverInfo != null && managerdevice.DriverInfo is IDriverInfo3)
          {
            if (((IDriverInfo3)managerdevice.DriverInfo).DeviceScanSupported)
              return true;
            else
            {
              foreach (IConnector2 conn in managerdevice.Connectors)
              {
                // A connector whose driver info is not IDriverInfo3 does not report device scan
                // support here.
                if (conn.DriverInfo is IDriverInfo3 driverInfo3 && driverInfo3.DeviceScanSupported && !conn.IsExplicit)
                  return true;
              }
            }
          }
        }
        else
        {
          IConnector catmanCon = GetCANManagerConnector(managerdevice);
          if (catmanCon != null && catmanCon.HostParameterSet.Contains(CANConstants.CAN_SUPPORTDEVICESCAN))
          {
            bool ret;
            bool.TryParse(catmanCon.HostParameterSet.GetParameter(CANConstants.CAN_SUPPORTDEVICESCAN).Value, out ret);
            return ret;
          }
          // Older managers without the scan parameter are taken to support scanning; a value that
          // does not parse gives false.
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Get the plc device object with the devices guid
    /// </summary>
    /// <param name="guiddevice">Guid of the plcdevice, or a plc-submodul</param>
    /// <returns>device</returns>
    public static IDeviceObject GetPLCDevice(Guid guiddevice)
    {
      IDeviceObject plc = null;

      IMetaObjectStub devicestub = CANHelper.GetPLCMetaObjStub(guiddevice);

      if (devicestub != null)
        plc = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(devicestub.ProjectHandle, devicestub.ObjectGuid));

      return plc;
    }

    /// <summary>
    /// Get the plc device object with the devices stubs
    /// </summary>
    /// <param name="devicestub">device stub</param>
    /// <returns>device</returns>
    public static IDeviceObject GetPLCDevice(IMetaObjectStub devicestub)
    {
      IDeviceObject plc = null;

      IMetaObjectStub pdtstub = CANHelper.GetPLCMetaObjStub(devicestub.ObjectGuid);

      if (pdtstub != null)
        plc = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(pdtstub.ProjectHandle, pdtstub.ObjectGuid));

      return plc;
    }

    /// <summary>
    /// Get the plc meta object stub with the devices guid
    /// </summary>
    /// <param name="guiddevice">Guid of the plcdevice, or a plc-submodul</param>
    /// <returns>device</returns>
    public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
    {
      IMetaObjectStub ParentStub = null;

      int proHandle = 0;
      // An empty guid gives null before any lookup.
      if (guiddevice == Guid.Empty)
        return null;

      // The lookup always uses the primary project, or handle 0 when there is none, whatever
      // project the guid belongs to.
      if (APEnvironment.Engine.Projects.PrimaryProject != null)
        proHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      ParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(proHandle, guiddevice);

      // Now the plc device
      while (ParentStub != null && ParentStub.ParentObjectGuid != Guid.Empty)
        ParentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ParentStub.ProjectHandle, ParentStub.ParentObjectGuid);

      return ParentStub;
    }

    /// <summary>
    /// Get the plc device object with the device
    /// </summary>
    /// <param name="device">device</param>
    /// <returns>device</returns>
    public static IDeviceObject GetPLCDevice(IDeviceObject device)
    {
      if (device != null && device.MetaObject != null)
        return CANHelper.GetPLCDevice(device.MetaObject as IMetaObjectStub);
        return null;
    }

    #region Connectors

    /// <summary>
    /// get the connector from a CAN Bus device
    /// </summary>
    /// <param name="CANBus">CAN Bus device</param>
    /// <returns>the providing Connector</returns>
    public static IConnector GetCANBusConnector(IDeviceObject CANBus)
    {
      IConnector providecon = null;
      if (CANBus != null && CANBus.Connectors != null)
      {
        // The first matching connector wins; null when there is none or the device has no
        // connectors.
        foreach (IConnector con in CANBus.Connectors)
        {
          if (con.ModuleType == CANConstants.CAN_TYPE && con.ConnectorRole == ConnectorRole.Provider)
          {
            providecon = con;
            break;
          }
        }
      }

      return providecon;
    }

    /// <summary>
    /// get the connector from a CAN Manager device
    /// </summary>
    /// <param name="CANManager">CAN Manager device</param>
    /// <returns>the consuming Connector</returns>
    public static IConnector GetCANManagerConnector(this IDeviceObject CANManager)
    {
      IConnector consumeconn = null;
      if (CANManager != null && CANManager.Connectors != null)
      {
        foreach (IConnector con in CANManager.Connectors)
        {
          if (con.ModuleType == CANConstants.CAN_TYPE && con.ConnectorRole == ConnectorRole.Consumer)
          {
            consumeconn = con;
            break;
          }
        }
      }

      return consumeconn;
    }

    /// <summary>
    /// get the connector from a slave device
    /// </summary>
    /// <param name="RemoteDevice">slave device</param>
    /// <returns>the required Connector</returns>
    public static IConnector GetRemoteDeviceConnector(this IDeviceObject RemoteDevice)
    {
      IConnector requiredcon = null;
      if (RemoteDevice != null && RemoteDevice.Connectors != null)
      {
        foreach (IConnector con in RemoteDevice.Connectors)
        {
          if (con.ModuleType == CANConstants.REMOTE_DEVICE && con.ConnectorRole == ConnectorRole.Consumer)
          {
            requiredcon = con;
            break;
          }
        }
      }

      return requiredcon;
    }

    /// <summary>
    /// get the connector from a CAN Manager device
    /// </summary>
    /// <param name="managerDevice">CAN Manager device</param>
    /// <returns>the consuming Safety Connector</returns>
    public static IConnector GetSafetyManagerConnector(IDeviceObject managerDevice)
    {
      IConnector consumeconn = null;
      if (managerDevice != null && managerDevice.Connectors != null)
      {
        foreach (IConnector con in managerDevice.Connectors)
        {
          // Unlike the other connector lookups, the role is not checked here: the first connector
          // with the safety module type is returned.
          if (con.ModuleType == CANConstants.SAFE_REMOTE_DEVICE)
          {
            consumeconn = con;
            break;
          }
        }
      }

      return consumeconn;
    }

    /// <summary>
    /// get the connector from a safe slave device
    /// </summary>
    /// <param name="RemoteDevice">safe slave device</param>
    /// <returns>the required Safety Connector</returns>
    public static IConnector GetSafetyRemoteDeviceConnector(IDeviceObject RemoteDevice)
    {
      IConnector requiredcon = null;
      if (RemoteDevice != null && RemoteDevice.Connectors != null)
      {
        foreach (IConnector con in RemoteDevice.Connectors)
        {
          if (con.ModuleType == CANConstants.SAFE_REMOTE_DEVICE && con.ConnectorRole == ConnectorRole.Provider)
          {
            requiredcon = con;
            break;
          }
        }
      }

      return requiredcon;
    }

    /// <summary>
    /// get the connector from a module device
    /// </summary>
    /// <param name="CANModule">module device</param>
    /// <returns>the required Connector</returns>
    public static IConnector GetCANModuleConnector(IDeviceObject CANModule)
    {
      IConnector requiredcon = null;
      if (CANModule != null && CANModule.Connectors != null)
      {
        foreach (IConnector con in CANModule.Connectors)
        {
          if (con.ModuleType == CANConstants.CAN_MODULE && con.ConnectorRole == ConnectorRole.Consumer)
          {
            requiredcon = con;
            break;
          }
        }
      }

      return requiredcon;
    }
    #endregion Connectors

    #region abstrHelper
    public static bool IsCANopenSlave(IMetaObjectStub mosdevice)
    {
      CANopenDeviceType type = GetCANopenDeviceType(mosdevice);
      return type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;      
    }

    public static bool IsCANopenSlave(IMetaObject modevice)
    {
      CANopenDeviceType type = GetCANopenDeviceType(modevice);
      return type == CANopenDeviceType.CANOPEN_REMOTEDEVICE || type == CANopenDeviceType.CANOPENSAFETY_REMOTEDEVICE;
    }

    public static bool IsCANopenManager(IMetaObjectStub mosdevice)
    {
      return GetCANopenDeviceType(mosdevice) == CANopenDeviceType.CANOPEN_MANAGER;
    }

    public static bool IsCANopenManager(IMetaObject modevice)
    {
      return GetCANopenDeviceType(modevice) == CANopenDeviceType.CANOPEN_MANAGER;
    }

    public static bool IsCANopenModule(IMetaObjectStub mosdevice)
    {
      return GetCANopenDeviceType(mosdevice) == CANopenDeviceType.CAN_MODULE;
    }

    public static bool IsCANopenModule(IMetaObject modevice)
    {
      return GetCANopenDeviceType(modevice) == CANopenDeviceType.CAN_MODULE;
    }

    /// <summary>
    /// get an Io application guid from a plc
    /// </summary>
    /// <param name="PLC">IDeviceObject of the plc</param>
    /// <returns>IO-Guid</returns>
    public static System.Guid GetIoApplicationGuid(IDeviceObject PLC)
    {
      Guid Plcguid = Guid.Empty;

      IDeviceObject2 device = PLC as IDeviceObject2;

      if ((device != null) && (device.DriverInfo != null) && (device.DriverInfo is IDriverInfo2))
      {
        // Guid.Empty when the device lacks the needed driver info types.
        Plcguid = (device.DriverInfo as IDriverInfo2).IoApplication;
      }

      return Plcguid;
    }
    #endregion abstrHelper

    #region CompareIDs

    /// <summary>
    /// Ids match if they are equal as strings, or if exactly one contains '_' and its converted
    /// form equals the other. Two ids of the same format that differ as strings never match.
    /// </summary>
    public static bool CompareCANopenDeviceID(string sDeviceId1, string sDeviceId2)
    {
      if (sDeviceId1.Equals(sDeviceId2))
        return true;

      bool bNewFormat1 = !sDeviceId1.Contains("_");
      bool bNewFormat2 = !sDeviceId2.Contains("_");

      //No compare is needed
      if (bNewFormat1 == bNewFormat2)
        return false;

      // Only the id that contains '_' is converted, so both sides end up in the format without
      // '_'.
      if (!bNewFormat1)
        sDeviceId1 = ConvertNewToOldDeviceID(sDeviceId1);
      if (!bNewFormat2)
        sDeviceId2 = ConvertNewToOldDeviceID(sDeviceId2);

      if (sDeviceId1.Equals(sDeviceId2))
        return true;

      return false;
    }

    public static string ConvertNewToOldDeviceID(string sDeviceID)
    {
      string[] split = sDeviceID.Split(new char[] { '_' });
      string sOld = sDeviceID;
      uint iMaker = 0;
      uint iDevice = 0;

      if (split.Length >= 2)
      {
        bool manfacturerPartFound = uint.TryParse(split[0], System.Globalization.NumberStyles.HexNumber, null, out iMaker);
        // A second part that is not hex returns the fixed id "00000001" at once, even when the
        // first part parsed; a first part that is not hex but a valid second part falls through
        // and returns the input unchanged.
        if (!uint.TryParse(split[1], System.Globalization.NumberStyles.HexNumber, null, out iDevice))
          return "00000001"; // add undefined vendor.undefined type device

        if (manfacturerPartFound)
          return iMaker.ToString("X4") + iDevice.ToString("X4");
      }

      return sOld;//convert failed too
    }
    #endregion CompareIDs
    /// <summary>
    /// get the supported Functions of a device. 
    /// </summary>
    /// <param name="device">IDeviceObject of the CAN-Device</param>
    /// <returns>a List of SupportedFunctions</returns>
    public static SupportedFunctions GetSupportedFunctions(this IDeviceObject device)
    {
      IConverterFromIEC ILangConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

      SupportedFunctions supFunc = new SupportedFunctions();

      IConnector slavecon = GetRemoteDeviceConnector(device);
      if (slavecon != null && slavecon.HostParameterSet.Contains(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS))
      {
        IParameter PDF = slavecon.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_SUPPORTEDFUNCTIONS);
        // A missing sub-element or a value that cannot be read stops filling at that point;
        // entries already added stay and the rest keep their defaults.
        try
        {
          // Keys are baud rates in kbit/s, from 10 to 1000.
          supFunc.dtBaudrateSupported.Add(10, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_10].Value));
          supFunc.dtBaudrateSupported.Add(20, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_20].Value));
          supFunc.dtBaudrateSupported.Add(50, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_50].Value));
          supFunc.dtBaudrateSupported.Add(100, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_100].Value));
          supFunc.dtBaudrateSupported.Add(125, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_125].Value));
          supFunc.dtBaudrateSupported.Add(250, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_250].Value));
          supFunc.dtBaudrateSupported.Add(500, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_500].Value));
          supFunc.dtBaudrateSupported.Add(800, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_800].Value));
          supFunc.dtBaudrateSupported.Add(1000, ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_BAUDRATE_1000].Value));

          supFunc.bHeartbeatProducing = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED].Value);
          supFunc.bHeartbeatConsuming = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED].Value);
          supFunc.bNodeguarding = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED].Value);
          supFunc.bEMCY = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED].Value);
          supFunc.bTIME = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED].Value);

          supFunc.bSyncProducing = ILangConv.GetBoolean(PDF.SubElements[CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED].Value);
        }
        catch
        { }
      }

      return supFunc;
    }
    #endregion SupportHelper
  }
  #endregion helper CLS
}
