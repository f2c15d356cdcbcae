/*
 * Holds a Profinet master's configuration and moves it between an object and the master
 * connector's host parameter set. MasterConfig adds several values to the inherited station name
 * and addressing: an address range, a default slave netmask and gateway, and a watchdog. It also
 * holds load-only flags, a service version, a required library and a slave function block.
 * MasterData.LoadMasterConfig builds a new MasterConfig from the parameters. UpdateMasterConfig
 * writes the editable part back and then refreshes the watchdog fields on the object it was given.
 * UpdateMasterStationName writes only the name.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
namespace PELTELOR.ElreVia.ProfinetIO.Data
{
  class MasterConfig : PNIODeviceIdentificationBase, IMasterConfig
  {
    /// <summary>
    /// The four address arrays are kept by reference: a setter stores the caller's array and the
    /// getter returns that same array, so editing a returned array changes this object.
    /// </summary>
    private byte[] byFirstIPAddress;
    private byte[] byLastIPAddress;
    private byte[] byDefaultSlaveSubnetMask;
    private byte[] byDefaultSlaveGateway;


    public byte[] FirstIPAddress
    {
      get
      {
        return byFirstIPAddress;
      }
      set
      {
        byFirstIPAddress = value;
      }
    }

    public byte[] LastIPAddress
    {
      get
      {
        return byLastIPAddress;
      }
      set
      {
        byLastIPAddress = value;
      }

    }

    public byte[] DefaultSlaveSubnetMask
    {
      get
      {
        return byDefaultSlaveSubnetMask;
      }
      set
      {
        byDefaultSlaveSubnetMask = value;
      }
    }

    public byte[] DefaultSlaveGateway
    {
      get
      {
        return byDefaultSlaveGateway;
      }
      set
      {
        byDefaultSlaveGateway = value;
      }
    }

    /// <summary>
    /// All three watchdog properties come from one number parameter: WatchdogInterval is its
    /// numeric value, WatchdogEnabled is whether it exists, and WatchdogActive is whether it holds
    /// a valid value.
    /// </summary>
    ushort _watchdogInterval;
    public ushort WatchdogInterval
    {
      get { return _watchdogInterval; }
      set { _watchdogInterval = value; }
    }

    bool _watchdogEnabled;
    public bool WatchdogEnabled
    {
      get { return _watchdogEnabled; }
      set { _watchdogEnabled = value; }
    }

    bool _watchdogActive;
    public bool WatchdogActive
    {
      get { return _watchdogActive; }
      set { _watchdogActive = value; }
    }

    bool bScanModuleIdentNrSupported;
    public bool ScanModuleIdentNrSupported
    {
      get { return bScanModuleIdentNrSupported; }
      set { bScanModuleIdentNrSupported = value; }
    }

    /// <summary>
    /// These four fields are set only by LoadMasterConfig, and UpdateMasterConfig does not write
    /// them back.
    /// </summary>
    internal bool createSwappingInfo;

    internal uint onlineServiceVersion;

    internal IRequiredLib4 requiredLib;

    internal FBInstance slaveFB;
  }

  class MasterData
  {
    internal static MasterConfig LoadMasterConfig(IConnector con)
    {
      MasterConfig result = new MasterConfig();
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      result.StationName = (string)ps.ReadString(ProfinetMasterConstants.PARAMETERSTATIONNAME);
      // Each address and mask is read as a four-byte array, one byte per IPv4 octet.
      result.IPAddress = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERIPADDRESS, 4);
      result.SubnetMask = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERNETMASK, 4);
      result.DefaultGateway = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERGATEWAY, 4);
      result.FirstIPAddress = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS, 4);
      result.LastIPAddress = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERLASTIPADDRESS, 4);
      result.DefaultSlaveSubnetMask = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERDEFAULTNETMASK, 4);
      result.DefaultSlaveGateway = (byte[])ps.ReadArray<byte>(ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY, 4);
      // A single read feeds all three watchdog properties, so they describe the same parameter
      // state.
      NumberParameter<ushort> watchdogValues = ps.ReadNumber<ushort>(ProfinetMasterConstants.PARAMETERWATCHDOG);
      result.WatchdogInterval = watchdogValues.NumericValue;
      result.WatchdogEnabled = watchdogValues.Exists;
      result.WatchdogActive = watchdogValues.Valid;
      result.ScanModuleIdentNrSupported = (bool)ps.ReadBool(ProfinetMasterConstants.ScanModuleIdentNrSupported);
      result.createSwappingInfo = (bool)ps.ReadBool(ProfinetMasterConstants.CreateSwappingInfo);
      result.onlineServiceVersion = (uint)ps.ReadNumber<uint>(ProfinetMasterConstants.OnlineServiceVersion);
      // The hard cast to IConnector2 throws InvalidCastException if the connector lacks that
      // interface; only a missing IDriverInfo8 is tolerated, and in that case requiredLib stays
      // null.
      IDriverInfo8 driverInfo = (IDriverInfo8)(((IConnector2)con).DriverInfo as IDriverInfo8);
      if (driverInfo != null)
      {
        IRequiredLibsList libs = ((IDriverInfo)driverInfo).RequiredLibs;
        // Only the first entry is examined, because the loop breaks after it; if that entry is not
        // an IRequiredLib4 the as-cast leaves requiredLib null, and an empty list leaves it null
        // too.
        foreach (IRequiredLib obj in libs)
        {
          result.requiredLib = obj as IRequiredLib4;
          break;
        }
      }
      {
        StructParameter slaveFBParameter = ps.ReadStruct(ProfinetMasterConstants.SLAVE_FB);
        // Without a SLAVE_FB struct, slaveFB is null, so callers must check it before reading the
        // type, the diagnostic type or the init method name.
        if (slaveFBParameter.Exists)
        {
          result.slaveFB = new FBInstance();
          result.slaveFB.instanceType = (string)slaveFBParameter.ReadString("FBType");
          result.slaveFB.instanceTypeDiag = (string)slaveFBParameter.ReadString("FBDiagType");
          result.slaveFB.initMethodName = (string)slaveFBParameter.ReadString("InitMethodName");
        }
        else
        {
          result.slaveFB = null;
        }
      }
      return result;
    }
    internal static void UpdateMasterStationName(IConnector con, string stationName)
    {
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      ps.Write(ProfinetMasterConstants.PARAMETERSTATIONNAME, stationName);
    }

    internal static void UpdateMasterConfig(IConnector con, IMasterConfig config)
    {
      ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
      // These values are written unconditionally: station name, master addressing, slave address
      // range, and default slave netmask and gateway. The flags, service version, library and
      // slave FB are not written here.
      ps.Write(ProfinetMasterConstants.PARAMETERSTATIONNAME, config.StationName);
      ps.Write(ProfinetMasterConstants.PARAMETERIPADDRESS, config.IPAddress);
      ps.Write(ProfinetMasterConstants.PARAMETERNETMASK, config.SubnetMask);
      ps.Write(ProfinetMasterConstants.PARAMETERGATEWAY, config.DefaultGateway);
      ps.Write(ProfinetMasterConstants.PARAMETERFIRSTIPADDRESS, config.FirstIPAddress);
      ps.Write(ProfinetMasterConstants.PARAMETERLASTIPADDRESS, config.LastIPAddress);
      ps.Write(ProfinetMasterConstants.PARAMETERDEFAULTNETMASK, config.DefaultSlaveSubnetMask);
      ps.Write(ProfinetMasterConstants.PARAMETERDEFAULTGATEWAY, config.DefaultSlaveGateway);
      // The watchdog is written only if the parameter already exists. WatchdogActive, not
      // WatchdogEnabled, decides whether the interval is stored or the value is cleared with an
      // empty string.
      NumberParameter<ushort> watchdogValues = ps.ReadNumber<ushort>(ProfinetMasterConstants.PARAMETERWATCHDOG);
      if (watchdogValues.Exists)
      {
        if (config.WatchdogActive)
        {
          ps.Write(ProfinetMasterConstants.PARAMETERWATCHDOG, (object)config.WatchdogInterval);
        }
        else
        {
          ps.Write(ProfinetMasterConstants.PARAMETERWATCHDOG, String.Empty);
        }
      }
      // The watchdog fields are refreshed from the parameter read again after the write above, so
      // they show the state just stored.
      watchdogValues = ps.ReadNumber<ushort>(ProfinetMasterConstants.PARAMETERWATCHDOG);
      config.WatchdogInterval = watchdogValues.NumericValue;
      config.WatchdogEnabled = watchdogValues.Exists;
      config.WatchdogActive = watchdogValues.Valid;
    }
  }
}
